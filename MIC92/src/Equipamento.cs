/*
 * Reads one field device through a Modbus driver loaded at run time, and stores its readings and
 * event codes in Firebird databases: a local one for each device and an optional remote one
 * reached through a token. LeEquipamento fills the Endereco properties and queues event codes.
 * GravaRegistro writes one timestamped row from those properties, and GravaOcorrencias writes the
 * queued codes and then clears them. UpaRegistros trims the remote table and then pushes the next
 * day of local rows to it through a command-line pipe. Each table, and each local database file,
 * is named after Alias, and the Open methods create a missing database or table before handing the
 * open connection to the caller to dispose. Every Data key is 17 digits in yyyyMMddHHmmssfff form,
 * so sorting it as text gives time order.
 */
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace MIC92
{
    /// <summary>
    /// One instance per device; the pending code list and the repeat counters persist between
    /// calls, so they carry over from one read cycle to the next.
    /// </summary>
    public class Equipamento
    {
        /// <summary>
        /// Receives the connection state through AtualizaDisplay after every read attempt, whether
        /// it succeeds or fails.
        /// </summary>
        private Painel _painel;
        /// <summary>
        /// Forms part of the remote database path, both in the remote connection string and in the
        /// import command built by UpaRegistros.
        /// </summary>
        private string _token;
        /// <summary>
        /// Holds the driver's Type at index 0 and its instance at index 1, or stays null when the
        /// driver could not be loaded; LeEquipamento calls the driver through this pair by
        /// reflection.
        /// </summary>
        private object[] _modbus;
        /// <summary>
        /// False until a LeEquipamento call reads every address; any failed read sets it back to
        /// false.
        /// </summary>
        private bool _conectadoModbus;

        /// <summary>
        /// Set only in the constructors, and concatenated unquoted into SQL as the table name and
        /// into the local database file name, so it has to be valid both as a Firebird identifier
        /// and as a file name.
        /// </summary>
        public string Alias
        {
            get;
        }
        public string Nome { get; set; }
        public byte Id { get; set; }
        /// <summary>
        /// Endereco1 to Endereco30 hold the last value the driver returned for the address in their
        /// name; each stays null until first read, and keeps its old value when a read cycle stops
        /// before reaching it.
        /// </summary>
        public float? Endereco1 { get; set; }
        public float? Endereco3 { get; set; }
        public long? Endereco5 { get; set; }
        public float? Endereco7 { get; set; }
        public float? Endereco11 { get; set; }
        public int? Endereco13 { get; set; } // Status
        public float? Endereco27 { get; set; }
        public long? Endereco28 { get; set; }
        public float? Endereco30 { get; set; }
        /// <summary>
        /// Read from address 25; values above 10000 are queued as event codes.
        /// </summary>
        public int? EnderecoOcorrencias { get; set; } // Ocorrências

        /// <summary>
        /// Event codes waiting for GravaOcorrencias, each held at most once; LeEquipamento adds to
        /// it and GravaOcorrencias writes and clears it.
        /// </summary>
        private List<int> _listaOcorrencias = new List<int>();
        /// <summary>
        /// Per code, the number of consecutive GravaOcorrencias runs that have seen it, capped at
        /// 30; a code missing from a run loses its entry.
        /// </summary>
        private Dictionary<int, int> _ocorrenciasRecorrentes = new Dictionary<int, int>();

        /// <summary>
        /// Leaves Nome null and Id at 0, so reads go to device 0 unless Id is set afterwards.
        /// </summary>
        public Equipamento(Painel painel, string token, string alias)
        {
            _painel = painel;
            _token = token;
            Alias = alias;

            InicializaEquipamento();
        }

        /// <summary>
        /// Only alias, nome and id are stored. Convert.ToByte turns a null id into 0 and throws for
        /// text that is not a whole number from 0 to 255, which aborts construction.
        /// </summary>
        public Equipamento(Painel painel, string token, string alias, string modbus, string nome, string id, string minimo, string maximo)
        {
            _painel = painel;
            _token = token;
            Alias = alias;
            Nome = nome;
            Id = Convert.ToByte(id);

            InicializaEquipamento();
        }

        /// <summary>
        /// Loads the driver assembly from the user's local application data folder and creates one
        /// instance of it. A missing file leaves _modbus null with no message; a load or creation
        /// error, including a type not found in the assembly, goes to the console and also leaves
        /// it null.
        /// </summary>
        private void InicializaEquipamento()
        {
            try
            {
                // Inicialização do driver MODBUS
                string file = Environment.GetEnvironmentVariable("LocalAppData") + @"\Landevo\drv\Comunic.dll";

                if (File.Exists(file))
                {
                    System.Type tipoModbus = Assembly.LoadFrom(file).GetType("Comunic.Modbus");
                    object instanciaModbus = System.Activator.CreateInstance(tipoModbus);
                    _modbus = new object[2] { tipoModbus, instanciaModbus };
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private FbConnection AbreConexaoBancoLocal()
        {
            // The configured connection string is filled in with the local application data folder
            // and Alias, so every device gets its own database.
            FbConnection conexaoBancoLocal = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoEquipamentoLocal"), Environment.GetEnvironmentVariable("LocalAppData"), Alias));

            try
            {

                conexaoBancoLocal.Open();

                // RDB$RELATIONS is Firebird's catalog of tables; a returned row means the device's
                // table already exists.
                using (FbCommand verificaTabelaCmd = new FbCommand("SELECT 1 FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = @nome", conexaoBancoLocal))
                {
                    verificaTabelaCmd.Parameters.AddWithValue("nome", Alias);

                    if (!verificaTabelaCmd.ExecuteReader().Read())    // A tabela com o nome do equipamento não existe
                    {
                        // If creating the table fails, the caller gets null instead of a
                        // connection with no table.
                        if (!CriaTabelaBancoLocal(conexaoBancoLocal))   // Cria tabela com o nome do equipamento neste Banco de Dados
                        {
                            conexaoBancoLocal.Dispose();
                            conexaoBancoLocal = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as the database file not existing yet, disposes this
                // connection and leaves the result to CriaBancoLocal, which opens its own
                // connection and may return null.
                conexaoBancoLocal.Dispose();
                conexaoBancoLocal = CriaBancoLocal();   // Cria o banco de dados do equipamento neste computador

                Console.WriteLine(ex.Message);
            }

            return conexaoBancoLocal;
        }

        /// <summary>
        /// Runs the same check-and-create sequence as the local side, against the remote database
        /// chosen by _token and Alias; an exception leads to CriaBancoNuvem.
        /// </summary>
        private FbConnection AbreConexaoBancoNuvem()
        {
            FbConnection conexaoBancoNuvem = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoEquipamentoNuvem"), _token, Alias));

            // The cloud database is opened, checked or created only when a token exists; without
            // one the method returns null, so callers skip the cloud.
            if (_token != null)
            {
                try
                {
                    conexaoBancoNuvem.Open();

                    using (FbCommand verificaTabelaCmd = new FbCommand("SELECT 1 FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = @nome", conexaoBancoNuvem))
                    {
                        verificaTabelaCmd.Parameters.AddWithValue("nome", Alias);

                        if (!verificaTabelaCmd.ExecuteReader().Read())      // A tabela com o nome do equipamento não existe
                        {
                            if (!CriaTabelaBancoNuvem(conexaoBancoNuvem))   // Cria tabela com o nome do equipamento neste Banco de Dados
                            {
                                conexaoBancoNuvem.Dispose();
                                conexaoBancoNuvem = null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    conexaoBancoNuvem.Dispose();
                    conexaoBancoNuvem = CriaBancoNuvem();   // Cria o banco de dados do equipamento na nuvem

                    Console.WriteLine(ex.Message);
                }
            }
            else
                conexaoBancoNuvem = null;

            return conexaoBancoNuvem;
        }

        /// <summary>
        /// Creates the local database file with a 4096-byte page size, then opens it through the
        /// configured connection string rather than the builder and creates the device table. Any
        /// failure writes the message to the console and returns null.
        /// </summary>
        private FbConnection CriaBancoLocal()
        {
            FbConnectionStringBuilder sb = new FbConnectionStringBuilder();
            sb.DataSource = "localhost";
            sb.UserID = "SYSDBA";
            sb.Password = "masterkey";
            sb.Database = Environment.GetEnvironmentVariable("LocalAppData") + @"\Landevo\db\" + Alias + ".fdb";
            sb.ServerType = FbServerType.Default;

            FbConnection conexaoBancoLocal = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoEquipamentoLocal"), Environment.GetEnvironmentVariable("LocalAppData"), Alias));

            try
            {
                // The existence check, with overwrite off, keeps an existing database from being
                // recreated; only the open and the table creation then run.
                if (!File.Exists(sb.Database))
                    FbConnection.CreateDatabase(sb.ToString(), 4096, true, false);

                // Abre conexão com o banco de dados
                conexaoBancoLocal.Open();

                if (CriaTabelaBancoLocal(conexaoBancoLocal))      // Cria tabela com o nome do equipamento neste Banco de Dados
                    return conexaoBancoLocal;
                else
                {
                    conexaoBancoLocal.Dispose();
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Only a connection that reached the open state is disposed before null is
                // returned.
                if (conexaoBancoLocal.State == ConnectionState.Open)
                    conexaoBancoLocal.Dispose();

                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Remote counterpart of CriaBancoLocal. The remote file cannot be checked with
        /// File.Exists, so CreateDatabase is called directly with overwrite off; any exception from
        /// it ends in the catch and returns null.
        /// </summary>
        private FbConnection CriaBancoNuvem()
        {
            FbConnectionStringBuilder sb = new FbConnectionStringBuilder();

            sb.DataSource = "db.nuvem.example";
            sb.UserID = "USUARIO_NUVEM";
            sb.Password = "SENHA_NUVEM";
            sb.Database = "/etc/soltenor/" + _token + "/" + Alias + ".fdb";
            sb.ServerType = FbServerType.Default;

            FbConnection conexaoBancoNuvem = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoEquipamentoNuvem"), _token, Alias));

            try
            {
                // Cria banco de dados
                FbConnection.CreateDatabase(sb.ToString(), 4096, true, false);

                // Abre conexão com o banco de dados
                conexaoBancoNuvem.Open();

                if (CriaTabelaBancoNuvem(conexaoBancoNuvem))      // Cria tabela com o nome do equipamento neste Banco de Dados
                    return conexaoBancoNuvem;
                else
                {
                    conexaoBancoNuvem.Dispose();
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (conexaoBancoNuvem.State == ConnectionState.Open)
                    conexaoBancoNuvem.Dispose();

                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Creates the device table in its own transaction, with Data as the text primary key, four
        /// float columns and two double precision totals. Returns true only when the statement
        /// commits; on error it rolls back, logs the message and returns false.
        /// </summary>
        private bool CriaTabelaBancoLocal(FbConnection conexaoBancoLocal)
        {
            bool retorno;
            
            using (FbTransaction criaTabelaTransaction = conexaoBancoLocal.BeginTransaction())
            using (FbCommand criaTabelaCmd = new FbCommand(
                    "CREATE TABLE " + Alias + "(Data varchar(25) not null primary key, Produzido float not null, ParcialPrd float not null"
                    + ", Aditivo float not null, ParcialAdt float not null, TotalPrd double precision not null, TotalAdt double precision not null)",
                    conexaoBancoLocal, criaTabelaTransaction))
            {
                try
                {
                    criaTabelaCmd.ExecuteNonQuery();
                    criaTabelaTransaction.Commit();

                    retorno = true;
                }
                catch (Exception ex)
                {
                    criaTabelaTransaction.Rollback();
                    retorno = false;
                    Console.WriteLine(ex.Message);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Creates the same table on the remote side, then inserts one row of zeros, each step in
        /// its own transaction. retorno is assigned last by the insert step, so the result tells
        /// whether that row was committed.
        /// </summary>
        private bool CriaTabelaBancoNuvem(FbConnection conexaoBancoNuvem)
        {            
            bool retorno;

            // Cria tabela
            using (FbTransaction criaTabelaTransaction = conexaoBancoNuvem.BeginTransaction())
            using (FbCommand criaTabelaCmd = new FbCommand(
                "CREATE TABLE " + Alias + "(Data varchar(25) not null primary key, Produzido float not null, ParcialPrd float not null"
                + ", Aditivo float not null, ParcialAdt float not null, TotalPrd double precision not null, TotalAdt double precision not null)",
                conexaoBancoNuvem, criaTabelaTransaction))
            {
                try
                {
                    criaTabelaCmd.ExecuteNonQuery();
                    criaTabelaTransaction.Commit();
                }
                catch (Exception ex)
                {
                    criaTabelaTransaction.Rollback();
                    Console.WriteLine(ex.Message);
                    retorno = false;
                }
            }

            // Cria base de leituras para a tabela
            using (FbTransaction insereLeiturasBaseTransaction = conexaoBancoNuvem.BeginTransaction())
            using (FbCommand insereLeitura = new FbCommand("INSERT INTO " + Alias + "(Data, Produzido, ParcialPrd, Aditivo, ParcialAdt, TotalPrd, TotalAdt) VALUES(@data, @produzido, @parcialPrd, @aditivo, @parcialAdt, @totalPrd, @totalAdt)", conexaoBancoNuvem, insereLeiturasBaseTransaction))
            {
                try
                {
                    // Insere leituras base
                    
                    string dataLeitura = "19900101000000000"; // Início da produção, para a tabela de produção por período, da forma como foi planejada, inicialmente.

                    // The base row sorts before any real reading, and UpaRegistros keeps it when
                    // trimming, so a new remote table already has a newest Data from which
                    // uploading can start.
                    insereLeitura.Parameters.AddWithValue("data", FbDbType.VarChar).Value = dataLeitura;
                    insereLeitura.Parameters.AddWithValue("produzido", FbDbType.Float).Value = 0;
                    insereLeitura.Parameters.AddWithValue("parcialPrd", FbDbType.Float).Value = 0;
                    insereLeitura.Parameters.AddWithValue("aditivo", FbDbType.Float).Value = 0;
                    insereLeitura.Parameters.AddWithValue("parcialAdt", FbDbType.Float).Value = 0;
                    insereLeitura.Parameters.AddWithValue("totalPrd", FbDbType.Double).Value = 0;
                    insereLeitura.Parameters.AddWithValue("totalAdt", FbDbType.Double).Value = 0;

                    insereLeitura.ExecuteNonQuery();

                    insereLeiturasBaseTransaction.Commit();
                    retorno = true;
                }
                catch (Exception ex)
                {
                    insereLeiturasBaseTransaction.Rollback();
                    Console.WriteLine(ex.Message);
                    retorno = false;
                }
            }
             
            return retorno;
        }

        #region Métodos públicos

        /// <summary>
        /// Returns the state left by the last LeEquipamento call, without any I/O.
        /// </summary>
        public bool ChecaConexaoModbus()
        {
            return _conectadoModbus;
        }

        /// <summary>
        /// Reads ten addresses from device Id in a fixed order and stores each value in its
        /// property. The driver signals no answer with the MinValue of the type it reads. At the
        /// first such value the method queues code 10086 once, marks the device disconnected,
        /// updates the panel and returns false, so the later addresses keep their previous values.
        /// </summary>
        public bool LeEquipamento()
        {
             // This requires the driver loaded by InicializaEquipamento. When the DLL was not
             // found, _modbus is null and the first read counts as not answered.
             Type tipoModbus = _modbus?[0] as Type;

            // LeFloat and LeLong get the device Id, the address and 0; LeInt, used for addresses
            // 13 and 25, gets only the Id and the address.
            Endereco1 = _modbus == null ? float.MinValue : tipoModbus.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 1, 0 }) as float?;
            if (Endereco1 == float.MinValue)  // Não houve resposta modbus
            {
                // Contains keeps the pending list free of duplicates, so repeated failures before
                // GravaOcorrencias still queue the code only once.
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;
                _painel.AtualizaDisplay(_conectadoModbus);
                return false;
            }

            Endereco3 = tipoModbus.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 3, 0 }) as float?;
            if (Endereco3 == float.MinValue)  // Não houve resposta modbus
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;
                _painel.AtualizaDisplay(_conectadoModbus);
                return false;
            }

            // Addresses 5 and 28 are read as long; GravaRegistro adds them to the floats from
            // addresses 7 and 30.
            Endereco5 = tipoModbus.InvokeMember("LeLong", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 5, 0 }) as long?;
            if (Endereco5 == long.MinValue)  // Não houve resposta modbus
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;
                _painel.AtualizaDisplay(_conectadoModbus);
                return false;
            }

            Endereco7 = tipoModbus.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 7, 0 }) as float?;
            if (Endereco7 == float.MinValue)  // Não houve resposta modbus
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;
                _painel.AtualizaDisplay(_conectadoModbus);
                return false;
            }

            Endereco11 = tipoModbus.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 11, 0 }) as float?;
            if (Endereco11 == float.MinValue)  // Não houve resposta modbus
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;
                _painel.AtualizaDisplay(_conectadoModbus);
                return false;
            }

            // Status is read as an int, so its no-answer test uses int.MinValue.
            Endereco13 = tipoModbus.InvokeMember("LeInt", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 13 }) as int?;
            if (Endereco13 == int.MinValue)  // Não houve resposta modbus
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;
                _painel.AtualizaDisplay(_conectadoModbus);
                return false;
            }

            Endereco27 = tipoModbus.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 27, 0 }) as float?;
            if (Endereco27 == float.MinValue)  // Não houve resposta modbus
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;
                _painel.AtualizaDisplay(_conectadoModbus);
                return false;
            }

            Endereco28 = tipoModbus.InvokeMember("LeLong", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 28, 0 }) as long?;
            if (Endereco28 == long.MinValue)  // Não houve resposta modbus
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;
                _painel.AtualizaDisplay(_conectadoModbus);
                return false;
            }

            Endereco30 = tipoModbus.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 30, 0 }) as float?;
            if (Endereco30 == float.MinValue)  // Não houve resposta modbus
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;
                _painel.AtualizaDisplay(_conectadoModbus);
                return false;
            }

            // The event register is address 25, a number that does not appear in the property's
            // name.
            EnderecoOcorrencias = tipoModbus.InvokeMember("LeInt", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, 25 }) as int?;
            if (EnderecoOcorrencias == int.MinValue)  // Não houve resposta modbus
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);

                _conectadoModbus = false;
                _painel.AtualizaDisplay(_conectadoModbus);
                return false;
            }

            // Only values above 10000 count as event codes: 10000 is ignored and 10001 is queued.
            // A null value compares false and queues nothing.
            if (EnderecoOcorrencias > 10000)
            {
                if(!_listaOcorrencias.Contains(Convert.ToInt32(EnderecoOcorrencias)))
                    _listaOcorrencias.Add(Convert.ToInt32(EnderecoOcorrencias));
            }

            // Reached only when all ten reads were answered.
            _conectadoModbus = true;
            _painel.AtualizaDisplay(_conectadoModbus);

            return true;
        }

        /// <summary>
        /// Writes one row to the local table from the properties as LeEquipamento left them, keyed
        /// by the current local time to the millisecond. The row goes in only when that time is
        /// later than the newest stored Data, and an empty table always takes it. A null connection
        /// skips the write, and a failed insert is rolled back and only logged.
        /// </summary>
        public void GravaRegistro()
        {
            // A fixed width of 17 digits makes the text order of keys in the table the same as
            // their time order.
            string data = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            float? produzido = this.Endereco1;
            float? parcialPrd = this.Endereco3;
            float? aditivo = this.Endereco27;
            float? parcialAdt = this.Endereco11;
            double? totalPrd = Convert.ToDouble(this.Endereco5) + this.Endereco7;
            double? totalAdt = Convert.ToDouble(this.Endereco28) + this.Endereco30;

            using (FbConnection conexaoBancoLocal = AbreConexaoBancoLocal())
            {
                if (conexaoBancoLocal != null)
                {
                    bool fazInsercao = false;

                    // Verifica se não houve tentativa de inserção anterior que foi bloqueada pelo filtro de data
                    using (FbCommand verificaUltimaInsercaoCmd = new FbCommand("SELECT FIRST 1 Data FROM " + Alias + " ORDER BY Data DESC", conexaoBancoLocal))
                    using (FbDataReader verificaUltimaInsercaoDtReader = verificaUltimaInsercaoCmd.ExecuteReader())
                    {
                        if (verificaUltimaInsercaoDtReader.Read())
                        {
                            DateTime dtAtual = DateTime.ParseExact(data, "yyyyMMddHHmmssfff", null);
                            DateTime dtUltimaInsercao = DateTime.ParseExact(verificaUltimaInsercaoDtReader["Data"].ToString(), "yyyyMMddHHmmssfff", null);

                            // Equal or earlier times are skipped, so two calls in the same
                            // millisecond, or a clock set back behind the newest row, write
                            // nothing.
                            if(dtAtual > dtUltimaInsercao)
                            {
                                fazInsercao = true;
                            }
                            else
                            {
                                fazInsercao = false;
                            }
                        }
                        else
                        {
                            fazInsercao = true;
                        }
                    }

                    if(fazInsercao)
                    {
                        using (FbTransaction insereLeituraTransaction = conexaoBancoLocal.BeginTransaction())
                        using (FbCommand insereLeitura = new FbCommand("INSERT INTO " + Alias + "(Data, Produzido, ParcialPrd, Aditivo, ParcialAdt, TotalPrd, TotalAdt) VALUES(@data, @produzido, @parcialPrd, @aditivo, @parcialAdt, @totalPrd, @totalAdt)", conexaoBancoLocal, insereLeituraTransaction))
                        {
                            try
                            {
                                insereLeitura.Parameters.AddWithValue("data", FbDbType.VarChar).Value = data;
                                insereLeitura.Parameters.AddWithValue("produzido", FbDbType.Float).Value = produzido;
                                insereLeitura.Parameters.AddWithValue("parcialPrd", FbDbType.Float).Value = parcialPrd;
                                insereLeitura.Parameters.AddWithValue("aditivo", FbDbType.Float).Value = aditivo;
                                insereLeitura.Parameters.AddWithValue("parcialAdt", FbDbType.Float).Value = parcialAdt;
                                insereLeitura.Parameters.AddWithValue("totalPrd", FbDbType.Double).Value = totalPrd;
                                insereLeitura.Parameters.AddWithValue("totalAdt", FbDbType.Double).Value = totalAdt;

                                insereLeitura.ExecuteNonQuery();
                                insereLeituraTransaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                insereLeituraTransaction.Rollback();
                                Console.WriteLine(ex.Message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each pending event code to the shared local events database, tagged with Id and
        /// Alias, then clears the pending list. The open runs outside any try, so a failure to open
        /// propagates to the caller and leaves the pending codes for the next call.
        /// </summary>
        public void GravaOcorrencias()
        {
            // This is the same list object as _listaOcorrencias, not a copy.
            var ocorrenciasExec = _listaOcorrencias;
            using (FbConnection conexaoBancoLocal = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoOcorrenciasLocal"), Environment.GetEnvironmentVariable("LocalAppData"))))
            {
                conexaoBancoLocal.Open();

                foreach (var ocorrencia in ocorrenciasExec)
                {
                    bool ocorrenciaRecorrente = false;

                    /* Se a ocorrência já aconteceu 30 vezes, não grava, para ocupar menos espaço no Banco
                     * Toda vez que a ocorrência achar os 30, reseta a contagem
                     * Algumas ocorrências serão impossíveis de sair do Banco, neste caso porque o 10086 do SolteNor não tem intervalo de tempo entre as chamadas
                     * Assim se faltar a comunicação entre o SolteNor e o driver, o 10086 ocorre no intervalo de 5s milhares de vezes e o Banco não terá tamanho suficiente
                     */
                    if (_ocorrenciasRecorrentes.ContainsKey(ocorrencia))
                    {
                        // For a code present in every run: run 1 adds it with count 1, runs 2 to
                        // 30 raise the count to 30, and each of those 30 runs writes a row. From
                        // run 31 on the count stays at 30 and nothing is written, until a run
                        // without the code removes its entry.
                        if (_ocorrenciasRecorrentes[ocorrencia] >= 30)
                        {
                            ocorrenciaRecorrente = true;
                        }
                        else
                        {
                            _ocorrenciasRecorrentes[ocorrencia]++;
                        }
                    }
                    else
                    {
                        _ocorrenciasRecorrentes.Add(ocorrencia, 1);
                    }

                    if(!ocorrenciaRecorrente)
                    {
                        // The key is taken fresh for each code, because each code in a run needs
                        // its own key.
                        string data = DateTime.Now.ToString("yyyyMMddHHmmssfff");

                        // Verifica se não houve tentativa de inserção anterior que foi bloqueada pelo filtro de data
                        bool fazInsercao = false;
                        // The last Data is read again for every code. Data is the primary key,
                        // so a code that falls in the same millisecond as the newest row waits for
                        // the clock to move on; every code of a run is written.
                        using (FbCommand verificaUltimaInsercaoCmd = new FbCommand("SELECT FIRST 1 Data FROM Ocorrencias ORDER BY Data DESC", conexaoBancoLocal))
                        using (FbDataReader verificaUltimaInsercaoDtReader = verificaUltimaInsercaoCmd.ExecuteReader())
                        {
                            if (verificaUltimaInsercaoDtReader.Read())
                            {
                                DateTime dtAtual = DateTime.ParseExact(data, "yyyyMMddHHmmssfff", null);
                                DateTime dtUltimaInsercao = DateTime.ParseExact(verificaUltimaInsercaoDtReader["Data"].ToString(), "yyyyMMddHHmmssfff", null);

                                while (dtAtual == dtUltimaInsercao)
                                {
                                    System.Threading.Thread.Sleep(1);
                                    data = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                                    dtAtual = DateTime.ParseExact(data, "yyyyMMddHHmmssfff", null);
                                }

                                // After the wait dtAtual differs from the newest row. It can still
                                // be earlier when the clock was set back, and then the code is not
                                // written.
                                if (dtAtual > dtUltimaInsercao)
                                {
                                    fazInsercao = true;
                                }
                                else
                                {
                                    fazInsercao = false;
                                }
                            }
                            else
                            {
                                fazInsercao = true;
                            }
                        }

                        if(fazInsercao)
                        {
                            using (FbTransaction insereOcorrenciaTransaction = conexaoBancoLocal.BeginTransaction())
                            using (FbCommand insereOcorrenciaCmd = new FbCommand("INSERT INTO Ocorrencias(Data, Id, Dispositivo, Ocorrencia) VALUES(@data, @id, @dispositivo, @ocorrencia)", conexaoBancoLocal, insereOcorrenciaTransaction))
                            {
                                try
                                {
                                    insereOcorrenciaCmd.Parameters.AddWithValue("data", FbDbType.VarChar).Value = data;
                                    // Id is a byte written into an Integer column; Dispositivo
                                    // tells apart the devices that share this database.
                                    insereOcorrenciaCmd.Parameters.AddWithValue("id", FbDbType.Integer).Value = Id;
                                    insereOcorrenciaCmd.Parameters.AddWithValue("dispositivo", FbDbType.VarChar).Value = Alias;
                                    insereOcorrenciaCmd.Parameters.AddWithValue("ocorrencia", FbDbType.Integer).Value = ocorrencia; 

                                    insereOcorrenciaCmd.ExecuteNonQuery();
                                    insereOcorrenciaTransaction.Commit();
                                }
                                catch (Exception ex)
                                {
                                    insereOcorrenciaTransaction.Rollback();
                                    Console.WriteLine(ex.Message);
                                }
                            }
                        }
                    }
                }

                // Remove do dicionário as ocorrências que não aconteceram nesta execução 
                foreach(var ocorrencia in new List<int>(_ocorrenciasRecorrentes.Keys))
                {
                    // The keys were copied into a new list because removing from a Dictionary
                    // while enumerating its own Keys throws. Codes absent from this run lose their
                    // count, so a later appearance starts again at 1.
                    if(!_listaOcorrencias.Contains(ocorrencia))
                    {
                        _ocorrenciasRecorrentes.Remove(ocorrencia);
                    }
                }
            }

            // Cleared after the loops, so the next LeEquipamento calls start a fresh pending set.
            _listaOcorrencias.Clear();
        }

        /// <summary>
        /// Trims and then extends the remote copy of the device table. Over a remote connection, it
        /// deletes rows more than one year older than the newest remote Data, keeping the base row.
        /// The first local row after that newest Data then opens a one-day window, and an external
        /// export and import run through cmd pipes the window from the local table into the remote
        /// one. Each call moves at most one day, so local rows spanning three days need three
        /// calls.
        /// </summary>
        public void UpaRegistros()
        {
            // Stays 0 when no remote connection opens, and that skips the upload below.
            long ultimaDataNuvem = 0;

            // Remove da nuvem todos os dados anteriores aos últimos 1 ano, para equiparar com o campo de data do software 
            using (FbConnection conexaoBancoRemoto = AbreConexaoBancoNuvem())
            {
                if(conexaoBancoRemoto != null)
                {
                    using (FbCommand buscaUltimaDataNuvemCmd = new FbCommand("SELECT FIRST 1 Data FROM " + Alias + " ORDER BY Data DESC", conexaoBancoRemoto))
                    using (FbDataReader buscaUltimaDataNuvemReader = buscaUltimaDataNuvemCmd.ExecuteReader())
                    {
                        buscaUltimaDataNuvemReader.Read();
                        // Data is text, but since all 17 characters are digits it converts to a
                        // long and back without change.
                        ultimaDataNuvem = Convert.ToInt64(buscaUltimaDataNuvemReader["Data"]);
                    }

                    DateTime dtUltimaDataNuvem = DateTime.ParseExact(ultimaDataNuvem.ToString(), "yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
                    // The cutoff is measured from the newest remote row, not from the clock, so a
                    // device that has stopped sending keeps its last year of remote data.
                    DateTime dtRemocaoInicial = dtUltimaDataNuvem.AddYears(-1);
                    long dataRemocaoInicial = Convert.ToInt64(dtRemocaoInicial.ToString("yyyyMMddHHmmssfff"));

                    // Comparing the fixed-width keys as text matches time order. The lower bound
                    // leaves out the base row, so only real readings before the cutoff are
                    // deleted.
                    using (FbTransaction removeDataLimiteTransaction = conexaoBancoRemoto.BeginTransaction())
                    using (FbCommand removeDataLimiteCmd = new FbCommand("DELETE FROM " + Alias + " WHERE Data > '19900101000000000' AND Data < '" + dataRemocaoInicial + "'", conexaoBancoRemoto, removeDataLimiteTransaction))
                    {
                        try
                        {
                            removeDataLimiteCmd.ExecuteNonQuery();
                            removeDataLimiteTransaction.Commit();
                        }
                        catch (Exception ex)
                        {
                             removeDataLimiteTransaction.Rollback();
                             Console.WriteLine(ex.Message);
                        }
                    }
                }
            }

            // Sincroniza valores locais que a nuvem não tem
            if (ultimaDataNuvem != 0)
            {
                using (FbConnection conexaoBancoLocal = AbreConexaoBancoLocal())
                {
                    if(conexaoBancoLocal != null)
                    {
                        // Finds the first local row that the remote table lacks; when there is
                        // none, nothing is run.
                        using (FbCommand buscaProximaDataCmd = new FbCommand($"SELECT FIRST 1 Data FROM {Alias} WHERE Data > '{ ultimaDataNuvem}' ORDER BY Data", conexaoBancoLocal))
                        using (FbDataReader buscaProximaDataReader = buscaProximaDataCmd.ExecuteReader())
                        {
                            if (buscaProximaDataReader.Read())
                            {
                                long inicio = Convert.ToInt64(buscaProximaDataReader["Data"]);

                                // Define a data final como esta mais um dia, para, se houver mais do que um dia de diferença, faz a Upagem em etapas, senão, jogaria tudo na nuvem de uma vez, uma Upagem muito grande
                                DateTime dtFinal = DateTime.ParseExact(buscaProximaDataReader["Data"].ToString(), "yyyyMMddHHmmssfff", null);
                                // fim is exactly one day after inicio; for example, 36 hours of
                                // missing rows go up in two calls.
                                dtFinal = dtFinal.AddDays(1);

                                long fim = Convert.ToInt64(dtFinal.ToString("yyyyMMddHHmmssfff"));

                                // Utiliza linha de comando (faz um select no Banco local com/filtro o intervalo desejado e manda o resultado direto para o insert na nuvem com o domínio do equipamento)    
                                string fbExportPath = Environment.GetEnvironmentVariable("LocalAppData") + @"\Landevo\res\fbexport";
                                Process process = new Process();
                                // cmd runs the command line, so the shell handles the pipe between
                                // the export and the import.
                                process.StartInfo.FileName = "cmd.exe";
                                // Rows go through a pipe, from an export of the local table to an
                                // import into the cloud table of the same name. The filter covers
                                // the half-open range from inicio up to but not including fim. A
                                // reading exactly at fim goes in the next window, whose start is
                                // found again from the cloud's newest Data. The paths are quoted,
                                // as a profile folder may hold a space; cmd drops the first and the
                                // last quote of its line, so on Windows the whole line is quoted
                                // once more, which Mono would split.
                                var aspas = Type.GetType("Mono.Runtime") == null ? "\"" : "";
                                // Argument 10 is the outer quote from aspas, arguments 4 and 5
                                // bound the window, and argument 6 repeats the tool path for the
                                // import side.
                                process.StartInfo.Arguments = string.Format(@"/C {10}""{0}"" -S -V {1} -D ""{2}\Landevo\db\{3}.fdb"" -H localhost -U SYSDBA -P masterkey -Q ""WHERE Data >= '{4}' AND Data < '{5}'"" -F - | ""{6}"" -I -V {7} -D /etc/soltenor/{8}/{9}.fdb -H db.nuvem.example -U USUARIO_NUVEM -P SENHA_NUVEM -F - -R{10}"
                                , fbExportPath, Alias, Environment.GetEnvironmentVariable("LocalAppData"), Alias, inicio, fim, fbExportPath, Alias, _token, Alias, aspas);                      
                                // No console window is shown; CreateNoWindow takes effect only
                                // with UseShellExecute set to false.
                                process.StartInfo.CreateNoWindow = true;
                                process.StartInfo.UseShellExecute = false;
                                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                process.Start();
                                // Blocks until the whole pipe ends. If nothing reached the remote
                                // table, its newest Data is unchanged, so the next call tries the
                                // same window again.
                                process.WaitForExit();
                                process.Dispose();
                            }
                        }
                    }
                }
            }
        }

        #endregion

    }
}
