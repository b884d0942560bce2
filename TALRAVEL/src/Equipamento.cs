/*
 * Polls one metering device through a driver assembly loaded by reflection, keeps the latest
 * values in the EnderecoN properties, and stores them in a Firebird table named after Alias, both
 * in a local database and in a remote one chosen by the token. A caller runs LeEquipamento first,
 * then GravaRegistro to persist those values, GravaOcorrencias to flush the failure codes that
 * FalhaLeitura queued, and UpaRegistros to copy local rows the remote side lacks. Connections are
 * opened per call, and the Abre helpers create the database file or table on demand. Every row key
 * is a 17-digit timestamp string, so text order matches time order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using FirebirdSql.Data.FirebirdClient;

namespace TALRAVEL
{
    /// <summary>
    /// Each instance is bound to one Alias, which names the database file, the table and the
    /// Dispositivo column of occurrence rows. The Id byte is the first argument of every driver
    /// call and the Id column of occurrence rows.
    /// </summary>
    public class Equipamento
    {
        /// <summary>
        /// Receives the connection state through AtualizaDisplay after a failed read and after a
        /// full successful pass.
        /// </summary>
        Painel _painel;
        /// <summary>
        /// Selects the remote database folder and fills the remote connection string; when it is
        /// null, AbreConexaoBancoNuvem returns null and UpaRegistros uploads nothing.
        /// </summary>
        private string _token;
        /// <summary>
        /// Holds the driver Type at index 0 and its instance at index 1, the pair that InvokeMember
        /// needs; it stays null when loading throws.
        /// </summary>
        private object[] _modbus;
        /// <summary>
        /// False until a LeEquipamento pass reads every address; any single failed read resets it.
        /// </summary>
        private bool _conectadoModbus;
        /// <summary>
        /// Codes raised since the last GravaOcorrencias call; FalhaLeitura adds each code at most
        /// once, and GravaOcorrencias empties the list.
        /// </summary>
        private List<int> _listaOcorrencias = new List<int>();
        /// <summary>
        /// Maps a code to the number of consecutive GravaOcorrencias calls that found it queued; a
        /// code missing from one call's queue is dropped, so its count starts over.
        /// </summary>
        private Dictionary<int, int> _ocorrenciasRecorrentes = new Dictionary<int, int>();

        /// <summary>
        /// Set only by the constructors and spliced into SQL text and file paths, so it must work
        /// both as an unquoted Firebird identifier and as a file name.
        /// </summary>
        public string Alias { get; }
        public string Nome { get; set; }
        public byte Id { get; set; }
        /// <summary>
        /// The number in each name is the driver address that LeEquipamento reads into it; a
        /// property keeps its previous value when a pass stops at an earlier address.
        /// </summary>
        public float? Endereco0 { get; set; }
        public float? Endereco2 { get; set; }
        public float? Endereco4 { get; set; }
        public float? Endereco6 { get; set; }
        public float? Endereco8 { get; set; }
        public float? Endereco10 { get; set; }
        public float? Endereco12 { get; set; }
        public float? Endereco14 { get; set; }
        public float? Endereco16 { get; set; }
        public float? Endereco18 { get; set; }
        public float? Endereco20 { get; set; }
        public float? Endereco22 { get; set; }
        public float? Endereco24 { get; set; }
        public float? Endereco26 { get; set; }
        public float? Endereco28 { get; set; }
        public float? Endereco30 { get; set; }
        public float? Endereco32 { get; set; }
        public float? Endereco34 { get; set; }
        public float? Endereco36 { get; set; }
        public float? Endereco38 { get; set; }
        public float? Endereco40 { get; set; }
        public float? Endereco42 { get; set; }
        public float? Endereco44 { get; set; }
        public float? Endereco46 { get; set; }
        public float? Endereco48 { get; set; }
        public float? Endereco50 { get; set; }
        public float? Endereco52 { get; set; }
        public float? Endereco54 { get; set; }
        public float? Endereco56 { get; set; }
        public float? Endereco58 { get; set; }
        public float? Endereco60 { get; set; }
        public float? Endereco62 { get; set; }
        public float? Endereco64 { get; set; }
        public float? Endereco66 { get; set; }
        public float? Endereco68 { get; set; }
        public float? Endereco70 { get; set; }
        public float? Endereco72 { get; set; }
        public float? Endereco74 { get; set; }
        public float? Endereco76 { get; set; }
        /// <summary>
        /// These two are read with LeInt32 rather than LeFloat; GravaRegistro stores them as the
        /// EnergiaAt and EnergiaR columns.
        /// </summary>
        public int? Endereco470 { get; set; }
        public int? Endereco474 { get; set; }

        /// <summary>
        /// Leaves Nome and Id unset, so Id is 0 in every driver call and occurrence row unless it
        /// is assigned later.
        /// </summary>
        public Equipamento(Painel painel, string token, string alias)
        {
            _painel = painel;
            _token = token;
            Alias = alias;
            InicializaEquipamento();
        }

        /// <summary>
        /// The id string must parse as a number from 0 to 255, or Convert.ToByte throws before the
        /// driver is loaded.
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
        /// instance of its Modbus class.
        /// </summary>
        private void InicializaEquipamento()
        {
            try
            {
                string caminhoDriver = Environment.GetEnvironmentVariable("LocalAppData") + @"\Landevo\drv\Comunic.dll";
                // With no driver file, _modbus stays null and every read fails (see LeFloat).
                if (File.Exists(caminhoDriver))
                {
                    // GetType returns null when the assembly lacks that class; CreateInstance then
                    // throws, and the catch below absorbs it.
                    Type tipoModbus = Assembly.LoadFrom(caminhoDriver).GetType("Comunic.Modbus");
                    object instanciaModbus = Activator.CreateInstance(tipoModbus);
                    _modbus = new object[] { tipoModbus, instanciaModbus };
                }
            }
            catch (Exception err)
            {
                // The message goes to the console only, and construction still completes.
                Console.WriteLine(err.Message);
            }
        }

        /// <summary>
        /// Returns an open connection to the local database whose table for Alias exists, or null
        /// when that table cannot be created; the caller owns and disposes the result. The
        /// configured connection string is formatted with the local application data folder and
        /// Alias.
        /// </summary>
        private FbConnection AbreConexaoBancoLocal()
        {
            FbConnection conexaoBancoLocal = new FbConnection(String.Format(DadosHelper.GetStringConexao("BancoEquipamentoLocal"), Environment.GetEnvironmentVariable("LocalAppData"), Alias));
            try
            {
                conexaoBancoLocal.Open();
                // Firebird stores unquoted identifiers in upper case in RDB$RELATIONS, hence the
                // ToUpper on the looked-up name; a returned row means the table exists.
                using (FbCommand command = new FbCommand("SELECT 1 FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = @nomeTabela", conexaoBancoLocal))
                {
                    command.Parameters.AddWithValue("nomeTabela", Alias.ToUpper());
                    using (FbDataReader dataReader = command.ExecuteReader())
                    {
                        // The table is created only when the lookup finds no row; if creation
                        // fails, this connection is disposed and null is returned.
                        if (!dataReader.Read())
                            if (!CriaTabelaBancoLocal(conexaoBancoLocal))
                            {
                                conexaoBancoLocal.Dispose();
                                conexaoBancoLocal = null;
                            }
                    }
                }
            }
            catch (Exception err)
            {
                // Any exception here, such as the database file not existing yet, hands over to
                // CriaBancoLocal, which creates the file and table and returns its own connection
                // or null.
                conexaoBancoLocal.Dispose();
                conexaoBancoLocal = CriaBancoLocal();
                Console.WriteLine(err.Message);
            }
            return conexaoBancoLocal;
        }

        /// <summary>
        /// Same flow as AbreConexaoBancoLocal, against the remote database named by _token and
        /// Alias; a null token skips all work and yields null.
        /// </summary>
        private FbConnection AbreConexaoBancoNuvem()
        {
            FbConnection conexaoBancoNuvem = new FbConnection(String.Format(DadosHelper.GetStringConexao("BancoEquipamentoNuvem"), _token, Alias));
            if (_token != null)
            {
                try
                {
                    conexaoBancoNuvem.Open();
                    using (FbCommand command = new FbCommand("SELECT 1 FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = @nomeTabela", conexaoBancoNuvem))
                    {
                        command.Parameters.AddWithValue("nomeTabela", Alias.ToUpper());
                        using (FbDataReader dataReader = command.ExecuteReader())
                        {
                            if (!dataReader.Read())
                                if (!CriaTabelaBancoNuvem(conexaoBancoNuvem))
                                {
                                    conexaoBancoNuvem.Dispose();
                                    conexaoBancoNuvem = null;
                                }
                        }
                    }
                }
                catch (Exception err)
                {
                    // As on the local side, any failure to open or query falls back to creating
                    // the remote database and table.
                    conexaoBancoNuvem.Dispose();
                    conexaoBancoNuvem = CriaBancoNuvem();
                    Console.WriteLine(err.Message);
                }
            }
            else
                conexaoBancoNuvem = null;
            return conexaoBancoNuvem;
        }

        /// <summary>
        /// Creates the local database file when it is absent, then opens a connection built from
        /// the configured string and adds the table. The builder only drives CreateDatabase, with a
        /// page size of 4096 and forced writes on, so the builder path and the configured string
        /// must name the same file.
        /// </summary>
        private FbConnection CriaBancoLocal()
        {
            FbConnection conexaoBancoLocal = new FbConnection(String.Format(DadosHelper.GetStringConexao("BancoEquipamentoLocal"), Environment.GetEnvironmentVariable("LocalAppData"), Alias));
            try
            {
                FbConnectionStringBuilder conexaoBancoLocalStringBuilder = new FbConnectionStringBuilder();
                conexaoBancoLocalStringBuilder.DataSource = "localhost";
                conexaoBancoLocalStringBuilder.UserID = "SYSDBA";
                conexaoBancoLocalStringBuilder.Password = "masterkey";
                conexaoBancoLocalStringBuilder.Database = Environment.GetEnvironmentVariable("LocalAppData") + @"\Landevo\db\" + Alias + ".fdb";
                conexaoBancoLocalStringBuilder.ServerType = FbServerType.Default;
                // Skipping creation for an existing file means this path can also just add a
                // missing table to a file that is already there.
                if (!File.Exists(conexaoBancoLocalStringBuilder.Database))
                    FbConnection.CreateDatabase(conexaoBancoLocalStringBuilder.ToString(), 4096, true, false);
                // The connection is opened after creation so that CriaTabelaBancoLocal can start
                // its transaction on it.
                conexaoBancoLocal.Open();
                if (CriaTabelaBancoLocal(conexaoBancoLocal))
                    return conexaoBancoLocal;
                conexaoBancoLocal.Dispose();
                return null;
            }
            catch (Exception err)
            {
                // Only an opened connection is disposed here; the error is logged and null is
                // returned either way.
                if (conexaoBancoLocal.State == System.Data.ConnectionState.Open)
                    conexaoBancoLocal.Dispose();
                Console.WriteLine(err.Message);
                return null;
            }
        }

        /// <summary>
        /// Remote counterpart of CriaBancoLocal; there is no file check, because the database path
        /// lives on the server, so CreateDatabase is always attempted and any exception ends in
        /// null.
        /// </summary>
        private FbConnection CriaBancoNuvem()
        {
            FbConnection conexaoBancoNuvem = new FbConnection(String.Format(DadosHelper.GetStringConexao("BancoEquipamentoNuvem"), _token, Alias));
            try
            {
                FbConnectionStringBuilder conexaoBancoNuvemStringBuilder = new FbConnectionStringBuilder();
                conexaoBancoNuvemStringBuilder.DataSource = "db.nuvem.example";
                conexaoBancoNuvemStringBuilder.UserID = "USUARIO_NUVEM";
                conexaoBancoNuvemStringBuilder.Password = "SENHA_NUVEM";
                // The remote path holds one folder per token, with one database per Alias inside
                // it.
                conexaoBancoNuvemStringBuilder.Database = "/etc/soltenor/" + _token + "/" + Alias + ".fdb";
                conexaoBancoNuvemStringBuilder.ServerType = FbServerType.Default;
                FbConnection.CreateDatabase(conexaoBancoNuvemStringBuilder.ToString(), 4096, true, false);
                conexaoBancoNuvem.Open();
                if (CriaTabelaBancoNuvem(conexaoBancoNuvem))
                    return conexaoBancoNuvem;
                conexaoBancoNuvem.Dispose();
                return null;
            }
            catch (Exception err)
            {
                if (conexaoBancoNuvem.State == System.Data.ConnectionState.Open)
                    conexaoBancoNuvem.Dispose();
                Console.WriteLine(err.Message);
                return null;
            }
        }

        private bool CriaTabelaBancoLocal(FbConnection conexaoBancoLocal)
        {
            // Data is the primary key and holds the 17-character timestamp within its 25-character
            // limit, so two rows cannot share a millisecond; the electrical values are single
            // precision and the three energy totals are double precision.
            using (FbTransaction transaction = conexaoBancoLocal.BeginTransaction())
            using (FbCommand command = new FbCommand("CREATE TABLE " + Alias + "(Data varchar(25) not null primary key, " +
                                                                                      "U1N float not null, " +
                                                                                      "U2N float not null, " +
                                                                                      "U3N float not null, " +
                                                                                      "U12 float not null, " +
                                                                                      "U23 float not null, " +
                                                                                      "U31 float not null, " +
                                                                                      "I1 float not null, " +
                                                                                      "I2 float not null, " +
                                                                                      "I3 float not null, " +
                                                                                      "PotenciaAp float not null, " +
                                                                                      "PotenciaAt float not null, " +
                                                                                      "PotenciaR float not null, " +
                                                                                      "FP float not null, " +
                                                                                      "Frequencia float not null, " +
                                                                                      "EnergiaAt double precision not null, " +
                                                                                      "EnergiaR double precision not null, " +
                                                                                      "EnergiaAp double precision not null)", conexaoBancoLocal, transaction))
            {
                try
                {
                    command.ExecuteNonQuery();
                    // A true result lets AbreConexaoBancoLocal and CriaBancoLocal keep the
                    // connection; false makes them dispose it and return null.
                    transaction.Commit();
                    return true;
                }
                catch (Exception err)
                {
                    transaction.Rollback();
                    Console.WriteLine(err.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Builds the same schema remotely, then inserts one all-zero row under a fixed Data key.
        /// The result reflects only that insert: a failed CREATE is logged and the method goes on.
        /// </summary>
        private bool CriaTabelaBancoNuvem(FbConnection conexaoBancoNuvem)
        {
            using (FbTransaction transaction = conexaoBancoNuvem.BeginTransaction())
            using (FbCommand command = new FbCommand("CREATE TABLE " + Alias + "(Data varchar(25) not null primary key, " +
                                                                                      "U1N float not null, " +
                                                                                      "U2N float not null, " +
                                                                                      "U3N float not null, " +
                                                                                      "U12 float not null, " +
                                                                                      "U23 float not null, " +
                                                                                      "U31 float not null, " +
                                                                                      "I1 float not null, " +
                                                                                      "I2 float not null, " +
                                                                                      "I3 float not null, " +
                                                                                      "PotenciaAp float not null, " +
                                                                                      "PotenciaAt float not null, " +
                                                                                      "PotenciaR float not null, " +
                                                                                      "FP float not null, " +
                                                                                      "Frequencia float not null, " +
                                                                                      "EnergiaAt double precision not null, " +
                                                                                      "EnergiaR double precision not null, " +
                                                                                      "EnergiaAp double precision not null)", conexaoBancoNuvem, transaction))
            {
                try
                {
                    command.ExecuteNonQuery();
                    transaction.Commit();
                }
                catch (Exception err)
                {
                    // Rolling back the failed CREATE leaves the connection free to start the seed
                    // insert's transaction.
                    transaction.Rollback();
                    Console.WriteLine(err.Message);
                }
            }

            // The seed row gives the remote table a newest Data from its creation on, which
            // UpaRegistros reads before any upload. Its key is the lower bound that the cleanup
            // DELETE there excludes, so the row survives trimming.
            using (FbTransaction transaction = conexaoBancoNuvem.BeginTransaction())
            using (FbCommand command = new FbCommand("INSERT INTO " + Alias + "(Data, " +
                                                                                "U1N, " +
                                                                                "U2N, " +
                                                                                "U3N, " +
                                                                                "U12, " +
                                                                                "U23, " +
                                                                                "U31, " +
                                                                                "I1, " +
                                                                                "I2, " +
                                                                                "I3, " +
                                                                                "PotenciaAp, " +
                                                                                "PotenciaAt, " +
                                                                                "PotenciaR, " +
                                                                                "FP, " +
                                                                                "Frequencia, " +
                                                                                "EnergiaAt, " +
                                                                                "EnergiaR, " +
                                                                                "EnergiaAp) VALUES(@data, " +
                                                                                                  "@u1N, " +
                                                                                                  "@u2N, " +
                                                                                                  "@u3N, " +
                                                                                                  "@u12, " +
                                                                                                  "@u23, " +
                                                                                                  "@u31, " +
                                                                                                  "@i1, " +
                                                                                                  "@i2, " +
                                                                                                  "@i3, " +
                                                                                                  "@potenciaAp, " +
                                                                                                  "@potenciaAt, " +
                                                                                                  "@potenciaR, " +
                                                                                                  "@fp, " +
                                                                                                  "@frequencia, " +
                                                                                                  "@energiaAt, " +
                                                                                                  "@energiaR, " +
                                                                                                  "@energiaAp)", conexaoBancoNuvem, transaction))
            {
                try
                {
                    // The enum passed to AddWithValue is replaced at once by the assignment to
                    // Value, so it does not remain as the parameter's value.
                    command.Parameters.AddWithValue("data", FbDbType.VarChar).Value = "19900101000000000";
                    command.Parameters.AddWithValue("u1N", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("u2N", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("u3N", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("u12", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("u23", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("u31", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("i1", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("i2", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("i3", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("potenciaAp", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("potenciaAt", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("potenciaR", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("fp", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("frequencia", FbDbType.Float).Value = 0;
                    command.Parameters.AddWithValue("energiaAt", FbDbType.Double).Value = 0;
                    command.Parameters.AddWithValue("energiaR", FbDbType.Double).Value = 0;
                    command.Parameters.AddWithValue("energiaAp", FbDbType.Double).Value = 0;
                    command.ExecuteNonQuery();
                    transaction.Commit();
                    return true;
                }
                catch (Exception err)
                {
                    transaction.Rollback();
                    Console.WriteLine(err.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Reports the state left by the last read attempt: true only after a LeEquipamento pass
        /// covered every address, and false after any failed read or before the first pass.
        /// </summary>
        public bool ChecaConexaoModbus()
        {
            return _conectadoModbus;
        }

        /// <summary>
        /// Calls the driver's LeFloat with the device Id, the address and a fixed 0 as the third
        /// argument.
        /// </summary>
        private float? LeFloat(int endereco)
        {
            Type tipoModbus = _modbus?[0] as Type;
            // The "as" cast yields null when the driver returns anything other than a float.
            // Without the driver (_modbus null) the read counts as a failed one.
            return _modbus == null ? float.MinValue : tipoModbus.InvokeMember("LeFloat", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, endereco, 0 }) as float?;
        }

        /// <summary>
        /// Calls the driver's LeInt32 with the device Id and the address; the boxed result turns
        /// into null through the as cast when it is not an int.
        /// </summary>
        private int? LeInt32(int endereco)
        {
            Type tipoModbus = _modbus[0] as Type;
            return tipoModbus.InvokeMember("LeInt32", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { Id, endereco }) as int?;
        }

        /// <summary>
        /// A read counts as failed only when it equals float.MinValue, so a null from a type
        /// mismatch passes as a success. On failure the method queues code 10086 once, marks the
        /// link down and pushes that state to the panel before returning true.
        /// </summary>
        private bool FalhaLeitura(float? valor)
        {
            if (valor == float.MinValue)
            {
                if (!_listaOcorrencias.Contains(10086))
                    _listaOcorrencias.Add(10086);
                _conectadoModbus = false;
                _painel.AtualizaDisplay(_conectadoModbus);
                return true;
            }
            return false;
        }

        private bool FalhaLeitura(int? valor)
        {
            // LeInt32 signals a failed read with int.MinValue, so that value is passed on as the
            // float sentinel.
            return FalhaLeitura(valor == int.MinValue ? float.MinValue : (float?)valor);
        }

        /// <summary>
        /// Reads every address in a fixed order and stops at the first failed read, returning
        /// false. Properties read before the failure hold new values, while later ones keep those
        /// of the previous pass, so values are only consistent after a true result. Only a complete
        /// pass marks the link up and refreshes the panel.
        /// </summary>
        public bool LeEquipamento()
        {
            Endereco0 = LeFloat(0);
            if (FalhaLeitura(Endereco0))
                return false;
            Endereco2 = LeFloat(2);
            if (FalhaLeitura(Endereco2))
                return false;
            Endereco4 = LeFloat(4);
            if (FalhaLeitura(Endereco4))
                return false;
            Endereco6 = LeFloat(6);
            if (FalhaLeitura(Endereco6))
                return false;
            Endereco8 = LeFloat(8);
            if (FalhaLeitura(Endereco8))
                return false;
            Endereco10 = LeFloat(10);
            if (FalhaLeitura(Endereco10))
                return false;
            Endereco12 = LeFloat(12);
            if (FalhaLeitura(Endereco12))
                return false;
            Endereco14 = LeFloat(14);
            if (FalhaLeitura(Endereco14))
                return false;
            Endereco16 = LeFloat(16);
            if (FalhaLeitura(Endereco16))
                return false;
            Endereco18 = LeFloat(18);
            if (FalhaLeitura(Endereco18))
                return false;
            Endereco20 = LeFloat(20);
            if (FalhaLeitura(Endereco20))
                return false;
            Endereco22 = LeFloat(22);
            if (FalhaLeitura(Endereco22))
                return false;
            Endereco24 = LeFloat(24);
            if (FalhaLeitura(Endereco24))
                return false;
            Endereco26 = LeFloat(26);
            if (FalhaLeitura(Endereco26))
                return false;
            Endereco28 = LeFloat(28);
            if (FalhaLeitura(Endereco28))
                return false;
            Endereco30 = LeFloat(30);
            if (FalhaLeitura(Endereco30))
                return false;
            Endereco32 = LeFloat(32);
            if (FalhaLeitura(Endereco32))
                return false;
            Endereco34 = LeFloat(34);
            if (FalhaLeitura(Endereco34))
                return false;
            Endereco36 = LeFloat(36);
            if (FalhaLeitura(Endereco36))
                return false;
            Endereco38 = LeFloat(38);
            if (FalhaLeitura(Endereco38))
                return false;
            Endereco40 = LeFloat(40);
            if (FalhaLeitura(Endereco40))
                return false;
            Endereco42 = LeFloat(42);
            if (FalhaLeitura(Endereco42))
                return false;
            Endereco44 = LeFloat(44);
            if (FalhaLeitura(Endereco44))
                return false;
            Endereco46 = LeFloat(46);
            if (FalhaLeitura(Endereco46))
                return false;
            Endereco48 = LeFloat(48);
            if (FalhaLeitura(Endereco48))
                return false;
            Endereco50 = LeFloat(50);
            if (FalhaLeitura(Endereco50))
                return false;
            Endereco52 = LeFloat(52);
            if (FalhaLeitura(Endereco52))
                return false;
            Endereco54 = LeFloat(54);
            if (FalhaLeitura(Endereco54))
                return false;
            Endereco56 = LeFloat(56);
            if (FalhaLeitura(Endereco56))
                return false;
            Endereco58 = LeFloat(58);
            if (FalhaLeitura(Endereco58))
                return false;
            Endereco60 = LeFloat(60);
            if (FalhaLeitura(Endereco60))
                return false;
            Endereco62 = LeFloat(62);
            if (FalhaLeitura(Endereco62))
                return false;
            Endereco64 = LeFloat(64);
            if (FalhaLeitura(Endereco64))
                return false;
            Endereco66 = LeFloat(66);
            if (FalhaLeitura(Endereco66))
                return false;
            Endereco68 = LeFloat(68);
            if (FalhaLeitura(Endereco68))
                return false;
            Endereco70 = LeFloat(70);
            if (FalhaLeitura(Endereco70))
                return false;
            Endereco72 = LeFloat(72);
            if (FalhaLeitura(Endereco72))
                return false;
            Endereco74 = LeFloat(74);
            if (FalhaLeitura(Endereco74))
                return false;
            Endereco76 = LeFloat(76);
            if (FalhaLeitura(Endereco76))
                return false;
            // The last two reads are integers; their failure value, int.MinValue, is mapped by the
            // int overload of FalhaLeitura.
            Endereco470 = LeInt32(470);
            if (FalhaLeitura(Endereco470))
                return false;
            Endereco474 = LeInt32(474);
            if (FalhaLeitura(Endereco474))
                return false;

            _conectadoModbus = true;
            _painel.AtualizaDisplay(_conectadoModbus);
            return true;
        }

        /// <summary>
        /// Persists the current property values as one row keyed by the current time, mapping the
        /// scattered addresses onto named columns. It does not read the device, so LeEquipamento
        /// must run first.
        /// </summary>
        public void GravaRegistro()
        {
            // Seventeen digits running from the year down to milliseconds; the fixed width makes
            // string order equal time order, which the Data comparisons and ORDER BY rely on.
            string dataAtual = DateTime.Now.ToString("yyyyMMddHHmmssfff");

            float? u1N = Endereco0;
            float? u2N = Endereco20;
            float? u3N = Endereco40;
            float? u12 = Endereco2;
            float? u23 = Endereco22;
            float? u31 = Endereco42;
            float? i1 = Endereco4;
            float? i2 = Endereco24;
            float? i3 = Endereco44;
            float? potenciaap = Endereco72;
            float? potenciaat = Endereco68;
            float? potenciar = Endereco70;
            float? fp = Endereco66;
            float? frequencia = Endereco74;
            double? energiaat = Endereco470;
            double? energiar = Endereco474;
            // Computed as the hypotenuse of the two energy counters, where a null counter counts
            // as 0; for EnergiaAt 3 and EnergiaR 4 the result is sqrt(9 + 16) = 5.
            double? energiaap = Math.Sqrt(Math.Pow(Convert.ToDouble(energiaat), 2) + Math.Pow(Convert.ToDouble(energiar), 2));

            // A null connection means the database or table could not be prepared, and the record
            // is dropped without an error.
            using (FbConnection conexaoBancoLocal = AbreConexaoBancoLocal())
                if (conexaoBancoLocal != null)
                {
                    // A row is inserted only when the current time is later than the newest stored
                    // Data. This keeps two calls within one millisecond from clashing on the
                    // primary key, and it skips writes while the clock is behind the stored rows.
                    bool dataAtualMaior = false;
                    using (FbCommand commandUltimaData = new FbCommand("SELECT FIRST 1 Data FROM " + Alias + " ORDER BY Data DESC", conexaoBancoLocal))
                    using (FbDataReader reader = commandUltimaData.ExecuteReader())
                        if (reader.Read())
                        {
                            DateTime horaMedida = DateTime.ParseExact(dataAtual, "yyyyMMddHHmmssfff", null);
                            // Both keys are parsed so that real times are compared; a stored key
                            // outside the 17-digit format makes ParseExact throw out of this
                            // method.
                            DateTime ultimaHoraGravada = DateTime.ParseExact(reader["Data"].ToString(), "yyyyMMddHHmmssfff", null);
                            if (horaMedida > ultimaHoraGravada)
                                dataAtualMaior = true;
                        }
                        else
                            dataAtualMaior = true;
                    if (dataAtualMaior)
                    {
                        using (FbTransaction transaction = conexaoBancoLocal.BeginTransaction())
                        using (FbCommand command = new FbCommand("INSERT INTO " + Alias + "(Data, " +
                                                                                            "U1N, " +
                                                                                            "U2N, " +
                                                                                            "U3N, " +
                                                                                            "U12, " +
                                                                                            "U23, " +
                                                                                            "U31, " +
                                                                                            "I1, " +
                                                                                            "I2, " +
                                                                                            "I3, " +
                                                                                            "PotenciaAp, " +
                                                                                            "PotenciaAt, " +
                                                                                            "PotenciaR, " +
                                                                                            "FP, " +
                                                                                            "Frequencia, " +
                                                                                            "EnergiaAt, " +
                                                                                            "EnergiaR, " +
                                                                                            "EnergiaAp) VALUES(@data, " +
                                                                                                              "@u1N, " +
                                                                                                              "@u2N, " +
                                                                                                              "@u3N, " +
                                                                                                              "@u12, " +
                                                                                                              "@u23, " +
                                                                                                              "@u31, " +
                                                                                                              "@i1, " +
                                                                                                              "@i2, " +
                                                                                                              "@i3, " +
                                                                                                              "@potenciaAp, " +
                                                                                                              "@potenciaAt, " +
                                                                                                              "@potenciaR, " +
                                                                                                              "@fp, " +
                                                                                                              "@frequencia, " +
                                                                                                              "@energiaAt, " +
                                                                                                              "@energiaR, " +
                                                                                                              "@energiaAp)", conexaoBancoLocal, transaction))
                            try
                            {
                                command.Parameters.AddWithValue("data", FbDbType.VarChar).Value = dataAtual;
                                command.Parameters.AddWithValue("u1N", FbDbType.Float).Value = u1N;
                                command.Parameters.AddWithValue("u2N", FbDbType.Float).Value = u2N;
                                command.Parameters.AddWithValue("u3N", FbDbType.Float).Value = u3N;
                                command.Parameters.AddWithValue("u12", FbDbType.Float).Value = u12;
                                command.Parameters.AddWithValue("u23", FbDbType.Float).Value = u23;
                                command.Parameters.AddWithValue("u31", FbDbType.Float).Value = u31;
                                command.Parameters.AddWithValue("i1", FbDbType.Float).Value = i1;
                                command.Parameters.AddWithValue("i2", FbDbType.Float).Value = i2;
                                command.Parameters.AddWithValue("i3", FbDbType.Float).Value = i3;
                                command.Parameters.AddWithValue("potenciaAp", FbDbType.Float).Value = potenciaap;
                                command.Parameters.AddWithValue("potenciaAt", FbDbType.Float).Value = potenciaat;
                                command.Parameters.AddWithValue("potenciaR", FbDbType.Float).Value = potenciar;
                                command.Parameters.AddWithValue("fp", FbDbType.Float).Value = fp;
                                command.Parameters.AddWithValue("frequencia", FbDbType.Float).Value = frequencia;
                                command.Parameters.AddWithValue("energiaAt", FbDbType.Double).Value = energiaat;
                                command.Parameters.AddWithValue("energiaR", FbDbType.Double).Value = energiar;
                                command.Parameters.AddWithValue("energiaAp", FbDbType.Double).Value = energiaap;
                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                            catch (Exception err)
                            {
                                transaction.Rollback();
                                Console.WriteLine(err.Message);
                            }
                    }
                }
        }

        /// <summary>
        /// Writes each queued failure code as a row in the shared Ocorrencias table, tagged with Id
        /// and Alias, then clears the queue. A code found in consecutive calls gets a count of 1 on
        /// first sight, which is raised on each later call while it is below 30. It is therefore
        /// written in the first 30 of those calls and skipped from the 31st on.
        /// </summary>
        public void GravaOcorrencias()
        {
            // Uses a separate occurrences database under the local application data folder; Open
            // is outside any try, so an Open failure reaches the caller before the queue is
            // cleared.
            using (FbConnection conexaoBancoLocal = new FbConnection(String.Format(DadosHelper.GetStringConexao("BancoOcorrenciasLocal"), Environment.GetEnvironmentVariable("LocalAppData"))))
            {
                conexaoBancoLocal.Open();
                foreach (int codigoOcorrencia in _listaOcorrencias)
                {
                    bool ignoraRecorrente = false;
                    if (_ocorrenciasRecorrentes.ContainsKey(codigoOcorrencia))
                    {
                        // 30 is the cap on consecutive rounds in which one code is written.
                        if (_ocorrenciasRecorrentes[codigoOcorrencia] >= 30)
                            ignoraRecorrente = true;
                        else
                            ++_ocorrenciasRecorrentes[codigoOcorrencia];
                    }
                    else
                        _ocorrenciasRecorrentes.Add(codigoOcorrencia, 1);

                    if (!ignoraRecorrente)
                    {

                        // The time is taken per code; when two codes fall in the same millisecond,
                        // the newest-Data check below lets only the first through.
                        string dataAtual = DateTime.Now.ToString("yyyyMMddHHmmssfff");

                        bool dataAtualMaior = false;
                        using (FbCommand commandUltimaData = new FbCommand("SELECT FIRST 1 Data FROM Ocorrencias ORDER BY Data DESC", conexaoBancoLocal))
                        using (FbDataReader reader = commandUltimaData.ExecuteReader())
                            if (reader.Read())
                            {
                                DateTime horaMedida = DateTime.ParseExact(dataAtual, "yyyyMMddHHmmssfff", null);
                                DateTime ultimaHoraGravada = DateTime.ParseExact(reader["Data"].ToString(), "yyyyMMddHHmmssfff", null);
                                if (horaMedida > ultimaHoraGravada)
                                    dataAtualMaior = true;
                            }
                            else
                                dataAtualMaior = true;
                        if (dataAtualMaior)
                        {
                            using (FbTransaction transaction = conexaoBancoLocal.BeginTransaction())
                            using (FbCommand command = new FbCommand("INSERT INTO Ocorrencias(Data, Id, Dispositivo, Ocorrencia) VALUES(@data, @id, @dispositivo, @ocorrencia)", conexaoBancoLocal, transaction))
                                try
                                {
                                    command.Parameters.AddWithValue("data", FbDbType.VarChar).Value = dataAtual;
                                    command.Parameters.AddWithValue("id", FbDbType.Integer).Value = Id;
                                    command.Parameters.AddWithValue("dispositivo", FbDbType.VarChar).Value = Alias;
                                    command.Parameters.AddWithValue("ocorrencia", FbDbType.Integer).Value = codigoOcorrencia;
                                    command.ExecuteNonQuery();
                                    transaction.Commit();
                                }
                                catch (Exception err)
                                {
                                    transaction.Rollback();
                                    Console.WriteLine(err.Message);
                                }
                        }
                    }
                }
                // Iterates over a copy of the keys, since removing entries while enumerating the
                // dictionary itself would throw. A code not raised in this round loses its count,
                // so a later recurrence is counted again from 1.
                foreach (int codigoOcorrencia in new List<int>(_ocorrenciasRecorrentes.Keys))
                    if (!_listaOcorrencias.Contains(codigoOcorrencia))
                        _ocorrenciasRecorrentes.Remove(codigoOcorrencia);
            }
            // After this, codes raised by later reads begin a fresh round.
            _listaOcorrencias.Clear();
        }

        /// <summary>
        /// Trims the remote table, then copies local rows it lacks, at most one day's window per
        /// call. The newest remote Data sets both the cleanup bound and the upload start; when no
        /// remote connection is made it stays 0 and nothing is uploaded.
        /// </summary>
        public void UpaRegistros()
        {
            long ultimaDataNuvem = 0;
            DateTime dataTemp;
            using (FbConnection conexaoBancoNuvem = AbreConexaoBancoNuvem())
                if (conexaoBancoNuvem != null)
                {
                    using (FbCommand comandoNuvem = new FbCommand("SELECT FIRST 1 Data FROM " + Alias + " ORDER BY Data DESC", conexaoBancoNuvem))
                    using (FbDataReader leitorNuvem = comandoNuvem.ExecuteReader())
                    {
                        // The seed row from CriaTabelaBancoNuvem means a row is expected here; the
                        // 17-digit key fits in a long, whose maximum has 19 digits.
                        leitorNuvem.Read();
                        ultimaDataNuvem = Convert.ToInt64(leitorNuvem["Data"]);
                    }
                    // Parsing the key back into a DateTime lets AddYears handle month lengths and
                    // leap days before the key is rebuilt in the same 17-digit format.
                    dataTemp = DateTime.ParseExact(ultimaDataNuvem.ToString(), "yyyyMMddHHmmssfff", System.Globalization.CultureInfo.InvariantCulture);
                    DateTime dataAnterior = dataTemp.AddYears(-1);
                    long dataAnteriorInt = Convert.ToInt64(dataAnterior.ToString("yyyyMMddHHmmssfff"));
                    // Deletes rows older than one year before the newest remote row; the strict
                    // lower bound keeps the seed row.
                    using (FbTransaction transaction = conexaoBancoNuvem.BeginTransaction())
                    using (FbCommand command = new FbCommand(String.Format("DELETE FROM {0} WHERE Data > '19900101000000000' AND Data < '{1}'",
                        Alias,
                        dataAnteriorInt), conexaoBancoNuvem, transaction))
                        try
                        {
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                        catch (Exception err)
                        {
                            transaction.Rollback();
                            Console.WriteLine(err.Message);
                        }
                }

            // Zero here means no remote connection was made, so the local database is not touched.
            if (ultimaDataNuvem != 0)
            {
                using (FbConnection conexaoBancoLocal = AbreConexaoBancoLocal())
                    if (conexaoBancoLocal != null)
                    {
                        // Finds the earliest local row newer than the newest remote row. Its Data
                        // starts the window, and the same moment one day later ends it,
                        // exclusively, so each call moves at most one day of rows even when more
                        // are pending.
                        using (FbCommand comando = new FbCommand(String.Format("SELECT FIRST 1 Data FROM {0} WHERE Data > '{1}' ORDER BY Data", Alias, ultimaDataNuvem), conexaoBancoLocal))
                        using (FbDataReader leitor = comando.ExecuteReader())
                        {
                            if (leitor.Read())
                            {
                                long inicioPeriodo = Convert.ToInt64(leitor["Data"]);
                                dataTemp = DateTime.ParseExact(leitor["Data"].ToString(), "yyyyMMddHHmmssfff", null);
                                dataTemp = dataTemp.AddDays(1);
                                long finalPeriodo = Convert.ToInt64(dataTemp.ToString("yyyyMMddHHmmssfff"));
                                // The export tool sits in the res folder beside the local
                                // databases. It is run twice in one cmd line: the first run reads
                                // the local table for the window, and cmd pipes its output into
                                // the second run, which targets the same table in the remote
                                // database.
                                string fbexportLocal = Environment.GetEnvironmentVariable("LocalAppData") + @"\Landevo\res\fbexport";
                                Process processo = new Process();
                                processo.StartInfo.FileName = "cmd.exe";
                                // The paths are quoted, as a profile folder may hold a space; cmd
                                // drops the first and the last quote of its line, so on Windows the
                                // whole line is quoted once more, which Mono would split.
                                string aspas = Type.GetType("Mono.Runtime") == null ? "\"" : "";
                                processo.StartInfo.Arguments = String.Format(@"/C {10}""{0}"" -S -V {1} -D ""{2}\Landevo\db\{3}.fdb"" -H localhost -U SYSDBA -P masterkey -Q ""WHERE Data >= '{4}' AND Data < '{5}'"" -F - | ""{6}"" -I -V {7} -D /etc/soltenor/{8}/{9}.fdb -H db.nuvem.example -U USUARIO_NUVEM -P SENHA_NUVEM -F - -R{10}", fbexportLocal, Alias, Environment.GetEnvironmentVariable("LocalAppData"), Alias, inicioPeriodo, finalPeriodo, fbexportLocal, Alias, _token, Alias, aspas);
                                processo.StartInfo.CreateNoWindow = true;
                                processo.StartInfo.UseShellExecute = false;
                                processo.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                // WaitForExit makes the upload synchronous, so by the next call
                                // the newest remote Data already reflects this batch if the import
                                // took effect.
                                processo.Start();
                                processo.WaitForExit();
                                processo.Dispose();
                            }
                        }
                    }
            }
        }
    }
}
