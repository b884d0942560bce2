/*
 * Polls one device over Modbus through a driver assembly loaded at run time. It stores each
 * reading in a Firebird table named after Alias, logs fault codes to an Ocorrencias table, and
 * copies local rows to a cloud database chosen by the token. LeEquipamento fills the Endereco
 * properties and the fault list, and the Painel is told the link state on every read.
 * GravaRegistro and GravaOcorrencias then consume those values, so each write is expected to
 * follow a read. Databases and tables are created on first use, a connection is opened per call,
 * and UpaRegistros sends at most one day of local rows per call.
 */
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace MIC90
{
    /// <summary>
    /// One instance per device, identified by Alias for table and file names and by Id as the
    /// Modbus unit passed to every read.
    /// </summary>
    public class Equipamento
    {
        #region Dependências
        /// <summary>
        /// Receives the connection state after every read attempt, successful or not.
        /// </summary>
        private Painel _painel;
        /// <summary>
        /// Fills the cloud connection string and the remote database folder. When it is null,
        /// AbreConexaoBancoNuvem returns an unopened connection.
        /// </summary>
        private string _token;
        /// <summary>
        /// Two slots: [0] is the driver Type and [1] its instance, used together for every
        /// InvokeMember call. It stays null when the driver file is absent or fails to load.
        /// </summary>
        private object[] _modbus;
        /// <summary>
        /// Written only by LeEquipamento and read by ChecaConexaoModbus; it is false until the
        /// first successful read.
        /// </summary>
        private bool _conectadoModbus;
        #endregion

        #region Propriedades
        public string Alias { get; }
        public string Nome { get; set; }
        public byte Id { get; set; }
        /// <summary>
        /// Each Endereco property holds the value last read from the register of that number. A
        /// failed read stops the sequence, so the properties after it keep their earlier values.
        /// </summary>
        public float? Endereco1 { get; set; }
        public float? Endereco3 { get; set; }
        public long? Endereco9 { get; set; }
        public float? Endereco11 { get; set; }
        public int? Endereco13 { get; set; }
        /// <summary>
        /// Holds the raw value of register 25; values above 10000 are queued as fault codes.
        /// </summary>
        public int? EnderecoOcorrencias { get; set; }
        #endregion

        #region Listas
        /// <summary>
        /// Distinct fault codes collected by LeEquipamento since the last GravaOcorrencias, which
        /// empties the list.
        /// </summary>
        private List<int> _listaOcorrencias = new List<int>();
        /// <summary>
        /// Maps each fault code to the number of consecutive GravaOcorrencias calls that have seen
        /// it. This count limits how often the code is written.
        /// </summary>
        private Dictionary<int, int> _ocorrenciasRecorrentes = new Dictionary<int, int>();
        #endregion

        /// <summary>
        /// Leaves Nome empty and Id at 0, so reads from this instance address unit 0.
        /// </summary>
        public Equipamento(Painel painel, string token, string alias)
        {
            _painel = painel;

            _token = token;

            Alias = alias;

            InicializaEquipamento();
        }

        /// <summary>
        /// Parses Id from text, so the driver loads only after a valid Id is accepted.
        /// </summary>
        public Equipamento(Painel painel, string token, string alias, string modbus, string nome, string id, string minimo, string maximo)
        {
            _painel = painel;

            _token = token;

            Alias = alias;

            Nome = nome;

            // Convert.ToByte returns 0 for null, and throws for text that is not a number from 0
            // to 255 (for example "300").
            Id = Convert.ToByte(id);

            InicializaEquipamento();
        }

        private void InicializaEquipamento()
        {
            try
            {
                // The driver is looked up under the LocalAppData folder of the current user.
                var caminhoDriver = Environment.GetEnvironmentVariable("LocalAppData") + @"\Landevo\drv\Comunic.dll";

                if (File.Exists(caminhoDriver))
                {
                    var assembly = Assembly.LoadFrom(caminhoDriver);

                    // GetType returns null for an unknown type name. CreateInstance then throws,
                    // the catch runs, and _modbus stays null.
                    var tipo = assembly.GetType("Comunic.Modbus");

                    var instancia = Activator.CreateInstance(tipo);

                    _modbus = new object[] { tipo, instancia };
                }
            }
            catch (Exception ex)
            {
                // Load errors are only printed, and construction still succeeds.
                Console.WriteLine(ex.Message);
            }
        }

        #region Conexões
        private FbConnection AbreConexaoBancoLocal()
        {
            // The template from DadosHelper gets LocalAppData as its first placeholder and Alias
            // as its second.
            var conexaoBancoLocal = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoEquipamentoLocal"), Environment.GetEnvironmentVariable("LocalAppData"), Alias));

            try
            {
                conexaoBancoLocal.Open();

                // Checks the system table for a table named Alias, so the data table can be
                // created on demand.
                using (var comandoConsulta = new FbCommand(@"SELECT 1 FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = @nome", conexaoBancoLocal))
                {
                    comandoConsulta.Parameters.AddWithValue("nome", Alias);

                    if (!comandoConsulta.ExecuteReader().Read())
                    {
                        // If the table cannot be created, null is returned and every caller skips
                        // its work.
                        if (!CriaTabelaBancoLocal(conexaoBancoLocal))
                            conexaoBancoLocal = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in Open or in the check, such as a missing database file, hands over
                // to CriaBancoLocal, which returns its own connection or null.
                conexaoBancoLocal = CriaBancoLocal();

                Console.WriteLine(ex.Message);
            }

            return conexaoBancoLocal;
        }

        private FbConnection AbreConexaoBancoNuvem()
        {
            var conexaoBancoNuvem = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoEquipamentoNuvem"), _token, Alias));

            // Only with a token is the database opened and its table checked.
            if (_token != null)
            {
                try
                {
                    conexaoBancoNuvem.Open();

                    using (var comandoConsulta = new FbCommand(@"SELECT 1 FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = @nome", conexaoBancoNuvem))
                    {
                        comandoConsulta.Parameters.AddWithValue("nome", Alias);

                        if (!comandoConsulta.ExecuteReader().Read())
                        {
                            if (!CriaTabelaBancoNuvem(conexaoBancoNuvem))
                                conexaoBancoNuvem = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On failure, tries to create the remote database and returns that connection
                    // or null.
                    conexaoBancoNuvem = CriaBancoNuvem();

                    Console.WriteLine(ex.Message);
                }
            }

            return conexaoBancoNuvem;
        }

        private FbConnection CriaBancoLocal()
        {
            var novaConexaoBancoLocal = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoEquipamentoLocal"), Environment.GetEnvironmentVariable("LocalAppData"), Alias));

            try
            {
                var builder = new FbConnectionStringBuilder();
                // The builder is used only to create the file; the connection opened afterwards
                // uses the DadosHelper string.
                builder.DataSource = "localhost";
                builder.UserID = "SYSDBA";
                builder.Password = "masterkey";
                builder.Database = Environment.GetEnvironmentVariable("LocalAppData") + @"\Landevo\db\" + Alias + ".fdb";
                builder.ServerType = FbServerType.Default;

                if (!File.Exists(builder.Database))
                {
                    // Page size 4096, forced writes on, overwrite off. It runs only when the file
                    // is missing.
                    FbConnection.CreateDatabase(builder.ToString(), 4096, true, false);
                }

                novaConexaoBancoLocal.Open();

                if (CriaTabelaBancoLocal(novaConexaoBancoLocal))
                    return novaConexaoBancoLocal;
                else
                    return null;
            }
            catch (Exception ex)
            {
                // The connection is disposed only when it got as far as opening; null is returned
                // either way.
                if (novaConexaoBancoLocal.State == ConnectionState.Open)
                    novaConexaoBancoLocal.Dispose();

                Console.WriteLine(ex.Message);

                return null;
            }
        }

        private FbConnection CriaBancoNuvem()
        {
            var novaConexaoBancoNuvem = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoEquipamentoNuvem"), _token, Alias));

            try
            {
                var builder = new FbConnectionStringBuilder();
                builder.DataSource = "db.nuvem.example";
                builder.UserID = "USUARIO_NUVEM";
                builder.Password = "SENHA_NUVEM";
                // The remote file sits in a folder named by the token, one file per Alias.
                builder.Database = @"/etc/soltenor/" + _token + @"/" + Alias + ".fdb";
                builder.ServerType = FbServerType.Default;

                // No existence check is made here, and with overwrite off an existing database
                // makes this throw, so the method returns null.
                FbConnection.CreateDatabase(builder.ToString(), 4096, true, false);

                novaConexaoBancoNuvem.Open();

                if (CriaTabelaBancoNuvem(novaConexaoBancoNuvem))
                    return novaConexaoBancoNuvem;
                else
                    return null;
            }
            catch (Exception ex)
            {
                if (novaConexaoBancoNuvem.State == ConnectionState.Open)
                    novaConexaoBancoNuvem.Dispose();

                Console.WriteLine(ex.Message);

                return null;
            }
        }

        /// <summary>
        /// Runs the DDL in its own transaction and reports success only after the commit.
        /// </summary>
        private bool CriaTabelaBancoLocal(FbConnection conexaoBancoLocal)
        {
            using (var transacao = conexaoBancoLocal.BeginTransaction())
            {
                // Data holds the 17-digit timestamp text used as the primary key. Produzido and
                // Parcial take registers 1 and 3, and Totalizador takes their combined total.
                using (var comandoCriaTabela = new FbCommand(@"CREATE TABLE " + Alias + "(Data varchar(25) not null primary key, Produzido float not null, Parcial float not null, Totalizador double precision not null)", conexaoBancoLocal, transacao))
                {
                    try
                    {
                        comandoCriaTabela.ExecuteNonQuery();

                        transacao.Commit();

                        return true;
                    }
                    catch (Exception ex)
                    {
                        transacao.Rollback();

                        Console.WriteLine(ex.Message);

                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Like the local version, it also inserts a seed row that UpaRegistros relies on.
        /// </summary>
        private bool CriaTabelaBancoNuvem(FbConnection conexaoBancoNuvem)
        {
            using (var transacao = conexaoBancoNuvem.BeginTransaction())
            {
                using (var comandoCriaTabela = new FbCommand(@"CREATE TABLE " + Alias + "(Data varchar(25) not null primary key, Produzido float not null, Parcial float not null, Totalizador double precision not null)", conexaoBancoNuvem, transacao))
                {
                    try
                    {
                        comandoCriaTabela.ExecuteNonQuery();

                        transacao.Commit();
                    }
                    catch (Exception ex)
                    {
                        transacao.Rollback();

                        Console.WriteLine(ex.Message);

                        return false;
                    }
                }
            }

            // The seed insert uses a second transaction, which starts after the CREATE TABLE has
            // been committed.
            using (var transacao = conexaoBancoNuvem.BeginTransaction())
            {
                using (var comandoInsere = new FbCommand(@"INSERT INTO " + Alias + "(Data, Produzido, Parcial, Totalizador) VALUES(@data, @produzido, @parcial, @totalizador)", conexaoBancoNuvem, transacao))
                {
                    try
                    {
                        // The fixed seed timestamp and zero values give UpaRegistros a newest
                        // cloud row before any upload. The cleanup's lower bound spares this row.
                        comandoInsere.Parameters.AddWithValue("data", FbDbType.VarChar).Value = "19900101000000000";
                        comandoInsere.Parameters.AddWithValue("produzido", FbDbType.Float).Value = 0;
                        comandoInsere.Parameters.AddWithValue("parcial", FbDbType.Float).Value = 0;
                        comandoInsere.Parameters.AddWithValue("totalizador", FbDbType.Double).Value = 0;

                        comandoInsere.ExecuteNonQuery();

                        transacao.Commit();

                        return true;
                    }
                    catch (Exception ex)
                    {
                        transacao.Rollback();

                        Console.WriteLine(ex.Message);

                        return false;
                    }
                }
            }
        }
        #endregion

        #region Métodos da leitura Modbus
        /// <summary>
        /// Reports the outcome of the most recent LeEquipamento without touching the device.
        /// </summary>
        public bool ChecaConexaoModbus()
        {
            return _conectadoModbus;
        }

        /// <summary>
        /// Reads six registers in order and returns false at the first failed one. Every call
        /// refreshes the panel display with the connection state.
        /// </summary>
        public bool LeEquipamento()
        {
            // Every read below calls the driver instance by method name through reflection.
            var tipoModbus = _modbus[0] as Type;

            #region Leituras
            // The arguments are unit Id, register address and 0. "as float?" yields null when the
            // returned value is not a float.
            Endereco1 = tipoModbus.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 1, 0 }) as float?;

            // The driver signals a failed read with the type's MinValue. On failure the code 10086
            // is queued once, the link is marked down and the read stops.
            if (Endereco1 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            Endereco3 = tipoModbus.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 3, 0 }) as float?;

            if (Endereco3 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            // Register 9 is read as a long, so its failure sentinel is long.MinValue.
            Endereco9 = tipoModbus.InvokeMember("LeLong", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 9, 0 }) as long?;

            if (Endereco9 == long.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            Endereco11 = tipoModbus.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 11, 0 }) as float?;

            if (Endereco11 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            // LeInt takes only unit and address, with no third argument.
            Endereco13 = tipoModbus.InvokeMember("LeInt", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 13 }) as int?;

            if (Endereco13 == int.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            // Register 25 carries the device's fault code.
            EnderecoOcorrencias = tipoModbus.InvokeMember("LeInt", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 25 }) as int?;

            if (EnderecoOcorrencias == int.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            // Only values above 10000 are queued, each at most once, so 10000 or less (including
            // 0) adds nothing.
            if (EnderecoOcorrencias > 10000 && !_listaOcorrencias.Contains(Convert.ToInt32(EnderecoOcorrencias)))
                _listaOcorrencias.Add(Convert.ToInt32(EnderecoOcorrencias));
            #endregion

            // Reached only when all six reads passed their sentinel checks.
            _conectadoModbus = true;

            _painel.AtualizaDisplay(_conectadoModbus);

            return true;
        }
        #endregion

        #region Métodos de gravação de registros
        public void GravaRegistro()
        {
            // The 17-digit timestamp text sorts in time order, and both the date checks and the
            // Data key rely on that.
            var data = DateTime.Now.ToString("yyyyMMddHHmmssfff");

            var produzido = Endereco1;
            var parcial = Endereco3;
            // Register 9 holds the whole part of the total and register 11 adds the fraction: 1200
            // and 0.5 give 1200.5. A null Endereco11 makes the whole sum null.
            var totalizador = Convert.ToDouble(Endereco9) + Endereco11;

            using (var conexaoBancoLocal = AbreConexaoBancoLocal())
            {
                if (conexaoBancoLocal != null)
                {
                    // A row is inserted only when its timestamp is later than the newest stored
                    // row.
                    var nova = false;

                    using (var comandoBusca = new FbCommand(@"SELECT FIRST 1 Data FROM " + Alias + " ORDER BY Data DESC", conexaoBancoLocal))
                    {
                        using (var leitor = comandoBusca.ExecuteReader())
                        {
                            if (leitor.Read())
                            {
                                var dataAntiga = DateTime.ParseExact(leitor["Data"].ToString(), "yyyyMMddHHmmssfff", null);

                                var dataNova = DateTime.ParseExact(data, "yyyyMMddHHmmssfff", null);

                                // An equal millisecond, or a clock set back before the newest row,
                                // skips the insert.
                                if (dataNova > dataAntiga)
                                    nova = true;
                                else
                                    nova = false;
                            }
                            else
                                nova = true;
                        }
                    }

                    if (nova)
                    {
                        using (var transacao = conexaoBancoLocal.BeginTransaction())
                        {
                            using (var comandoInsere = new FbCommand(@"INSERT INTO " + Alias + "(Data, Produzido, Parcial, Totalizador) VALUES(@data, @produzido, @parcial, @totalizador)", conexaoBancoLocal, transacao))
                            {
                                try
                                {
                                    // The AddWithValue calls pass the FbDbType as the value, but
                                    // the assignment then replaces it with the real value.
                                    comandoInsere.Parameters.AddWithValue("data", FbDbType.VarChar).Value = data;
                                    comandoInsere.Parameters.AddWithValue("produzido", FbDbType.Float).Value = produzido;
                                    comandoInsere.Parameters.AddWithValue("parcial", FbDbType.Float).Value = parcial;
                                    comandoInsere.Parameters.AddWithValue("totalizador", FbDbType.Double).Value = totalizador;

                                    comandoInsere.ExecuteNonQuery();

                                    transacao.Commit();
                                }
                                catch (Exception ex)
                                {
                                    transacao.Rollback();

                                    Console.WriteLine(ex.Message);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each queued code at most once per call, stops writing a code after 30 calls in a
        /// row, then clears the queue.
        /// </summary>
        public void GravaOcorrencias()
        {
            // This is the same list object, not a copy, so the Clear at the end empties it too.
            var lista = _listaOcorrencias;

            // The database is formatted only with LocalAppData, so all devices write to the same
            // Ocorrencias table. Open has no catch, so its failure reaches the caller.
            using (var conexaoBancoLocalOcorrencias = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoOcorrenciasLocal"), Environment.GetEnvironmentVariable("LocalAppData"))))
            {
                conexaoBancoLocalOcorrencias.Open();

                foreach (var ocorrencia in lista)
                {
                    var ocorrenciaRecente = false;

                    // A code seen on every call gets count 1 on call 1 and counts 2 to 30 on calls
                    // 2 to 30, so it is written each time. On call 31 the count is already 30, so
                    // writing stops.
                    if (_ocorrenciasRecorrentes.ContainsKey(ocorrencia))
                    {
                        if (_ocorrenciasRecorrentes[ocorrencia] >= 30)
                            ocorrenciaRecente = true;
                        else
                            _ocorrenciasRecorrentes[ocorrencia]++;
                    }
                    else
                    {
                        _ocorrenciasRecorrentes.Add(ocorrencia, 1);
                    }

                    if (!ocorrenciaRecente)
                    {
                        var data = DateTime.Now.ToString("yyyyMMddHHmmssfff");

                        var nova = false;

                        using (var comandoBusca = new FbCommand(@"SELECT FIRST 1 Data FROM Ocorrencias ORDER BY Data DESC", conexaoBancoLocalOcorrencias))
                        {
                            using (var leitor = comandoBusca.ExecuteReader())
                            {
                                if (leitor.Read())
                                {
                                    var dataAntiga = DateTime.ParseExact(leitor["Data"].ToString(), "yyyyMMddHHmmssfff", null);

                                    var dataNova = DateTime.ParseExact(data, "yyyyMMddHHmmssfff", null);

                                    // Codes queued together within one millisecond keep only the
                                    // first, because later ones are not newer than the row just
                                    // stored.
                                    if (dataNova > dataAntiga)
                                        nova = true;
                                    else
                                        nova = false;
                                }
                                else
                                    nova = true;
                            }
                        }

                        if (nova)
                        {
                            using (var transacao = conexaoBancoLocalOcorrencias.BeginTransaction())
                            {
                                using (var comandoInsere = new FbCommand(@"INSERT INTO Ocorrencias(Data, Id, Dispositivo, Ocorrencia) VALUES(@data, @id, @dispositivo, @ocorrencia)", conexaoBancoLocalOcorrencias, transacao))
                                {
                                    try
                                    {
                                        comandoInsere.Parameters.AddWithValue("data", FbDbType.VarChar).Value = data;
                                        // Id identifies the unit, and Alias is stored as the
                                        // device name.
                                        comandoInsere.Parameters.AddWithValue("id", FbDbType.Integer).Value = Id;
                                        comandoInsere.Parameters.AddWithValue("dispositivo", FbDbType.VarChar).Value = Alias;
                                        comandoInsere.Parameters.AddWithValue("ocorrencia", FbDbType.Integer).Value = ocorrencia;

                                        comandoInsere.ExecuteNonQuery();

                                        transacao.Commit();
                                    }
                                    catch (Exception ex)
                                    {
                                        transacao.Rollback();

                                        Console.WriteLine(ex.Message);
                                    }
                                }
                            }
                        }
                    }
                }

                // Iterates over a copy of the keys because removing from the dictionary while
                // enumerating Keys would throw.
                foreach (var ocorrencia in new List<int>(_ocorrenciasRecorrentes.Keys))
                {
                    // A code missing from this round loses its counter, so if it comes back it
                    // gets another run of 30 writes.
                    if (!_listaOcorrencias.Contains(ocorrencia))
                        _ocorrenciasRecorrentes.Remove(ocorrencia);
                }
            }

            _listaOcorrencias.Clear();
        }
        #endregion

        /// <summary>
        /// Trims the cloud table to one year before its newest row, then uploads local rows that
        /// follow that row.
        /// </summary>
        public void UpaRegistros()
        {
            // Stays 0 when the cloud connection is null, and then the upload step below is
            // skipped.
            var ultimoDataNuvem = 0L;

            using (var conexaoBancoNuvem = AbreConexaoBancoNuvem())
            {
                if (conexaoBancoNuvem != null)
                {
                    using (var comandoDataNuvem = new FbCommand(@"SELECT FIRST 1 Data FROM " + Alias + " ORDER BY Data DESC", conexaoBancoNuvem))
                    {
                        using (var leitor = comandoDataNuvem.ExecuteReader())
                        {
                            leitor.Read();

                            // The 17-digit Data text is read as a number, which later feeds the
                            // comparisons and the command line.
                            ultimoDataNuvem = Convert.ToInt64(leitor["Data"]);
                        }
                    }

                    var ultimoDataFormatada = DateTime.ParseExact(ultimoDataNuvem.ToString(), "yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);

                    // The cutoff is one year before the newest cloud row, not before the current
                    // time.
                    var limiteInferior = ultimoDataFormatada.AddYears(-1);

                    var limiteInferiorFormatado = Convert.ToInt64(limiteInferior.ToString("yyyyMMddHHmmssfff"));

                    using (var transacao = conexaoBancoNuvem.BeginTransaction())
                    {
                        // Rows strictly older than the limit are removed, and the lower bound
                        // keeps the seed row. Both bounds are compared as text, which
                        // orders correctly only because every Data value has the same seventeen
                        // digits.
                        using (var comandoLimpaBancoNuvem = new FbCommand(@"DELETE FROM " + Alias + " WHERE Data > '19900101000000000' AND Data < @limite", conexaoBancoNuvem, transacao))
                        {
                            try
                            {
                                // The cutoff goes back to text in the same 17-digit format as
                                // Data.
                                comandoLimpaBancoNuvem.Parameters.AddWithValue("limite", FbDbType.VarChar).Value = limiteInferiorFormatado.ToString();

                                comandoLimpaBancoNuvem.ExecuteNonQuery();

                                transacao.Commit();
                            }
                            catch (Exception ex)
                            {
                                transacao.Rollback();

                                Console.WriteLine(ex.Message);
                            }
                        }
                    }
                }
            }

            // A nonzero value means the cloud table was reached, with the seed row at the least.
            if (ultimoDataNuvem != 0)
            {
                using (var conexaoBancoLocal = AbreConexaoBancoLocal())
                {
                    if (conexaoBancoLocal != null)
                    {
                        // Finds the earliest local row newer than the cloud's newest row, using a
                        // text comparison on Data.
                        using (var comandoInicialUpa = new FbCommand(@"SELECT FIRST 1 Data FROM " + Alias + " WHERE Data > @ultimo ORDER BY Data", conexaoBancoLocal))
                        {
                            comandoInicialUpa.Parameters.AddWithValue("ultimo", FbDbType.VarChar).Value = ultimoDataNuvem.ToString();

                            using (var leitor = comandoInicialUpa.ExecuteReader())
                            {
                                if (leitor.Read())
                                {
                                    var inicioUpaLocal = Convert.ToInt64(leitor["Data"]);

                                    var inicioUpaFormatado = DateTime.ParseExact(leitor["Data"].ToString(), "yyyyMMddHHmmssfff", null);
                                    // The upload window runs from that row to one day later, so
                                    // each call sends at most one day of data.
                                    inicioUpaFormatado = inicioUpaFormatado.AddDays(1);

                                    // A first pending row at noon gives a window ending at noon
                                    // the next day. Rows in [start, end) are sent.
                                    var fimUpaLocal = Convert.ToInt64(inicioUpaFormatado.ToString("yyyyMMddHHmmssfff"));

                                    var fbexport = @"" + Environment.GetEnvironmentVariable("LocalAppData") + @"\Landevo\res\fbexport";

                                    // Alias and the token are inserted into a shell command line,
                                    // so either one failing the check ends the method without
                                    // uploading.
                                    if (!NomeSeguro(Alias) || !NomeSeguro(_token))
                                        return;

                                    var pExpImp = new Process();
                                    pExpImp.StartInfo.FileName = "cmd.exe";
                                    // The first fbexport run exports the window from the local
                                    // file to standard output. The pipe feeds that output to a
                                    // second run that imports it into the cloud file for this
                                    // token and Alias.
                                    pExpImp.StartInfo.Arguments = string.Format("/C {0} -S -V {1} -D {2}\\Landevo\\db\\{3}.fdb -H localhost -U SYSDBA -P masterkey -Q \"WHERE Data >= '{4}' AND Data < '{5}'\" -F - | {6} -I -V {7} -D /etc/soltenor/{8}/{9}.fdb -H db.nuvem.example -U USUARIO_NUVEM -P SENHA_NUVEM -F - -R", fbexport, Alias, Environment.GetEnvironmentVariable("LocalAppData"), Alias, inicioUpaLocal, fimUpaLocal, fbexport, Alias, _token, Alias);
                                    pExpImp.StartInfo.CreateNoWindow = true;
                                    pExpImp.StartInfo.UseShellExecute = false;
                                    pExpImp.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                                    pExpImp.Start();
                                    // Blocks until the whole pipeline ends, so the next call sees
                                    // the rows uploaded by this one.
                                    pExpImp.WaitForExit();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts only non-empty strings made of ASCII letters, digits, underscore, dollar sign
        /// and hyphen. "Linha_1" passes; "a b", "x;y" and null fail.
        /// </summary>
        private static bool NomeSeguro(string nome)
        {
            return !string.IsNullOrEmpty(nome) && Regex.IsMatch(nome, @"^[A-Za-z0-9_$-]+$");
        }
    }
}
