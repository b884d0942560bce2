/*
 * Reads one measuring device over Modbus through a driver class loaded by reflection and keeps the
 * latest values in the Endereco properties. It stores those values in a per-device Firebird table
 * on this machine and in a remote Firebird database. LeEquipamento fills the properties, sets the
 * connection flag and queues failure codes, and the other public methods work from what it leaves
 * behind. GravaRegistro writes one timestamped row, GravaOcorrencias drains the queued codes into
 * an occurrences table, and UpaRegistros trims the remote table and copies the next day of local
 * rows to it. Both device databases are opened on demand, and a missing database or table is
 * created on first use. Alias names the table and the database file, and rows are keyed by a
 * 17-digit yyyyMMddHHmmssfff text stamp whose fixed width makes text order match time order.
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

namespace Sentron
{
    /// <summary>
    /// Use one instance per device: the constructor loads the driver, and the instance keeps the
    /// last readings, the connection flag and the occurrence counters between calls, so later calls
    /// depend on the state earlier calls leave.
    /// </summary>
    public class Equipamento
    {
        /// <summary>
        /// Receives the connection state through AtualizaDisplay at the end of every read pass,
        /// whether it succeeds or fails, so it must be non-null whenever LeEquipamento runs.
        /// </summary>
        private Painel _painel;
        /// <summary>
        /// Fills placeholder {0} of the remote connection string and names the remote folder. When
        /// it is null, every remote step is skipped, and UpaRegistros also requires it to pass
        /// EhSeguroParaComando before the copy starts.
        /// </summary>
        private string _token;

        /// <summary>
        /// Two-element pair for the serial driver: [0] is the driver Type used for every
        /// InvokeMember call and [1] is the instance built with no arguments. It stays null when
        /// the driver file is absent or loading fails before this assignment.
        /// </summary>
        private object[] _modbusRTU;
        /// <summary>
        /// Same pair layout for TCP, with the instance built from Id and the configured port. It
        /// stays null if anything throws before its assignment, including the port conversion, even
        /// though the RTU pair may already be set by then.
        /// </summary>
        private object[] _modbusTCP;

        /// <summary>
        /// Outcome of the latest LeEquipamento pass. It is false from construction until one pass
        /// reads all 30 addresses.
        /// </summary>
        private bool _conectadoModbus;

        /// <summary>
        /// Failure codes waiting for GravaOcorrencias. LeEquipamento adds a code only when it is
        /// absent, so each code appears at most once per cycle, and GravaOcorrencias empties the
        /// list when it finishes.
        /// </summary>
        private List<int> _listaOcorrencias = new List<int>();
        /// <summary>
        /// Maps each code to the number of consecutive GravaOcorrencias calls that found it
        /// pending, capped at 30. A code is removed once a call finds it no longer pending.
        /// </summary>
        private Dictionary<int, int> _ocorrenciasRecorrentes = new Dictionary<int, int>();

        /// <summary>
        /// Used unquoted as the table name in every SQL statement and as the database file name. It
        /// is compared upper-cased against RDB$RELATIONS because Firebird stores unquoted names in
        /// upper case.
        /// </summary>
        public string Alias { get; }
        /// <summary>
        /// Exactly "RTU" selects the serial pair and the slave-number argument. Any other value,
        /// null included, takes the TCP path, but only "TCP" triggers the disconnect after a failed
        /// read.
        /// </summary>
        public string Modbus { get; set; }
        public string Nome { get; set; }
        /// <summary>
        /// In RTU mode, each read must parse this as a byte (0 to 255), or Convert.ToByte throws
        /// out of LeEquipamento. In TCP mode it is the address handed to the driver, and
        /// GravaOcorrencias stores the number after its last dot.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Each property is named after the register address it holds. It keeps the value of the
        /// last read of that address, or float.MinValue if that read failed, while addresses not
        /// reached in a failed pass keep the values of the pass before.
        /// </summary>
        public float? Endereco1 { get; set; }
        public float? Endereco3 { get; set; }
        public float? Endereco5 { get; set; }
        public float? Endereco7 { get; set; }
        public float? Endereco9 { get; set; }
        public float? Endereco11 { get; set; }
        public float? Endereco13 { get; set; }
        public float? Endereco15 { get; set; }
        public float? Endereco17 { get; set; }

        public float? Endereco55 { get; set; }
        public float? Endereco63 { get; set; }
        public float? Endereco65 { get; set; }
        public float? Endereco67 { get; set; }
        public float? Endereco69 { get; set; }

        public float? Endereco129 { get; set; }
        public float? Endereco137 { get; set; }
        public float? Endereco139 { get; set; }
        public float? Endereco141 { get; set; }
        public float? Endereco143 { get; set; }

        public float? Endereco187 { get; set; }
        public float? Endereco195 { get; set; }
        public float? Endereco197 { get; set; }
        public float? Endereco199 { get; set; }
        public float? Endereco201 { get; set; }

        /// <summary>
        /// Addresses 801 to 837 are read with LeDouble and step by 4, while the float addresses
        /// above step by 2. This matches the four 16-bit Modbus registers a 64-bit value spans,
        /// against two for a 32-bit value.
        /// </summary>
        public double? Endereco801 { get; set; }
        public double? Endereco805 { get; set; }
        public double? Endereco809 { get; set; }
        public double? Endereco813 { get; set; }
        public double? Endereco817 { get; set; }
        public double? Endereco821 { get; set; }
        public double? Endereco825 { get; set; }
        public double? Endereco829 { get; set; }
        public double? Endereco833 { get; set; }
        public double? Endereco837 { get; set; }

        /// <summary>
        /// Leaves Modbus, Nome and Id null, so InicializaEquipamento builds the TCP driver while Id
        /// is still null. The address can be sent later through AtualizaModbusTCP once Id is set.
        /// </summary>
        public Equipamento(Painel painel, string token, string alias)
        {
            _painel = painel;
            _token = token;
            Alias = alias;
            InicializaEquipamento();
        }

        /// <summary>
        /// Sets the identifying properties before InicializaEquipamento runs, so the TCP driver is
        /// built with this Id. minimo and maximo are not stored.
        /// </summary>
        public Equipamento(Painel painel, string token, string alias, string modbus, string nome, string id, string minimo, string maximo)
        {
            _painel = painel;
            _token = token;
            Alias = alias;
            Modbus = modbus;
            Nome = nome;
            Id = id;
            InicializaEquipamento();
        }

        /// <summary>
        /// Builds both driver pairs whatever Modbus holds, so changing Modbus later needs no new
        /// instance. Any exception is only printed, and the pairs not yet assigned stay null.
        /// </summary>
        private void InicializaEquipamento()
        {
            try
            {
                // The driver is loaded by reflection from LocalAppData\Landevo\drv\Comunic.dll.
                // When the file is absent both driver arrays stay null, and LeEquipamento then
                // reports a failed read.
                string pathDll = Environment.GetEnvironmentVariable("LocalAppData") + @"\Landevo\drv\Comunic.dll";

                if (File.Exists(pathDll))
                {
                    // LoadFrom takes the full path, so the driver file does not have to sit beside
                    // the executable.
                    Assembly assembly = Assembly.LoadFrom(pathDll);

                    // GetType returns null when the type name is not found, and
                    // Activator.CreateInstance then throws ArgumentNullException into the catch,
                    // leaving both pairs null.
                    Type type = assembly.GetType("Comunic.Modbus");
                    object instance = Activator.CreateInstance(type);

                    _modbusRTU = new object[] { type, instance };

                    // Reads the Porta key of section Geral. A value that is not an integer makes
                    // Convert.ToInt32 throw here, after the RTU pair has already been stored.
                    int porta = Convert.ToInt32(ArquivoIniHelper.LeValor("Geral", "Porta", ""));

                    // The driver type must offer a constructor taking the Id string and an int
                    // port for this second instance to be built.
                    instance = Activator.CreateInstance(type, Id, porta);

                    _modbusTCP = new object[] { type, instance };

                    // Connects the TCP instance with the argument 1000. This class calls
                    // ConectaTCP only here, while a failed read calls Desconecta.
                    type.InvokeMember("ConectaTCP", BindingFlags.InvokeMethod, null, instance, new object[] { 1000 });
                }
            }
            catch (Exception ex)
            {
                // The constructor does not throw because of the driver; a missing pair shows up
                // later as a failed first read in LeEquipamento.
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Returns an open connection to this device's local database with its table present, or
        /// null. Placeholders {0} and {1} of the configured string take LocalAppData and Alias.
        /// </summary>
        private FbConnection AbreConexaoBancoLocal()
        {
            FbConnection conexaoBancoLocal = new FbConnection(
                string.Format(
                    DadosHelper.GetStringConexao("BancoEquipamentoLocal"),
                    Environment.GetEnvironmentVariable("LocalAppData"),
                    Alias
            ));

            try
            {
                // A failure to open, for example because the database file does not exist yet,
                // goes to the catch, which rebuilds the database.
                conexaoBancoLocal.Open();

                using (FbCommand cmd = new FbCommand("SELECT 1 FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = @nome", conexaoBancoLocal))
                {
                    cmd.Parameters.AddWithValue("nome", Alias.ToUpper());

                    // No row means the table is missing, so it is created on the open connection.
                    // If that fails, the connection is dropped and the caller gets null and skips
                    // its work.
                    if (cmd.ExecuteReader().Read() == false)
                    {
                        if (CriaTabelaBancoLocal(conexaoBancoLocal) == false)
                        {
                            conexaoBancoLocal.Dispose();
                            conexaoBancoLocal = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, from Open or from the lookup, discards this connection and hands
                // the work to CriaBancoLocal. Its result, possibly null, is returned instead.
                conexaoBancoLocal?.Dispose();
                conexaoBancoLocal = CriaBancoLocal();
                Console.WriteLine(ex.Message);
            }

            return conexaoBancoLocal;
        }

        /// <summary>
        /// Same steps as AbreConexaoBancoLocal but against the remote database, with _token filling
        /// placeholder {0}. A remote table is created together with a seed row.
        /// </summary>
        private FbConnection AbreConexaoBancoNuvem()
        {
            FbConnection conexaoBancoNuvem = new FbConnection(
                string.Format(
                    DadosHelper.GetStringConexao("BancoEquipamentoNuvem"),
                    _token,
                    Alias
            ));

            if (_token != null)
            {
                try
                {
                    conexaoBancoNuvem.Open();

                    using (FbCommand cmd = new FbCommand("SELECT 1 FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = @nome", conexaoBancoNuvem))
                    {
                        cmd.Parameters.AddWithValue("nome", Alias.ToUpper());

                        if (cmd.ExecuteReader().Read() == false)
                        {
                            // CriaTabelaBancoNuvem returns true only when its seed row is
                            // inserted, so a failed insert also makes this method return null.
                            if (CriaTabelaBancoNuvem(conexaoBancoNuvem) == false)
                            {
                                conexaoBancoNuvem.Dispose();
                                conexaoBancoNuvem = null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    conexaoBancoNuvem?.Dispose();
                    // This fallback creates the remote database file as well as the table and seed
                    // row.
                    conexaoBancoNuvem = CriaBancoNuvem();
                    Console.WriteLine(ex.Message);
                }
            }
            else
            {
                // With no token there is no remote database; null makes callers skip the upload.
                conexaoBancoNuvem = null;
            }
            return conexaoBancoNuvem;
        }

        /// <summary>
        /// Creates the local database file when it is absent, then opens the regular connection and
        /// creates the table. It returns null when any step fails, and the next call tries again.
        /// </summary>
        private FbConnection CriaBancoLocal()
        {
            FbConnection conexaoBancoLocal = new FbConnection(
                string.Format(
                    DadosHelper.GetStringConexao("BancoEquipamentoLocal"),
                    Environment.GetEnvironmentVariable("LocalAppData"),
                    Alias
            ));

            try
            {
                // The builder is used only for CreateDatabase. The path built here and the
                // configured connection string must name the same file, or the table is created in
                // a database other than the one just made.
                FbConnectionStringBuilder strConn = new FbConnectionStringBuilder();

                strConn.DataSource = "localhost";
                strConn.UserID = "SYSDBA";
                strConn.Password = "masterkey";
                strConn.Database = Environment.GetEnvironmentVariable("LocalAppData") + @"\Landevo\db\" + Alias + ".fdb";
                strConn.ServerType = FbServerType.Default;

                // The file is created only when absent, with a 4096-byte page size, forced writes
                // on and overwrite off, so an existing file is left as it is.
                if (!File.Exists(strConn.Database))
                {
                    FbConnection.CreateDatabase(strConn.ToString(), 4096, true, false);
                }

                conexaoBancoLocal.Open();

                // When both the file and the table already exist, CREATE TABLE fails and the
                // method returns null.
                if (CriaTabelaBancoLocal(conexaoBancoLocal))
                {
                    return conexaoBancoLocal;
                }
                else
                {
                    conexaoBancoLocal.Dispose();
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (conexaoBancoLocal.State == ConnectionState.Open)
                {
                    conexaoBancoLocal.Dispose();
                }

                Console.WriteLine(ex.Message);
                // Null tells AbreConexaoBancoLocal's caller that no local database is usable for
                // this call.
                return null;
            }
        }

        /// <summary>
        /// Creates the remote database file in a folder named by _token, then the table and its
        /// seed row, returning the open connection or null.
        /// </summary>
        private FbConnection CriaBancoNuvem()
        {
            FbConnection conexaoBancoNuvem = new FbConnection(
                string.Format(
                    DadosHelper.GetStringConexao("BancoEquipamentoNuvem"),
                    _token,
                    Alias
            ));

            try
            {
                FbConnectionStringBuilder strConn = new FbConnectionStringBuilder();

                strConn.DataSource = "db.nuvem.example";
                strConn.UserID = "USUARIO_NUVEM";
                strConn.Password = "SENHA_NUVEM";
                strConn.Database = "/etc/soltenor/" + _token + "/" + Alias + ".fdb";
                strConn.ServerType = FbServerType.Default;

                // Unlike the local version, there is no existence check before this call, and the
                // overwrite flag is off.
                FbConnection.CreateDatabase(strConn.ToString(), 4096, true, false);

                conexaoBancoNuvem.Open();

                if (CriaTabelaBancoNuvem(conexaoBancoNuvem))
                {
                    return conexaoBancoNuvem;
                }
                else
                {
                    conexaoBancoNuvem.Dispose();
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (conexaoBancoNuvem.State == ConnectionState.Open)
                {
                    conexaoBancoNuvem.Dispose();
                }

                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Creates the device table in its own transaction and reports success. If the table
        /// already exists, the DDL fails, is rolled back and reported as false.
        /// </summary>
        private bool CriaTabelaBancoLocal(FbConnection conexaoBancoLocal)
        {
            using (FbTransaction transaction = conexaoBancoLocal.BeginTransaction())
            {
                // Alias goes unquoted into the DDL, so it must be a valid unquoted Firebird
                // identifier, which the database stores upper-cased. Data is the primary key, so
                // no two rows share a stamp, and VARCHAR(25) holds the 17-digit stamps.
                using (FbCommand comando = new FbCommand($"CREATE TABLE {Alias}" +
                    $"(Data VARCHAR(25) NOT NULL PRIMARY KEY, " +
                    $"U1N FLOAT NOT NULL, " +
                    $"U2N FLOAT NOT NULL, " +
                    $"U3N FLOAT NOT NULL, " +
                    $"U12 FLOAT NOT NULL, " +
                    $"U23 FLOAT NOT NULL, " +
                    $"U31 FLOAT NOT NULL, " +
                    $"I1 FLOAT NOT NULL, " +
                    $"I2 FLOAT NOT NULL, " +
                    $"I3 FLOAT NOT NULL, " +
                    $"PotenciaAp FLOAT NOT NULL, " +
                    $"PotenciaAt FLOAT NOT NULL, " +
                    $"PotenciaR FLOAT NOT NULL, " +
                    $"FP FLOAT NOT NULL, " +
                    $"Frequencia FLOAT NOT NULL, " +
                    $"EnergiaAt DOUBLE PRECISION NOT NULL, " +
                    $"EnergiaR DOUBLE PRECISION NOT NULL, " +
                    $"EnergiaAp DOUBLE PRECISION NOT NULL)",
                    conexaoBancoLocal, transaction))
                {
                    try
                    {
                        comando.ExecuteNonQuery();
                        transaction.Commit();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        Console.WriteLine(ex.Message);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the remote table in one transaction and inserts the seed row in a second. The
        /// result reflects only the insert, so a table that already exists still counts as success
        /// as long as the seed row is new.
        /// </summary>
        private bool CriaTabelaBancoNuvem(FbConnection conexaoBancoNuvem)
        {
            using (FbTransaction transaction = conexaoBancoNuvem.BeginTransaction())
            {
                using (FbCommand comando = new FbCommand($"CREATE TABLE {Alias}" +
                    $"(Data VARCHAR(25) NOT NULL PRIMARY KEY, " +
                    $"U1N FLOAT NOT NULL, " +
                    $"U2N FLOAT NOT NULL, " +
                    $"U3N FLOAT NOT NULL, " +
                    $"U12 FLOAT NOT NULL, " +
                    $"U23 FLOAT NOT NULL, " +
                    $"U31 FLOAT NOT NULL, " +
                    $"I1 FLOAT NOT NULL, " +
                    $"I2 FLOAT NOT NULL, " +
                    $"I3 FLOAT NOT NULL, " +
                    $"PotenciaAp FLOAT NOT NULL, " +
                    $"PotenciaAt FLOAT NOT NULL, " +
                    $"PotenciaR FLOAT NOT NULL, " +
                    $"FP FLOAT NOT NULL, " +
                    $"Frequencia FLOAT NOT NULL, " +
                    $"EnergiaAt DOUBLE PRECISION NOT NULL, " +
                    $"EnergiaR DOUBLE PRECISION NOT NULL, " +
                    $"EnergiaAp DOUBLE PRECISION NOT NULL)",
                    conexaoBancoNuvem, transaction))
                {
                    // A failing CREATE TABLE is only printed, and the method goes on to the insert
                    // either way.
                    try
                    {
                        comando.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        Console.WriteLine(ex.Message);
                    }
                }
            }

            // The seed row gives the remote table at least one row, which UpaRegistros needs when
            // it reads the newest Data. Its yearly DELETE uses a strict greater-than against this
            // value, so the seed row is kept.
            using (FbTransaction transaction = conexaoBancoNuvem.BeginTransaction())
            {
                using (FbCommand comando = new FbCommand($"INSERT INTO {Alias}(Data, U1N, U2N, U3N, U12, U23, U31, I1, I2, I3, PotenciaAp, PotenciaAt, PotenciaR, FP, Frequencia, EnergiaAt, EnergiaR, EnergiaAp)" +
                    $"VALUES(@data, @u1N, @u2N, @u3N, @u12, @u23, @u31, @i1, @i2, @i3, @potenciaAp, @potenciaAt, @potenciaR, @fp, @frequencia, @energiaAt, @energiaR, @energiaAp)",
                    conexaoBancoNuvem, transaction))
                {
                    try
                    {
                        // The seed stamp sorts below stamps written from the current clock, so a
                        // remote table holding only the seed makes UpaRegistros start from the
                        // oldest local row.
                        comando.Parameters.AddWithValue("data", FbDbType.VarChar).Value = "19900101000000000";
                        comando.Parameters.AddWithValue("u1N", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("u2N", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("u3N", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("u12", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("u23", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("u31", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("i1", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("i2", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("i3", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("potenciaAp", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("potenciaAt", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("potenciaR", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("fp", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("frequencia", FbDbType.Float).Value = 0;
                        comando.Parameters.AddWithValue("energiaAt", FbDbType.Double).Value = 0;
                        comando.Parameters.AddWithValue("energiaR", FbDbType.Double).Value = 0;
                        comando.Parameters.AddWithValue("energiaAp", FbDbType.Double).Value = 0;

                        comando.ExecuteNonQuery();
                        transaction.Commit();
                        // A seed row that is already present violates the primary key, and the
                        // method returns false.
                        return true;
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        Console.WriteLine(ex.Message);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Reports the flag left by the last LeEquipamento call without contacting the device.
        /// </summary>
        public bool ChecaConexaoModbus()
        {
            return _conectadoModbus;
        }

        /// <summary>
        /// Sends the current Id to the TCP driver as its new address, so call it after changing Id
        /// in TCP mode. Without the TCP pair created in InicializaEquipamento it does nothing.
        /// </summary>
        public void AtualizaModbusTCP()
        {
            (_modbusTCP?[0] as Type)?.InvokeMember("MudaEnderecoIP", BindingFlags.InvokeMethod, null, _modbusTCP[1], new object[] { Id });
        }

        /// <summary>
        /// Reads the 30 addresses in a fixed order and stops at the first failed read, returning
        /// false. True means every address was read in this pass. Every failure takes the same
        /// steps: queue occurrence 10086 once, disconnect in TCP mode, clear the flag and refresh
        /// the panel.
        /// </summary>
        public bool LeEquipamento()
        {
            object[] modbus;

            // The pair is chosen by Modbus, and the same test is repeated for the arguments below
            // because the two driver calls take different argument lists.
            if (Modbus == "RTU")
            {
                modbus = _modbusRTU;
            }
            else
            {
                modbus = _modbusTCP;
            }

            // modbus_Type is null when the chosen pair is missing. The first read tests modbus
            // itself, so this null is not dereferenced on that path.
            Type modbus_Type = modbus?[0] as Type;
            object[] arguments;

            if (Modbus == "RTU")
            {
                // RTU reads pass the slave number, the register address and 0, while TCP reads
                // drop the slave number. An Id such as "300" makes Convert.ToByte throw, and that
                // exception leaves this method.
                arguments = new object[] { Convert.ToByte(Id), 1, 0 };
            }
            else
            {
                arguments = new object[] { 1, 0 };
            }

            // A failed read is recognised by float.MinValue, or double.MinValue for LeDouble. A
            // null from the cast does not equal that value and passes as a good read. Without the
            // driver (no Comunic.dll, or no TCP pair) the first read counts as failed.
            Endereco1 = modbus == null ? float.MinValue : modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            // Only the first read can meet a missing pair, which is why its failure branch uses
            // modbus_Type?. for the disconnect.
            if (Endereco1 == float.MinValue)
            {
                // The Contains check keeps one entry per code however many passes fail before
                // GravaOcorrencias drains the list.
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    // Only TCP is disconnected. The RTU instance is left as it is, and the next
                    // pass simply reads it again.
                    modbus_Type?.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                // The panel is refreshed on every exit path, failed or not, so its display follows
                // the latest pass.
                _painel.AtualizaDisplay(_conectadoModbus);

                // Properties not reached in this pass keep their previous values, and the one that
                // failed holds float.MinValue. GravaRegistro stores whatever these hold.
                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 3, 0 };
            }
            else
            {
                arguments = new object[] { 3, 0 };
            }

            // From here modbus and modbus_Type are non-null, because a missing pair has already
            // returned at the first read. Address 3 feeds the U2N column in GravaRegistro, as
            // address 1 feeds U1N.
            Endereco3 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            // A failure at any later address still fails the whole pass, although the addresses
            // before it have already been updated.
            if (Endereco3 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 5, 0 };
            }
            else
            {
                arguments = new object[] { 5, 0 };
            }

            // Address 5 feeds the U3N column.
            Endereco5 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco5 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 7, 0 };
            }
            else
            {
                arguments = new object[] { 7, 0 };
            }

            // Address 7 feeds U12; 9 and 11 below feed U23 and U31.
            Endereco7 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco7 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 9, 0 };
            }
            else
            {
                arguments = new object[] { 9, 0 };
            }

            Endereco9 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco9 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 11, 0 };
            }
            else
            {
                arguments = new object[] { 11, 0 };
            }

            Endereco11 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco11 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 13, 0 };
            }
            else
            {
                arguments = new object[] { 13, 0 };
            }

            // Address 13 feeds I1; 15 and 17 below feed I2 and I3.
            Endereco13 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco13 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 15, 0 };
            }
            else
            {
                arguments = new object[] { 15, 0 };
            }

            Endereco15 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco15 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 17, 0 };
            }
            else
            {
                arguments = new object[] { 17, 0 };
            }

            Endereco17 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco17 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 55, 0 };
            }
            else
            {
                arguments = new object[] { 55, 0 };
            }

            // Address 55 feeds the Frequencia column, even though it is read before the power
            // addresses.
            Endereco55 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco55 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 63, 0 };
            }
            else
            {
                arguments = new object[] { 63, 0 };
            }

            // Address 63 feeds PotenciaAp; 65 and 67 below feed PotenciaAt and PotenciaR.
            Endereco63 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco63 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 65, 0 };
            }
            else
            {
                arguments = new object[] { 65, 0 };
            }

            Endereco65 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco65 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 67, 0 };
            }
            else
            {
                arguments = new object[] { 67, 0 };
            }

            Endereco67 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco67 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 69, 0 };
            }
            else
            {
                arguments = new object[] { 69, 0 };
            }

            // Address 69 feeds the FP column.
            Endereco69 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco69 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 129, 0 };
            }
            else
            {
                arguments = new object[] { 129, 0 };
            }

            // Addresses 129 to 143 and 187 to 201 are read and checked like the others but are not
            // among the columns GravaRegistro writes. A failure here still fails the pass.
            Endereco129 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco129 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 137, 0 };
            }
            else
            {
                arguments = new object[] { 137, 0 };
            }

            Endereco137 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco137 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 139, 0 };
            }
            else
            {
                arguments = new object[] { 139, 0 };
            }

            Endereco139 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco139 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 141, 0 };
            }
            else
            {
                arguments = new object[] { 141, 0 };
            }

            Endereco141 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco141 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 143, 0 };
            }
            else
            {
                arguments = new object[] { 143, 0 };
            }

            Endereco143 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco143 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 187, 0 };
            }
            else
            {
                arguments = new object[] { 187, 0 };
            }

            Endereco187 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco187 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 195, 0 };
            }
            else
            {
                arguments = new object[] { 195, 0 };
            }

            Endereco195 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco195 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 197, 0 };
            }
            else
            {
                arguments = new object[] { 197, 0 };
            }

            Endereco197 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco197 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 199, 0 };
            }
            else
            {
                arguments = new object[] { 199, 0 };
            }

            Endereco199 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco199 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 201, 0 };
            }
            else
            {
                arguments = new object[] { 201, 0 };
            }

            Endereco201 = modbus_Type.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, modbus[1], arguments) as float?;

            if (Endereco201 == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 801, 0 };
            }
            else
            {
                arguments = new object[] { 801, 0 };
            }

            // LeDouble results are compared with double.MinValue, and the cast to double? gives
            // null for any other return type. Address 801 feeds EnergiaAt.
            Endereco801 = modbus_Type.InvokeMember("LeDouble", BindingFlags.InvokeMethod, null, modbus[1], arguments) as double?;

            if (Endereco801 == double.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 805, 0 };
            }
            else
            {
                arguments = new object[] { 805, 0 };
            }

            Endereco805 = modbus_Type.InvokeMember("LeDouble", BindingFlags.InvokeMethod, null, modbus[1], arguments) as double?;

            if (Endereco805 == double.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 809, 0 };
            }
            else
            {
                arguments = new object[] { 809, 0 };
            }

            Endereco809 = modbus_Type.InvokeMember("LeDouble", BindingFlags.InvokeMethod, null, modbus[1], arguments) as double?;

            if (Endereco809 == double.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 813, 0 };
            }
            else
            {
                arguments = new object[] { 813, 0 };
            }

            Endereco813 = modbus_Type.InvokeMember("LeDouble", BindingFlags.InvokeMethod, null, modbus[1], arguments) as double?;

            if (Endereco813 == double.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 817, 0 };
            }
            else
            {
                arguments = new object[] { 817, 0 };
            }

            // Address 817 feeds EnergiaR.
            Endereco817 = modbus_Type.InvokeMember("LeDouble", BindingFlags.InvokeMethod, null, modbus[1], arguments) as double?;

            if (Endereco817 == double.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 821, 0 };
            }
            else
            {
                arguments = new object[] { 821, 0 };
            }

            Endereco821 = modbus_Type.InvokeMember("LeDouble", BindingFlags.InvokeMethod, null, modbus[1], arguments) as double?;

            if (Endereco821 == double.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 825, 0 };
            }
            else
            {
                arguments = new object[] { 825, 0 };
            }

            Endereco825 = modbus_Type.InvokeMember("LeDouble", BindingFlags.InvokeMethod, null, modbus[1], arguments) as double?;

            if (Endereco825 == double.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);

                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 829, 0 };
            }
            else
            {
                arguments = new object[] { 829, 0 };
            }

            Endereco829 = modbus_Type.InvokeMember("LeDouble", BindingFlags.InvokeMethod, null, modbus[1], arguments) as double?;

            if (Endereco829 == double.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);
                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 833, 0 };
            }
            else
            {
                arguments = new object[] { 833, 0 };
            }

            // Address 833 feeds EnergiaAp, and 837 below is the last address of the pass.
            Endereco833 = modbus_Type.InvokeMember("LeDouble", BindingFlags.InvokeMethod, null, modbus[1], arguments) as double?;

            if (Endereco833 == double.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);
                return false;
            }

            if (Modbus == "RTU")
            {
                arguments = new object[] { Convert.ToByte(Id), 837, 0 };
            }
            else
            {
                arguments = new object[] { 837, 0 };
            }

            Endereco837 = modbus_Type.InvokeMember("LeDouble", BindingFlags.InvokeMethod, null, modbus[1], arguments) as double?;

            if (Endereco837 == double.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                {
                    _listaOcorrencias.Add(10086);
                }

                if (Modbus == "TCP")
                {
                    modbus_Type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, modbus[1], new object[] { "TCP" });
                }

                _conectadoModbus = false;

                _painel.AtualizaDisplay(_conectadoModbus);
                return false;
            }

            // Reached only when all 30 reads succeed. Queued codes are not cleared here; that is
            // left to GravaOcorrencias.
            _conectadoModbus = true;

            _painel.AtualizaDisplay(_conectadoModbus);

            return true;
        }

        /// <summary>
        /// Writes one row to the local table from the current properties, keyed by the current
        /// time. It does not read the device, so it stores whatever LeEquipamento last left,
        /// including float.MinValue from a failed read.
        /// </summary>
        public void GravaRegistro()
        {
            // The stamp is 17 characters: a 4-digit year, 2 digits each for month, day, hour,
            // minute and second, then 3 for milliseconds.
            string data = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            // Copies the 17 stored readings into locals before the database is opened. The other
            // addresses are not written.
            float? endereco1 = Endereco1;
            float? endereco3 = Endereco3;
            float? endereco5 = Endereco5;
            float? endereco7 = Endereco7;
            float? endereco9 = Endereco9;
            float? endereco11 = Endereco11;
            float? endereco13 = Endereco13;
            float? endereco15 = Endereco15;
            float? endereco17 = Endereco17;
            float? endereco63 = Endereco63;
            float? endereco65 = Endereco65;
            float? endereco67 = Endereco67;
            float? endereco69 = Endereco69;
            float? endereco55 = Endereco55;
            double? endereco801 = Endereco801;
            double? endereco817 = Endereco817;
            double? endereco833 = Endereco833;

            // Null, when the database or table cannot be made ready, turns this call into a no-op.
            using (FbConnection conexaoBancoLocal = AbreConexaoBancoLocal())
            {
                if (conexaoBancoLocal != null)
                {
                    bool ehDataFutura = false;

                    // Fetches the newest key. Because every key has the same width, ORDER BY on
                    // the text gives time order.
                    using (FbCommand comando = new FbCommand($"SELECT FIRST 1 Data FROM {Alias} ORDER BY Data DESC", conexaoBancoLocal))
                    {
                        using (FbDataReader reader = comando.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                DateTime dataNova = DateTime.ParseExact(data, "yyyyMMddHHmmssfff", null);
                                DateTime dataAntiga = DateTime.ParseExact(reader["Data"].ToString(), "yyyyMMddHHmmssfff", null);

                                // A row is written only when its stamp is strictly later than the
                                // newest stored one. This keeps the primary key unique and the
                                // table in time order; a clock set back, or two calls in the same
                                // millisecond, skip the row.
                                if (dataNova > dataAntiga)
                                {
                                    ehDataFutura = true;
                                }
                                else
                                {
                                    ehDataFutura = false;
                                }
                            }
                            else
                            {
                                // An empty table accepts the first row.
                                ehDataFutura = true;
                            }
                        }
                    }

                    if (ehDataFutura)
                    {
                        using (FbTransaction transaction = conexaoBancoLocal.BeginTransaction())
                        {
                            using (FbCommand comando = new FbCommand($"INSERT INTO {Alias}(Data, U1N, U2N, U3N, U12, U23, U31, I1, I2, I3, PotenciaAp, PotenciaAt, PotenciaR, FP, Frequencia, EnergiaAt, EnergiaR, EnergiaAp)" +
                                $"VALUES(@data, @u1N, @u2N, @u3N, @u12, @u23, @u31, @i1, @i2, @i3, @potenciaAp, @potenciaAt, @potenciaR, @fp, @frequencia, @energiaAt, @energiaR, @energiaAp)",
                                conexaoBancoLocal, transaction))
                            {
                                try
                                {
                                    comando.Parameters.AddWithValue("data", FbDbType.VarChar).Value = data;
                                    comando.Parameters.AddWithValue("u1N", FbDbType.Float).Value = endereco1;
                                    comando.Parameters.AddWithValue("u2N", FbDbType.Float).Value = endereco3;
                                    comando.Parameters.AddWithValue("u3N", FbDbType.Float).Value = endereco5;
                                    comando.Parameters.AddWithValue("u12", FbDbType.Float).Value = endereco7;
                                    comando.Parameters.AddWithValue("u23", FbDbType.Float).Value = endereco9;
                                    comando.Parameters.AddWithValue("u31", FbDbType.Float).Value = endereco11;
                                    comando.Parameters.AddWithValue("i1", FbDbType.Float).Value = endereco13;
                                    comando.Parameters.AddWithValue("i2", FbDbType.Float).Value = endereco15;
                                    comando.Parameters.AddWithValue("i3", FbDbType.Float).Value = endereco17;
                                    comando.Parameters.AddWithValue("potenciaAp", FbDbType.Float).Value = endereco63;
                                    comando.Parameters.AddWithValue("potenciaAt", FbDbType.Float).Value = endereco65;
                                    comando.Parameters.AddWithValue("potenciaR", FbDbType.Float).Value = endereco67;
                                    comando.Parameters.AddWithValue("fp", FbDbType.Float).Value = endereco69;
                                    comando.Parameters.AddWithValue("frequencia", FbDbType.Float).Value = endereco55;
                                    comando.Parameters.AddWithValue("energiaAt", FbDbType.Double).Value = endereco801;
                                    comando.Parameters.AddWithValue("energiaR", FbDbType.Double).Value = endereco817;
                                    comando.Parameters.AddWithValue("energiaAp", FbDbType.Double).Value = endereco833;

                                    // A failure rolls back only this row. The exception is printed
                                    // and not passed to the caller.
                                    comando.ExecuteNonQuery();
                                    transaction.Commit();
                                }
                                catch (Exception ex)
                                {
                                    transaction.Rollback();
                                    Console.WriteLine(ex.Message);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes each pending failure code to the occurrences table, for at most 30 consecutive
        /// calls per code. It then forgets codes that are no longer pending and empties the pending
        /// list.
        /// </summary>
        public void GravaOcorrencias()
        {
            // This is the same list object as _listaOcorrencias, not a copy, so nothing may add to
            // or remove from it while the loop below runs.
            List<int> listaOcorrenciasPendentes = _listaOcorrencias;

            // Placeholder {0} takes LocalAppData. Unlike the device databases, this database and
            // its table are not created here.
            using (FbConnection conexaoBancoOcorrenciasLocal = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoOcorrenciasLocal"), Environment.GetEnvironmentVariable("LocalAppData"))))
            {
                // If Open throws, the exception leaves the method before Clear, so the pending
                // codes stay queued for the next call.
                conexaoBancoOcorrenciasLocal.Open();

                foreach (int codigoOcorrencia in listaOcorrenciasPendentes)
                {
                    bool nao_grava = false;

                    // Worked count: the first call that finds a code pending stores 1 and writes
                    // it, and calls 2 to 30 raise the count to 30 and write it. From call 31 the
                    // code is skipped while it stays pending, so a lasting fault is logged 30
                    // times.
                    if (_ocorrenciasRecorrentes.ContainsKey(codigoOcorrencia))
                    {
                        if (_ocorrenciasRecorrentes[codigoOcorrencia] >= 30)
                        {
                            nao_grava = true;
                        }
                        else
                        {
                            _ocorrenciasRecorrentes[codigoOcorrencia]++;
                        }
                    }
                    else
                    {
                        _ocorrenciasRecorrentes.Add(codigoOcorrencia, 1);
                    }

                    if (nao_grava == false)
                    {
                        // Each code gets a fresh stamp. If two codes fall in the same millisecond,
                        // the later one fails the later-than test and is not written, even though
                        // its counter was already raised.
                        string data = DateTime.Now.ToString("yyyyMMddHHmmssfff");

                        bool ehDataFutura = false;

                        using (FbCommand comando = new FbCommand($"SELECT FIRST 1 Data FROM Ocorrencias ORDER BY Data DESC", conexaoBancoOcorrenciasLocal))
                        {
                            using (FbDataReader reader = comando.ExecuteReader())
                            {
                                if (reader.Read())
                                {
                                    DateTime dataNova = DateTime.ParseExact(data, "yyyyMMddHHmmssfff", null);
                                    DateTime dataAntiga = DateTime.ParseExact(reader["Data"].ToString(), "yyyyMMddHHmmssfff", null);

                                    // Same strictly-later rule as in GravaRegistro, applied to the
                                    // occurrences table.
                                    if (dataNova > dataAntiga)
                                    {
                                        ehDataFutura = true;
                                    }
                                    else
                                    {
                                        ehDataFutura = false;
                                    }
                                }
                                else
                                {
                                    ehDataFutura = true;
                                }
                            }
                        }

                        if (ehDataFutura)
                        {
                            using (FbTransaction transaction = conexaoBancoOcorrenciasLocal.BeginTransaction())
                            {
                                using (FbCommand comando = new FbCommand("INSERT INTO Ocorrencias(Data, Id, Dispositivo, Ocorrencia)" +
                                    "VALUES(@data, @id, @dispositivo, @ocorrencia)",
                                    conexaoBancoOcorrenciasLocal, transaction))
                                {
                                    try
                                    {
                                        comando.Parameters.AddWithValue("data", FbDbType.VarChar).Value = data;
                                        // Stores the number after the last dot of Id: an Id ending
                                        // in ".15" gives 15. An RTU Id such as "7" has no dot, so
                                        // LastIndexOf gives -1 and the whole string is used. A
                                        // non-numeric result throws and the row is rolled back.
                                        comando.Parameters.AddWithValue("id", FbDbType.Integer).Value = Convert.ToInt32(Id.Substring(Id.LastIndexOf(".") + 1));
                                        comando.Parameters.AddWithValue("dispositivo", FbDbType.VarChar).Value = Alias;
                                        comando.Parameters.AddWithValue("ocorrencia", FbDbType.Integer).Value = codigoOcorrencia;

                                        comando.ExecuteNonQuery();
                                        transaction.Commit();
                                    }
                                    catch (Exception ex)
                                    {
                                        transaction.Rollback();
                                        Console.WriteLine(ex.Message);
                                    }
                                }
                            }
                        }
                    }
                }

                // The keys are copied first because removing entries from a dictionary while
                // enumerating its Keys throws.
                List<int> listaOcorrencias = new List<int>(_ocorrenciasRecorrentes.Keys);

                foreach (int codigoChave in listaOcorrencias)
                {
                    // A code missing from this call's pending list loses its count, so its next
                    // failure starts again at 1 and is written.
                    if (_listaOcorrencias.Contains(codigoChave) == false)
                    {
                        _ocorrenciasRecorrentes.Remove(codigoChave);
                    }
                }
            }

            // LeEquipamento must queue a code again before the next call for it to count as still
            // pending.
            _listaOcorrencias.Clear();
        }

        /// <summary>
        /// Returns true only for a non-empty string of letters, digits, underscores, dots and
        /// hyphens (\w also accepts Unicode letters). Spaces, quotes, ampersands, pipes and the
        /// other characters cmd.exe treats specially fail: "Medidor_01" passes, "a b" does not.
        /// </summary>
        private static bool EhSeguroParaComando(string valor)
        {
            return !string.IsNullOrEmpty(valor) && Regex.IsMatch(valor, @"^[\w.\-]+$");
        }

        /// <summary>
        /// Keeps the remote table to one year behind its newest row, then copies at most one day of
        /// local rows, starting at the first local row newer than that newest row. Repeated calls
        /// move the remote copy forward a day at a time.
        /// </summary>
        public void UpaRegistros()
        {
            // Stays 0 when there is no remote connection, which skips the copy stage below.
            long data = 0;
            DateTime dataUP1;
            long dataLimite;

            using (FbConnection conexaoBancoNuvem = AbreConexaoBancoNuvem())
            {
                if (conexaoBancoNuvem != null)
                {
                    using (FbCommand comando = new FbCommand($"SELECT FIRST 1 Data FROM {Alias} ORDER BY Data DESC", conexaoBancoNuvem))
                    {
                        using (FbDataReader reader = comando.ExecuteReader())
                        {
                            // The result of Read is not tested. The seed row from
                            // CriaTabelaBancoNuvem is what keeps the table non-empty; on an empty
                            // table, reading the column throws out of this method.
                            reader.Read();

                            // A 17-digit stamp fits in Int64, whose limit has 19 digits.
                            data = Convert.ToInt64(reader["Data"]);
                        }
                    }

                    // Worked value: a newest stamp at some instant of year Y gives a limit at the
                    // same instant of year Y-1. AddYears maps 29 February to 28 February.
                    dataUP1 = DateTime.ParseExact(data.ToString(), "yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
                    dataUP1 = dataUP1.AddYears(-1);

                    dataLimite = Convert.ToInt64(dataUP1.ToString("yyyyMMddHHmmssfff"));

                    using (FbTransaction transaction = conexaoBancoNuvem.BeginTransaction())
                    {
                        // Removes rows older than the limit, while the strict greater-than keeps
                        // the seed row in place for the next call.
                        using (FbCommand comando = new FbCommand($"DELETE FROM {Alias} WHERE Data > '19900101000000000' AND Data < @dataLimite", conexaoBancoNuvem, transaction))
                        {
                            try
                            {
                                // The limit is passed as text, so it is compared as a string with
                                // the VARCHAR column, which matches time order for equal-width
                                // stamps.
                                comando.Parameters.AddWithValue("dataLimite", dataLimite.ToString());

                                comando.ExecuteNonQuery();
                                transaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                transaction.Rollback();
                                Console.WriteLine(ex.Message);
                            }
                        }
                    }
                }
            }

            // Without a remote starting point, nothing is copied.
            if (data != 0)
            {
                using (FbConnection conexaoBancoLocal = AbreConexaoBancoLocal())
                {
                    if (conexaoBancoLocal != null)
                    {
                        // The first local row newer than the remote's newest marks where the
                        // upload resumes. When the remote holds only the seed, that is the oldest
                        // local row.
                        using (FbCommand comando = new FbCommand($"SELECT FIRST 1 Data FROM {Alias} WHERE Data > @data ORDER BY Data", conexaoBancoLocal))
                        {
                            comando.Parameters.AddWithValue("data", data.ToString());

                            using (FbDataReader reader = comando.ExecuteReader())
                            {
                                // Alias and _token are placed unquoted in the command line, so
                                // both must pass EhSeguroParaComando or no process is started.
                                if (reader.Read() && EhSeguroParaComando(Alias) && EhSeguroParaComando(_token))
                                {
                                    long data_inicio = Convert.ToInt64(reader["Data"]);
                                    dataUP1 = DateTime.ParseExact(reader["Data"].ToString(), "yyyyMMddHHmmssfff", null);
                                    // The window runs from data_inicio up to, but not including,
                                    // one day later, so one call uploads at most one day. Rows
                                    // after a gap longer than a day are reached by later calls,
                                    // since each call restarts from the remote's newest row.
                                    dataUP1 = dataUP1.AddDays(1);

                                    long data_fim = Convert.ToInt64(dataUP1.ToString("yyyyMMddHHmmssfff"));
                                    string fbprg = Environment.GetEnvironmentVariable("LocalAppData") + @"\Landevo\res\fbexport";
                                    Process processo = new Process();

                                    processo.StartInfo.FileName = "cmd.exe";
                                    // The first fbexport writes the selected rows of the local
                                    // table to standard output, and the second reads them from
                                    // standard input into the remote file. cmd.exe /C supplies the
                                    // pipe between them. The quoted WHERE compares strings, which
                                    // order correctly only because every Data value has the same
                                    // width. The paths are quoted, as a profile folder may hold a
                                    // space; cmd drops the first and the last quote of its line,
                                    // so on Windows the whole line is quoted once more, which Mono
                                    // would split.
                                    var aspas = Type.GetType("Mono.Runtime") == null ? "\"" : "";
                                    // The local and remote sides both use Alias as the table name
                                    // and the file name. The window bounds go in as plain digit
                                    // strings, matching the text comparison in the WHERE clause.
                                    processo.StartInfo.Arguments = $"/C {aspas}\"{fbprg}\" -S -V {Alias} -D \"{Environment.GetEnvironmentVariable("LocalAppData")}\\Landevo\\db\\{Alias}.fdb\" -H localhost -U SYSDBA -P masterkey -Q \"WHERE Data >= '{data_inicio}' AND Data < '{data_fim}'\" -F - | \"{fbprg}\" -I -V {Alias} -D /etc/soltenor/{_token}/{Alias}.fdb -H db.nuvem.example -U USUARIO_NUVEM -P SENHA_NUVEM -F - -R{aspas}";
                                    processo.StartInfo.CreateNoWindow = true;
                                    // CreateNoWindow only takes effect when UseShellExecute is
                                    // false.
                                    processo.StartInfo.UseShellExecute = false;
                                    processo.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                    processo.Start();
                                    // Blocks the caller until the whole pipeline ends. The exit
                                    // code is not read, and the next call resumes from whatever
                                    // the remote's newest row is by then.
                                    processo.WaitForExit();
                                    processo.Dispose();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
