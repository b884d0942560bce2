/*
 * Keeps an identified plant with its controller and equipment list, and sets up its local files
 * and serial communication. InicializaUsina creates folders plus any missing ini and database
 * files, then reads the baud rate and serial port from the ini file. If both are set, it loads a
 * communication driver DLL by reflection and connects over RTU. The driver's type and instance are
 * held together in _modbus, which AtualizaParametrosModbus reuses to reconnect. Each piece of
 * equipment is read through its own reflected driver, which follows the same type-and-instance
 * layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UsinaLibrary.Excecoes;

namespace UsinaLibrary
{
    public class Usina
    {
        public string Token { get; }
        public string Nome { get; }
        public Controlador Controlador { get; set; }
        public List<Equipamento> Equipamentos { get; } = new List<Equipamento>();

        /// <summary>
        /// Index 0 holds the driver Type and index 1 its instance; both stay null until
        /// InicializaComunicacaoRTU finds the DLL, and AtualizaParametrosModbus checks index 0 to
        /// choose between reconnecting and first-time setup.
        /// </summary>
        private object[] _modbus = new object[2];

        public Usina(string token, string nome)
        {
            Token = token;
            Nome = nome;
        }

        /// <summary>
        /// Files that already exist are not recreated, so only missing ones are set up.
        /// </summary>
        public void InicializaUsina(Controlador controlador)
        {
            Controlador = controlador;
            LocalHelper.CriaDiretorios();
            if (!File.Exists(Environment.GetEnvironmentVariable("LocalAppData") + "\\Landevo\\cfg\\DbWatcher\\Parametros.ini"))
            {
                LocalHelper.CriaArquivoIni();
            }
            if (!File.Exists(Environment.GetEnvironmentVariable("LocalAppData") + "\\Landevo\\db\\Geral.fdb"))
            {
                LocalHelper.CriaBanco("Geral", new string[] { "Acesso" },
                    "Access_Token Varchar(50) not null primary key");
            }
            if (!File.Exists(Environment.GetEnvironmentVariable("LocalAppData") + "\\Landevo\\db\\Ocorrencias.fdb"))
            {
                LocalHelper.CriaBanco("Ocorrencias", new string[] { "Ocorrencias" }, "Data varchar(25) not null primary key, Id int, Dispositivo varchar(25) not null, Ocorrencia int not null");
            }
            string baudrate = ArquivoIniHelper.LeValor("Geral", "Baudrate", "");
            string portaSerial = ArquivoIniHelper.LeValor("Geral", "PortaSerial", "");
            // Both values must be non-empty; a non-numeric baud rate such as "9600a" makes
            // Convert.ToInt32 throw FormatException.
            if (!string.IsNullOrEmpty(baudrate) && !string.IsNullOrEmpty(portaSerial))
            {
                int baudRate = Convert.ToInt32(baudrate);
                InicializaComunicacaoRTU(baudRate, portaSerial);
            }
        }

        public void InicializaNuvem()
        {
            try
            {             
                NuvemHelper.CriaBancosControlador(this);
                NuvemHelper.AtualizaBancoIdiomas();
            }
            catch (Exception exception)
            {
                // Every failure is rethrown as one exception type carrying only the original
                // message, not the inner exception.
                throw new ErroInicializacaoNuvemException(exception.Message);
            }
        }

        public void InicializaComunicacaoRTU(int baudrate, string portaSerial)
        {
            string dll = Environment.GetEnvironmentVariable("LocalAppData") + "\\Landevo\\drv\\Comunic.dll";
            // When the DLL is absent nothing happens: no error is raised and _modbus stays empty.
            if (File.Exists(dll))
            {
                Assembly assembly = Assembly.LoadFrom(dll);
                AppDomain.CurrentDomain.Load(assembly.GetName());
                Type type = assembly.GetType("Comunic.Modbus");
                object modbus = Activator.CreateInstance(type, new object[] { portaSerial });
                // The pair is stored before ConectaRTU runs, so if connecting throws, a later
                // AtualizaParametrosModbus still takes the reconnect path.
                _modbus = new object[] { type, modbus };
                type.InvokeMember("ConectaRTU", BindingFlags.InvokeMethod, null, modbus, new object[] { baudrate });
            }
        }

        public Assembly CarregaDriverEquipamento(string dll)
        {
            Assembly assemb = null;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Matches on the manifest module's file name; if several assemblies match, the
                // last one wins, and the DLL is loaded from disk only when none match.
                if (a.ManifestModule.Name == dll) assemb = a;   
            }
            if (assemb == null) 
                assemb = Assembly.LoadFrom(dll);
            return assemb;
        }

        public void AtualizaParametrosModbus(int baudrate, string portaSerial)
        {
            if (_modbus[0] != null)
            {
                Type type = _modbus[0] as Type;
                type.InvokeMember("Desconecta", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { "RTU" });
                Thread.Sleep(5);
                type.InvokeMember("MudaPortaSerial", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { portaSerial });
                type.InvokeMember("ConectaRTU", BindingFlags.InvokeMethod, null, _modbus[1], new object[] { baudrate });
            }
            else
            {
                InicializaComunicacaoRTU(baudrate, portaSerial);
            }
        }

        public bool LeEquipamento(Equipamento equipamento)
        {
            bool retorno = false;
            if (Equipamentos.Contains(equipamento))
            {
                // The driver method's result counts only if it is a boxed bool equal to true; null
                // or any other type gives false.
                if (((equipamento.Driver[0] as Type).InvokeMember("LeEquipamento", BindingFlags.InvokeMethod, null,
                    equipamento.Driver[1], null) as bool?) == true)
                {
                    retorno = true;
                }
            }
            return retorno;
        }
    }
}
