/*
 * Polls one device over Modbus through a driver loaded by reflection. Each reading is stored as a
 * timestamped temperature and humidity row in a local Firebird database. Occurrence codes go to an
 * Ocorrencias table shared by every device, and pending rows are copied to a cloud database kept
 * per token. LeEquipamento fills Endereco1, Endereco2 and the pending code list; GravaRegistro and
 * GravaOcorrencias then persist what it left, and GravaOcorrencias empties that list. Each
 * database method opens its own connection, creating the database file and the Alias-named table
 * when they are absent. UpaRegistros trims year-old cloud rows and pushes the next day of local
 * rows through an external fbexport pipe.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using FirebirdSql.Data.FirebirdClient;

namespace MD02
{
    /// <summary>
    /// One instance per device: Alias names its database file and table, and Id is handed to the
    /// driver on every read.
    /// </summary>
    public class Equipamento
    {
        /// <summary>
        /// Display that LeEquipamento notifies with the connection state after every read, failed
        /// or not.
        /// </summary>
        private Painel _painel;
        /// <summary>
        /// Cloud key that goes into the cloud connection string, database path and export command
        /// line; null turns the cloud off, because AbreConexaoBancoNuvem then returns null.
        /// </summary>
        private string _token;
        /// <summary>
        /// Two-slot pair set by InicializaEquipamento: [0] is the driver's Modbus Type, [1] an
        /// instance of it for InvokeMember. It stays null when the driver DLL is absent or fails to
        /// load.
        /// </summary>
        private object[] _modbus;
        /// <summary>
        /// Result of the last LeEquipamento; false until the first successful read.
        /// </summary>
        private bool _conectadoModbus;
        /// <summary>
        /// Occurrence codes raised since the last GravaOcorrencias; LeEquipamento adds each code at
        /// most once, and GravaOcorrencias writes and then clears them.
        /// </summary>
        private List<int> _listaOcorrencias = new List<int>();
        /// <summary>
        /// Maps a code to the number of consecutive GravaOcorrencias cycles it was written in, so a
        /// code that keeps recurring stops being written after 30 cycles.
        /// </summary>
        private Dictionary<int, int> _ocorrenciasRecorrentes = new Dictionary<int, int>();

        /// <summary>
        /// Fixed at construction and pasted unquoted into SQL as a table name and into file paths,
        /// so no database work runs unless it passes AliasValido.
        /// </summary>
        public string Alias {get;}
        public string Nome {get; set;}
        public byte Id {get; set;}
        /// <summary>
        /// Raw integer read at index 1, in tenths (GravaRegistro divides it by 10 to get the
        /// temperature); Int32.MinValue marks a failed read.
        /// </summary>
        public int? Endereco1 {get; set;}
        /// <summary>
        /// Raw humidity integer in tenths; it keeps its previous value when the index-1 read fails,
        /// because LeEquipamento returns before reading index 2.
        /// </summary>
        public int? Endereco2 {get; set;}
        
        /// <summary>
        /// Leaves Nome null and Id at 0, so reads go to Id 0 unless Id is set later.
        /// </summary>
        public Equipamento(Painel painel, string token, string alias)
        {
            _painel = painel;
            _token = token;
            
            Alias = alias;
            
            InicializaEquipamento();
        }
        
        public Equipamento(Painel painel, string token, string alias, string modbus, string nome, string id, string minimo, string maximo)
        {
            _painel = painel;
            _token = token;
            
            Alias = alias;
            Nome = nome;
            // Convert.ToByte throws for a non-numeric id or one outside 0-255, before the driver
            // is loaded.
            Id = Convert.ToByte(id);

            InicializaEquipamento();
        }
        
        /// <summary>
        /// Loads the driver assembly from the user's LocalAppData folder on each construction. Any
        /// failure, such as a missing Comunic.Modbus type (CreateInstance then gets null and
        /// throws), is only printed and leaves _modbus null, so LeEquipamento reports the device
        /// offline.
        /// </summary>
        private void InicializaEquipamento()
        {
            try
            {
                var caminhoDriver = Environment.GetEnvironmentVariable("LocalAppData") + "\\Landevo\\drv\\" + "Comunic.dll";
                
                if (File.Exists(caminhoDriver))
                {
                    var tipoModbus = Assembly.LoadFrom(caminhoDriver).GetType("Comunic.Modbus");
                    _modbus = (new object[] { tipoModbus, Activator.CreateInstance(tipoModbus) });
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);    
            }
        }

        private bool AliasValido()
        {
            // Accepts a letter followed by letters, digits, _ or $: "Sala_1" passes, while "1Sala"
            // and "Sala-1" fail.
            return !string.IsNullOrEmpty(Alias) && Regex.IsMatch(Alias, "^[A-Za-z][A-Za-z0-9_$]*$");
        }
        
        /// <summary>
        /// Returns an open local connection whose Alias table exists, or null. A missing table is
        /// created on the spot; any exception while opening or looking it up, such as a database
        /// file that does not exist yet, hands over to CriaBancoLocal, which creates the file and
        /// the table.
        /// </summary>
        private FbConnection AbreConexaoBancoLocal()
        {
            if (!AliasValido())
            {
                return null;
            }

            // The configured string receives LocalAppData as {0} and Alias as {1}.
            var conexaoBancoLocal = new FbConnection(String.Format(DadosHelper.GetStringConexao("BancoEquipamentoLocal"), Environment.GetEnvironmentVariable("LocalAppData"), Alias));

            try
            {
                conexaoBancoLocal.Open();

                using (var cmd = new FbCommand(
                    "SELECT 1 FROM RDB$RELATIONS " +
                    "WHERE RDB$RELATION_NAME = @nome", conexaoBancoLocal))
                {
                    // Firebird stores unquoted identifiers in upper case in RDB$RELATIONS, so the
                    // unquoted CREATE TABLE name is looked up as Alias.ToUpper().
                    cmd.Parameters.AddWithValue("nome", Alias.ToUpper());

                    // The connection is dropped only when the table is missing and creating it
                    // fails; null tells callers to skip their work.
                    if (!cmd.ExecuteReader().Read() && !CriaTabelaBancoLocal(conexaoBancoLocal))
                    {
                        conexaoBancoLocal.Dispose();
                        conexaoBancoLocal = null;
                    }
                }
            }
            catch (Exception e)
            {
                conexaoBancoLocal.Dispose();
                conexaoBancoLocal = CriaBancoLocal();
                Console.WriteLine(e.Message);
            }

            return conexaoBancoLocal;
        }

        /// <summary>
        /// Same steps as the local opener, against the cloud, with _token as {0} and Alias as {1};
        /// on an exception it falls back to CriaBancoNuvem.
        /// </summary>
        private FbConnection AbreConexaoBancoNuvem()
        {
            if (!AliasValido())
            {
                return null;
            }

            var conexaoBancoNuvem = new FbConnection(String.Format(DadosHelper.GetStringConexao("BancoEquipamentoNuvem"), _token, Alias));
            
            if (_token != null)
            {
                try
                {
                    conexaoBancoNuvem.Open();

                    using (var cmd = new FbCommand(
                        "SELECT 1 FROM RDB$RELATIONS " +
                        "WHERE RDB$RELATION_NAME = @nome", conexaoBancoNuvem))
                    {
                        cmd.Parameters.AddWithValue("nome", Alias.ToUpper());

                        if (!cmd.ExecuteReader().Read() && !CriaTabelaBancoNuvem(conexaoBancoNuvem))
                        {
                            conexaoBancoNuvem.Dispose();
                            conexaoBancoNuvem = null;
                        }
                    }
                }
                catch (Exception e)
                {
                    conexaoBancoNuvem.Dispose();
                    conexaoBancoNuvem = CriaBancoNuvem();
                    Console.WriteLine(e.Message);
                }
            }
            else
            {
                // Without a token (an unauthenticated start) there is no cloud database: null is
                // returned, so callers skip the cloud.
                conexaoBancoNuvem = null;
            }

            return conexaoBancoNuvem;
        }

        /// <summary>
        /// Creates the database file through a separate builder aimed at
        /// LocalAppData\Landevo\db\&lt;Alias&gt;.fdb on the local server, then opens the connection
        /// built from the configured string and creates the table through it. It returns that open
        /// connection or null.
        /// </summary>
        private FbConnection CriaBancoLocal()
        {
            var conexaoBancoLocal = new FbConnection(String.Format(DadosHelper.GetStringConexao("BancoEquipamentoLocal"), Environment.GetEnvironmentVariable("LocalAppData"), Alias));

            try
            {
                var conexaoBancoLocalStringBuilder = new FbConnectionStringBuilder();
                
                conexaoBancoLocalStringBuilder.DataSource = "localhost";
                conexaoBancoLocalStringBuilder.UserID = "SYSDBA";
                conexaoBancoLocalStringBuilder.Password = "masterkey";
                conexaoBancoLocalStringBuilder.Database = Environment.GetEnvironmentVariable("LocalAppData") + "\\Landevo\\db\\" + Alias + ".fdb";
                conexaoBancoLocalStringBuilder.ServerType = FbServerType.Default;

                if (!File.Exists(conexaoBancoLocalStringBuilder.Database))
                {
                    // Runs only when the file is absent, with page size 4096, forced writes on and
                    // overwrite off.
                    FbConnection.CreateDatabase(conexaoBancoLocalStringBuilder.ToString(), 4096, true, false);
                }

                conexaoBancoLocal.Open();

                if (CriaTabelaBancoLocal(conexaoBancoLocal))
                {
                    return conexaoBancoLocal;
                }

                conexaoBancoLocal.Dispose();
                return null;
            }
            catch (Exception e)
            {
                // Only an opened connection is disposed here; every failure gives the caller null.
                if (conexaoBancoLocal.State == ConnectionState.Open)
                {
                    conexaoBancoLocal.Dispose();
                }
            
                Console.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Cloud counterpart of CriaBancoLocal, with the database under the token's folder on the
        /// remote server. There is no file check here: CreateDatabase runs on every call with
        /// overwrite off, and any exception returns null.
        /// </summary>
        private FbConnection CriaBancoNuvem()
        {
            var conexaoBancoNuvem = new FbConnection(String.Format(DadosHelper.GetStringConexao("BancoEquipamentoNuvem"), _token, Alias));

            try
            {
                var conexaoBancoNuvemStringBuilder = new FbConnectionStringBuilder();
                
                conexaoBancoNuvemStringBuilder.DataSource = "db.nuvem.example";
                conexaoBancoNuvemStringBuilder.UserID = "USUARIO_NUVEM";
                conexaoBancoNuvemStringBuilder.Password = "SENHA_NUVEM";
                conexaoBancoNuvemStringBuilder.Database = "/etc/soltenor/" + _token + "/" + Alias + ".fdb";
                conexaoBancoNuvemStringBuilder.ServerType = FbServerType.Default;

                FbConnection.CreateDatabase(conexaoBancoNuvemStringBuilder.ToString(), 4096, true, false);

                conexaoBancoNuvem.Open();

                if (CriaTabelaBancoNuvem(conexaoBancoNuvem))
                {
                    return conexaoBancoNuvem;
                }

                conexaoBancoNuvem.Dispose();
                return null;
            }
            catch (Exception e)
            {
                if (conexaoBancoNuvem.State == ConnectionState.Open)
                {
                    conexaoBancoNuvem.Dispose();
                }
            
                Console.WriteLine(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Creates the Alias table in its own transaction. Data is the primary key, so two rows
        /// cannot share a stamp, which is why the writers compare with the newest stamp first. DDL
        /// errors, for example an existing table, are rolled back and return false.
        /// </summary>
        private bool CriaTabelaBancoLocal(FbConnection conexaoBancoLocal)
        {
            using (var transacao = conexaoBancoLocal.BeginTransaction())
            {
                using (var cmd = new FbCommand(
                    "CREATE TABLE " + Alias + "(Data varchar(25) not null primary key, Temperatura float not null, Umidade float not null)", conexaoBancoLocal, transacao))
                {
                    try
                    {
                        cmd.ExecuteNonQuery();
                        transacao.Commit();
                        return true;
                    }
                    catch (Exception e)
                    {
                        transacao.Rollback();
                        Console.WriteLine(e.Message);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// A failed CREATE TABLE is only printed; the method then inserts a fixed seed row with
        /// zero readings and returns the insert's result. The seed gives UpaRegistros a newest row
        /// to read on an otherwise empty cloud table, and the lower bound of its DELETE keeps that
        /// row.
        /// </summary>
        private bool CriaTabelaBancoNuvem(FbConnection conexaoBancoNuvem)
        {
            using (var transacao = conexaoBancoNuvem.BeginTransaction())
            {
                using (var cmd = new FbCommand(
                    "CREATE TABLE " + Alias + "(Data varchar(25) not null primary key, Temperatura float not null, Umidade float not null)", conexaoBancoNuvem, transacao))
                {
                    try
                    {
                        cmd.ExecuteNonQuery();
                        transacao.Commit();
                    }
                    catch (Exception e)
                    {
                        transacao.Rollback();
                        Console.WriteLine(e.Message);
                    }
                }
            }

            using (var transacao = conexaoBancoNuvem.BeginTransaction())
            {
                using (var cmd = new FbCommand(
                    "INSERT INTO " + Alias + "(Data, Temperatura, Umidade) VALUES(@data, @temperatura, @umidade)", conexaoBancoNuvem, transacao))
                {
                    try
                    {
                        cmd.Parameters.AddWithValue("data", FbDbType.VarChar).Value = "19900101000000000";
                        cmd.Parameters.AddWithValue("temperatura", FbDbType.Float).Value = 0;
                        cmd.Parameters.AddWithValue("umidade", FbDbType.Float).Value = 0;
                        
                        cmd.ExecuteNonQuery();
                        transacao.Commit();
                        return true;
                    }
                    catch (Exception e)
                    {
                        transacao.Rollback();
                        Console.WriteLine(e.Message);
                        return false;
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns the state left by the last LeEquipamento without contacting the device.
        /// </summary>
        public bool ChecaConexaoModbus()
        {
            return _conectadoModbus;
        }
        
        /// <summary>
        /// Reads index 1 and then index 2 of unit Id through the driver's LeInt, whose failure
        /// value is Int32.MinValue. A failed read queues occurrence 10086 (once per cycle, since
        /// only GravaOcorrencias clears the list), marks the device offline, updates the panel and
        /// returns false. Two good reads mark it online and return true.
        /// </summary>
        public bool LeEquipamento()
        {
            var tipoModbus = _modbus?[0] as Type;
            // Without the driver (_modbus null) the first read counts as a failed one.
            Endereco1 = _modbus == null ? Int32.MinValue : tipoModbus.InvokeMember("LeInt", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 1 }) as int?;

            if (Endereco1 == Int32.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                _conectadoModbus = false;
                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            // Reached only after the index-1 read succeeded, so _modbus and tipoModbus are set
            // here.
            Endereco2 = tipoModbus.InvokeMember("LeInt", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 2 }) as int?;

            if (Endereco2 == Int32.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                _conectadoModbus = false;
                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            _conectadoModbus = true;
            _painel.AtualizaDisplay(_conectadoModbus);

            return true;
        }
        
        /// <summary>
        /// Stamps the current local time as yyyyMMddHHmmssfff (17 characters, within varchar(25))
        /// and stores Endereco1/10 and Endereco2/10; for example 253 and 612 become 25.3 and 61.2.
        /// Nothing happens when the local database cannot be opened.
        /// </summary>
        public void GravaRegistro()
        {
            var dateTime = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            var valorTemperatura = Endereco1 / 10f;
            var valorUmidade = Endereco2 / 10f;

            using (var conexaoBancoLocal = AbreConexaoBancoLocal())
            {
                if (conexaoBancoLocal != null)
                {
                    var gravar = true;

                    using (var cmd = new FbCommand(
                        "SELECT FIRST 1 Data " +
                        "FROM " + Alias + " ORDER BY Data DESC", conexaoBancoLocal))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            // On an empty table nothing is read and gravar stays true.
                            if (reader.Read())
                            {
                                var novoRegistro = DateTime.ParseExact(dateTime, "yyyyMMddHHmmssfff", null);
                                var ultimoRegistro = DateTime.ParseExact(reader["Data"].ToString(), "yyyyMMddHHmmssfff", null);

                                // Fixed-width digit stamps sort as text in time order, so ORDER BY
                                // Data DESC yields the newest row. A new stamp that is not later,
                                // as in the same millisecond or a clock set back, is dropped
                                // instead of hitting the primary key.
                                if (novoRegistro <= ultimoRegistro)
                                {
                                    gravar = false;
                                }
                            }
                        }
                    }

                    if (gravar)
                    {
                        using (var transacao = conexaoBancoLocal.BeginTransaction())
                        {
                            using (var cmd = new FbCommand(
                                "INSERT INTO " + Alias + "(Data, Temperatura, Umidade) VALUES(@data, @temperatura, @umidade)", conexaoBancoLocal, transacao))
                            {
                                try
                                {
                                    cmd.Parameters.AddWithValue("data", FbDbType.VarChar).Value = dateTime;
                                    cmd.Parameters.AddWithValue("temperatura", FbDbType.Float).Value = valorTemperatura;
                                    cmd.Parameters.AddWithValue("umidade", FbDbType.Float).Value = valorUmidade;

                                    cmd.ExecuteNonQuery();
                                    transacao.Commit();
                                }
                                catch (Exception e)
                                {
                                    // Insert errors are rolled back and printed, never thrown to
                                    // the caller.
                                    transacao.Rollback();
                                    Console.WriteLine(e.Message);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Writes each pending code as a row of the shared Ocorrencias table, tagged with Id and
        /// Alias, then empties the pending list. A code raised in consecutive cycles is written in
        /// the first 30 only: cycle 1 adds count 1, cycles 2 to 30 raise it to 30 and still write,
        /// and cycle 31 finds 30 and skips.
        /// </summary>
        public void GravaOcorrencias()
        {
            // This is the same list object, not a copy, so the Clear at the end empties it too.
            var listaOcorrencias = _listaOcorrencias;
                
            using (var conexaoBancoOcorrenciasLocal = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoOcorrenciasLocal"), Environment.GetEnvironmentVariable("LocalAppData"))))
            {
                // Open is outside any try, so its exception reaches the caller and leaves the
                // pending list and the counts as they were.
                conexaoBancoOcorrenciasLocal.Open();
                
                foreach (var ocorrencia in listaOcorrencias)
                {
                    bool exists = false;
                    
                    if (_ocorrenciasRecorrentes.ContainsKey(ocorrencia))
                    {
                        if (_ocorrenciasRecorrentes[ocorrencia] < 30)
                        {
                            _ocorrenciasRecorrentes[ocorrencia]++;
                        }
                        else
                        {
                            exists = true;
                        }
                    }
                    else
                    {
                        _ocorrenciasRecorrentes.Add(ocorrencia, 1);
                    }
                    
                    if (!exists)
                    {
                        // Stamped per code and checked against the newest row of any device; a
                        // code handled in the same millisecond as that row gets no row this cycle.
                        var dateTime = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                        var gravar = true;
                        
                        using (var cmd = new FbCommand(
                            "SELECT FIRST 1 Data " +
                            "FROM Ocorrencias ORDER BY Data DESC", conexaoBancoOcorrenciasLocal))
                        {
                            using (var reader = cmd.ExecuteReader())
                            {
                                if (reader.Read())
                                {
                                    var ocorrenciaAtual = DateTime.ParseExact(dateTime, "yyyyMMddHHmmssfff", null);
                                    var ultimaOcorrencia = DateTime.ParseExact(reader["Data"].ToString(), "yyyyMMddHHmmssfff", null);

                                    if (ocorrenciaAtual <= ultimaOcorrencia)
                                    {
                                        gravar = false;
                                    }
                                }
                            }
                        }
                        
                        if (gravar)
                        {
                            using (var transacao = conexaoBancoOcorrenciasLocal.BeginTransaction())
                            {
                                using (var cmd = new FbCommand(
                                        "INSERT INTO Ocorrencias(Data, Id, Dispositivo, Ocorrencia) VALUES(@data, @id, @dispositivo, @ocorrencia)"
                                        , conexaoBancoOcorrenciasLocal, transacao))
                                {
                                    try
                                    {
                                        cmd.Parameters.AddWithValue("data", FbDbType.VarChar).Value = dateTime;
                                        cmd.Parameters.AddWithValue("id", FbDbType.Integer).Value = Id;
                                        cmd.Parameters.AddWithValue("dispositivo", FbDbType.VarChar).Value = Alias;
                                        cmd.Parameters.AddWithValue("ocorrencia", FbDbType.Integer).Value = ocorrencia;
                                        
                                        cmd.ExecuteNonQuery();
                                        transacao.Commit();
                                    }
                                    catch (Exception e)
                                    {
                                        transacao.Rollback();
                                        Console.WriteLine(e.Message);
                                    }
                                }
                            }
                        }
                    }
                }
                    
                // Walks a copy of the keys, because removing from a Dictionary while enumerating
                // Keys throws. Codes not raised this cycle lose their count, so they are written
                // again once they come back.
                foreach (var ocorrenciaRecorrente in new List<int>(_ocorrenciasRecorrentes.Keys))
                {
                    if (!_listaOcorrencias.Contains(ocorrenciaRecorrente))
                    {
                        _ocorrenciasRecorrentes.Remove(ocorrenciaRecorrente);
                    }
                }
            }
            
            _listaOcorrencias.Clear();
        }

        /// <summary>
        /// Uses the newest cloud stamp as the upload mark. It deletes cloud rows more than a year
        /// older than the mark, then pipes local rows from the first one after the mark up to one
        /// day later. Each call moves at most one day's window, so repeated calls catch up in
        /// steps.
        /// </summary>
        public void UpaRegistros()
        {
            long ultimoUpado = 0;
            
            using (var conexaoBancoNuvem = AbreConexaoBancoNuvem())
            {
                if (conexaoBancoNuvem != null)
                {
                    using (var cmd = new FbCommand(
                        "SELECT FIRST 1 Data " +
                        "FROM " + Alias + " ORDER BY Data DESC", conexaoBancoNuvem))
                    {
                        using(var reader = cmd.ExecuteReader())
                        {
                            // A cloud table made by CriaTabelaBancoNuvem holds the seed row, so
                            // there is a row to read here.
                            reader.Read();
                            // Data is text; Convert.ToInt64 parses its 17 digits, which fit in a
                            // long.
                            ultimoUpado = Convert.ToInt64(reader["Data"]);
                        }
                    }
                    
                    var ultimoUpadoDateTime = DateTime.ParseExact(ultimoUpado.ToString(), "yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
                    // AddYears(-1) keeps the month, day and time of day and moves one year back.
                    var dataMenosUmAno = ultimoUpadoDateTime.AddYears(-1);
                    
                    long dataMenosUmAnoLong = Convert.ToInt64(dataMenosUmAno.ToString("yyyyMMddHHmmssfff"));

                    using (var transacao = conexaoBancoNuvem.BeginTransaction())
                    {
                        using (var cmd = new FbCommand(
                            $"DELETE FROM {Alias} WHERE Data > '19900101000000000' AND Data < '{dataMenosUmAnoLong}'", conexaoBancoNuvem, transacao))
                        {
                            try
                            {
                                cmd.ExecuteNonQuery();
                                transacao.Commit();
                            }
                            catch (Exception e)
                            {
                                transacao.Rollback();
                                Console.WriteLine(e.Message);
                            }
                        }
                    }
                }
            }

            // Zero means the cloud part did not run (no token, an invalid alias or a failed open),
            // so no upload is attempted.
            if (ultimoUpado != 0)
            {
                using (var conexaoBancoLocal = AbreConexaoBancoLocal())
                {
                    if (conexaoBancoLocal != null)
                    {
                        using (var cmd = new FbCommand(
                            $"SELECT FIRST 1 Data FROM {Alias} WHERE Data > '{ultimoUpado}' ORDER BY Data", conexaoBancoLocal))
                        {
                            using(var reader = cmd.ExecuteReader())
                            {
                                // The token goes unquoted into the cloud path on the command line,
                                // so it must consist of letters, digits, _ or -.
                                if (reader.Read() && _token != null && Regex.IsMatch(_token, "^[A-Za-z0-9_-]+$"))
                                {
                                    var primeiraDataBancoLocal = Convert.ToInt64(reader["Data"]);
                                    var primeiraDataBancoLocalDateTime = DateTime.ParseExact(reader["Data"].ToString(), "yyyyMMddHHmmssfff", null);
                                    // The window end is exclusive: a first pending stamp at 10:15
                                    // uploads rows up to, but not including, 10:15 on the next
                                    // day.
                                    var primeiraDataBancoLocalMaisUmDiaDateTime = primeiraDataBancoLocalDateTime.AddDays(1);
                                    long primeiraDataBancoLocalMaisUmDiaLong = Convert.ToInt64(primeiraDataBancoLocalMaisUmDiaDateTime.ToString("yyyyMMddHHmmssfff"));
                                        
                                    var caminhoFbExport = Environment.GetEnvironmentVariable("LocalAppData") + "\\Landevo\\res\\" + "fbexport";
                                    var processFbExport = new Process();
                                    
                                    processFbExport.StartInfo.FileName = "cmd.exe";
                                    // cmd /C runs the two fbexport calls as a pipe, feeding the
                                    // output of the local export into the cloud import. The paths
                                    // are quoted, as a profile folder may hold a space; cmd drops
                                    // the first and the last quote of its line, so on Windows the
                                    // whole line is quoted once more, which Mono would split.
                                    var aspas = Type.GetType("Mono.Runtime") == null ? "\"" : "";
                                    processFbExport.StartInfo.Arguments = $"/C {aspas}\"{caminhoFbExport}\" -S -V {Alias} -D \"{Environment.GetEnvironmentVariable("LocalAppData")}\\Landevo\\db\\{Alias}.fdb\" -H localhost -U SYSDBA -P masterkey -Q \"WHERE Data >= '{primeiraDataBancoLocal}' AND Data < '{primeiraDataBancoLocalMaisUmDiaLong}'\" -F - | \"{caminhoFbExport}\" -I -V {Alias} -D /etc/soltenor/{_token}/{Alias}.fdb -H db.nuvem.example -U USUARIO_NUVEM -P SENHA_NUVEM -F - -R{aspas}";
                                    processFbExport.StartInfo.CreateNoWindow = true;
                                    processFbExport.StartInfo.UseShellExecute = false;
                                    processFbExport.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                    processFbExport.Start();
                                    // Blocks until both ends of the pipe finish. The exit code is
                                    // not read, so after a failed import the cloud mark stays
                                    // where it was and the next call retries the same window.
                                    processFbExport.WaitForExit();
                                    processFbExport.Dispose();
                                }
                            }
                        }
                    }   
                }
            }
        }
    }
}
