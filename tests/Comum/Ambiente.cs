using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using ModbusDevice;
using UsinaLibrary;

namespace Testes
{
    /// <summary>
    /// One plant per test process, joined as DbWatcher joins it: a fresh LocalAppData with
    /// Comunic.dll, the drivers and fbexport in place, the device stand-in on a socat pty pair,
    /// the RTU link opened through Usina, and the real main window (never shown).
    /// </summary>
    public static class Ambiente
    {
        public static readonly string Token = "teste" + Process.GetCurrentProcess().Id;
        public static Usina Usina { get; private set; }
        public static Form Principal { get; private set; }
        public static string Pasta { get; private set; }
        public static string LocalAppData { get; private set; }
        public static string Porta { get; private set; }

        private static readonly TabelaRegistros _tabela = new TabelaRegistros();
        private static Dispositivo _dispositivo;
        private static bool _iniciado;
        private static readonly string _bin = Path.GetDirectoryName(typeof(Ambiente).Assembly.Location);
        private static readonly string _raiz = Path.GetFullPath(Path.Combine(_bin, "..", "..", "..", "..", ".."));

        public static void Prepara()
        {
            if (Usina != null)
                return;

            // The Firebird client's pool-cleanup timer is ended before any pool exists. Under Mono,
            // Timer.Dispose(WaitHandle) does not wait for a running callback, so a prune could meet
            // the pools the client disposes at the domain's unload; its ObjectDisposedException
            // reached xunit's Environment.Exit, and exit and unload then waited on each other.
            var gestor = typeof(FbConnection).Assembly.GetType("FirebirdSql.Data.FirebirdClient.FbConnectionPoolManager");
            var instancia = gestor.GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            ((System.Threading.Timer)Campo(instancia, "_cleanupTimer")).Dispose();

            // The folder that holds LocalAppData must be writable by the Firebird server, which
            // creates the databases under the same literal names.
            Pasta = "/tmp/dbwatcher-testes/" + Process.GetCurrentProcess().Id;
            Directory.CreateDirectory(Pasta);
            Roda("chmod", "777 /tmp/dbwatcher-testes " + Pasta);
            LocalAppData = Pasta + "/lad";
            Environment.SetEnvironmentVariable("LocalAppData", LocalAppData);

            Directory.CreateDirectory("/etc/soltenor/" + Token);
            Roda("chown", "firebird:firebird /etc/soltenor /etc/soltenor/" + Token);

            Usina = new Usina(Token, "Usina Teste");
            Usina.InicializaUsina(new Controlador("Controlador Teste"));

            var drv = LocalAppData + "\\Landevo\\drv\\";
            File.Copy(Path.Combine(_raiz, "Comunic", "bin", "Debug", "net48", "Comunic.dll"), drv + "Comunic.dll", true);
            foreach (var dll in Directory.GetFiles(_bin, "*.dll"))
            {
                var nome = Path.GetFileName(dll);
                if (Array.IndexOf(new[] { "KM3P.dll", "MD02.dll", "MIC90.dll", "MIC92.dll", "TALRAVEL.dll", "Sentron.dll", "TAC90.dll", "TFC.dll" }, nome) >= 0)
                    File.Copy(dll, drv + nome, true);
            }
            var fbexport = LocalAppData + "\\Landevo\\res\\fbexport";
            File.WriteAllText(fbexport, "#!/bin/sh\nexec mono " + Path.Combine(_raiz, "stubs", "FbExport", "bin", "Debug", "net48", "FbExport.exe") + " \"$@\"\n");
            Roda("chmod", "+x '" + fbexport + "'");
            var caminho = Environment.GetEnvironmentVariable("PATH");
            if (!caminho.Contains("stubs/bin"))
                Environment.SetEnvironmentVariable("PATH", Path.Combine(_raiz, "stubs", "bin") + ":" + caminho);

            Porta = Pasta + "/COM1";
            IniciaDispositivo();
            AppDomain.CurrentDomain.DomainUnload += delegate { ParaDispositivo(); };
            AppDomain.CurrentDomain.ProcessExit += delegate { ParaDispositivo(); };
            ArquivoIniHelper.EscreveValor("Geral", "Baudrate", "9600");
            ArquivoIniHelper.EscreveValor("Geral", "PortaSerial", Porta);
            Usina.AtualizaParametrosModbus(9600, Porta);

            Principal = new DbWatcher.Principal(Usina);
        }

        public static void Registros(params string[] valores)
        {
            lock (_tabela)
            {
                _tabela.Limpa();
                foreach (var valor in valores)
                    _tabela.Define(valor);
            }
        }

        public static void ParaDispositivo()
        {
            _dispositivo?.Para();
            _dispositivo = null;
        }

        /// <summary>
        /// Starts the stand-in. After a stop, waits (up to 20 s) until Comunic's 5 s timer has
        /// reopened the RTU link and a read answers again; the first start, inside Prepara, comes
        /// before the link is opened.
        /// </summary>
        public static void IniciaDispositivo()
        {
            if (_dispositivo != null)
                return;
            _dispositivo = new Dispositivo(_tabela);
            _dispositivo.ServeRtu(Porta);
            if (!_iniciado)
            {
                _iniciado = true;
                return;
            }
            for (var relogio = Stopwatch.StartNew(); relogio.Elapsed.TotalSeconds < 20; Thread.Sleep(200))
            {
                if (LeInt(1, 0) != int.MinValue)
                    return;
            }
        }

        /// <summary>
        /// Reads one register through Comunic.dll from the drv folder; its RTU client is static,
        /// so a bare instance reads through the link the plant opened.
        /// </summary>
        public static int LeInt(byte id, int registro)
        {
            var comunic = Assembly.LoadFrom(LocalAppData + "\\Landevo\\drv\\Comunic.dll").GetType("Comunic.Modbus");
            return (int)Chama(Activator.CreateInstance(comunic), "LeInt", id, registro);
        }

        /// <summary>Reads until the device answers (up to 15 s), as the program's offline retry does.</summary>
        public static bool Le(Form painel)
        {
            for (var relogio = Stopwatch.StartNew(); relogio.Elapsed.TotalSeconds < 15; Thread.Sleep(200))
            {
                if ((bool)Chama(painel, "LeEquipamento"))
                    return true;
            }
            return false;
        }

        public static Form CriaPainel(string modelo, string alias, string nome, string id, string modbus = "RTU", string minimo = "", string maximo = "")
        {
            return CriaPainel(modelo, new object[] { Principal, Token, alias, modbus, nome, id, minimo, maximo });
        }

        public static Form CriaPainelNovo(string modelo, string alias)
        {
            return CriaPainel(modelo, new object[] { Principal, Token, alias });
        }

        public static Form CriaPainel(string modelo, object[] argumentos)
        {
            Prepara();
            var driver = Usina.CarregaDriverEquipamento(LocalAppData + "\\Landevo\\drv\\" + modelo + ".dll");
            var painel = (Form)Activator.CreateInstance(driver.GetType(modelo + ".Painel"), argumentos);
            painel.TopLevel = false;
            return painel;
        }

        /// <summary>Runs cria while the drv folder holds no Comunic.dll, as when the file is missing.</summary>
        public static Form SemComunic(Func<Form> cria)
        {
            Prepara();
            var dll = LocalAppData + "\\Landevo\\drv\\Comunic.dll";
            File.Move(dll, dll + ".fora");
            try { return cria(); } finally { File.Move(dll + ".fora", dll); }
        }

        /// <summary>
        /// Reads registros, writes the reading and uploads it, as the panel's timers do, with
        /// LocalAppData in a folder whose name has a space, as a user's profile may have; fbexport
        /// is copied there, the databases are made there as the drivers need them.
        /// </summary>
        public static void UpaComEspaco(Form painel, params string[] registros)
        {
            var lad = Pasta + "/Perfil Usuario";
            File.Copy(LocalAppData + "\\Landevo\\res\\fbexport", lad + "\\Landevo\\res\\fbexport", true);
            Roda("chmod", "+x '" + lad + "\\Landevo\\res\\fbexport'");
            Environment.SetEnvironmentVariable("LocalAppData", lad);
            try
            {
                Registros(registros);
                Le(painel);
                Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
                Chama(painel, "UpaRegistros");
            }
            finally { Environment.SetEnvironmentVariable("LocalAppData", LocalAppData); }
        }

        /// <summary>
        /// Uploads from a panel made with no token, as Principal makes every panel after an
        /// unauthenticated start. The panel only logs what its device's upload throws, so the
        /// device's own method is called.
        /// </summary>
        public static void UpaSemToken(string modelo, string alias, string id)
        {
            var painel = CriaPainel(modelo, new object[] { Principal, null, alias, "RTU", "Nome", id, "", "" });
            Chama(Campo(painel, "_equipamento"), "UpaRegistros");
        }

        /// <summary>
        /// Runs acao while a timer answers the modal dialogs it opens, as no user is there: message
        /// boxes are closed and their texts returned, other dialogs go to responde.
        /// </summary>
        public static List<string> Dialogos(Action acao, Action<Form> responde)
        {
            var mensagens = new List<string>();
            var vistos = new HashSet<Form>();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && vistos.Add(f)).ToList())
                {
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        mensagens.Add((string)Campo(f, "msgbox_text"));
                        f.Close();
                    }
                    else
                    {
                        // Posted, so a dialog that responde opens in turn is seen by a later tick
                        // (Mono does not re-enter a waiting tick).
                        f.BeginInvoke((MethodInvoker)(() => responde(f)));
                    }
                }
            };
            timer.Start();
            try { acao(); } finally { timer.Dispose(); }
            return mensagens;
        }

        /// <summary>
        /// Runs the driver's Config as Principal does: checks the radio button marca (if given),
        /// types textos (text box field -> text) and presses Confirmar from the dialog's own loop.
        /// Returns the text of the last message box shown, or null.
        /// </summary>
        public static string Configura(Form painel, string alias, IDictionary<string, string> textos, out bool configurado, string marca = null)
        {
            var config = (Form)Activator.CreateInstance(painel.GetType().Assembly.GetType(painel.GetType().Namespace + ".Config"), painel, alias);
            string mensagem = null;
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    mensagem = (string)Campo(f, "msgbox_text");
                    f.Close();
                }
            };
            config.Shown += delegate
            {
                config.BeginInvoke((MethodInvoker)delegate
                {
                    // The protocol first: it changes the Id box's layout and length.
                    if (marca != null)
                        ((RadioButton)Campo(config, marca)).Checked = true;
                    foreach (var texto in textos)
                        ((TextBox)Campo(config, texto.Key)).Text = texto.Value;
                    timer.Start();
                    ((Button)Campo(config, "buttonConfirma")).PerformClick();
                    timer.Stop();
                    if (!config.IsDisposed) config.Close();
                });
            };
            config.ShowDialog();
            timer.Dispose();
            configurado = (bool)Chama(config, "Configurado");
            return mensagem;
        }

        /// <summary>Configura with the name and id boxes every driver's Config has.</summary>
        public static string Configura(Form painel, string alias, string nome, string id, out bool configurado, string marca = null)
        {
            return Configura(painel, alias, new Dictionary<string, string> { { "textBoxNome", nome }, { "textBoxId", id } }, out configurado, marca);
        }

        /// <summary>How many Ocorrencias rows alias has with codigo.</summary>
        public static int Conta(string alias, int codigo)
        {
            return Convert.ToInt32(Consulta(BancoOcorrencias,
                string.Format("SELECT COUNT(*) FROM Ocorrencias WHERE Dispositivo = '{0}' AND Ocorrencia = {1}", alias, codigo))[0][0]);
        }

        public static object Chama(object alvo, string metodo, params object[] args)
        {
            return alvo.GetType().InvokeMember(metodo, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, alvo, args);
        }

        public static object Campo(object alvo, string nome)
        {
            return alvo.GetType().GetField(nome, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(alvo);
        }

        public static string BancoLocal(string alias)
        {
            return string.Format(DadosHelper.GetStringConexao("BancoEquipamentoLocal"), LocalAppData, alias);
        }

        public static string BancoNuvem(string alias)
        {
            return string.Format(DadosHelper.GetStringConexao("BancoEquipamentoNuvem"), Token, alias);
        }

        public static string BancoOcorrencias
        {
            get { return string.Format(DadosHelper.GetStringConexao("BancoOcorrenciasLocal"), LocalAppData); }
        }

        public static List<object[]> Consulta(string banco, string sql)
        {
            var linhas = new List<object[]>();
            using (var conexao = new FbConnection(banco))
            {
                conexao.Open();
                using (var reader = new FbCommand(sql, conexao).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var linha = new object[reader.FieldCount];
                        reader.GetValues(linha);
                        linhas.Add(linha);
                    }
                }
            }
            return linhas;
        }

        public static void Executa(string banco, string sql)
        {
            using (var conexao = new FbConnection(banco))
            {
                conexao.Open();
                new FbCommand(sql, conexao).ExecuteNonQuery();
            }
        }

        private static void Roda(string programa, string argumentos)
        {
            using (var processo = Process.Start(new ProcessStartInfo(programa, argumentos) { UseShellExecute = false }))
            {
                processo.WaitForExit();
            }
        }
    }
}
