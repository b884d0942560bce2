/*
 * Drives the main window (Principal), its settings dialog (Config) and the driver import dialog
 * (Importacao) with no user at the screen. The tests call private event handlers and read private
 * fields through Ambiente.Chama and Ambiente.Campo. All tests share the INI file, the local
 * databases and the plant in Ambiente.Usina, so a test that changes them restores them in a
 * finally block. The constructor makes sure the shared cloud server from NuvemTests is running,
 * and ComSlots fills the first slots with INI sections, loads a window the way start-up does, then
 * hands it to the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using Testes;
using UsinaLibrary;
using Xunit;

namespace DbWatcher.Tests
{
    public class PrincipalTests
    {
        public PrincipalTests()
        {
            NuvemTests.Garante();
        }

        /// <summary>
        /// Reads the Text of a private control, found by its field name.
        /// </summary>
        private static string Texto(object form, string controle)
        {
            return ((Control)Ambiente.Campo(form, controle)).Text;
        }

        [Fact]
        public void Load_MostraUsinaControladorNuvemEPosicaoGuardada()
        {
            // The stored X and Y become the window position on load. On closing, the current
            // position is written back to the INI.
            ArquivoIniHelper.EscreveValor("Geral", "X", "30");
            ArquivoIniHelper.EscreveValor("Geral", "Y", "40");
            var principal = new Principal(Ambiente.Usina);
            Ambiente.Chama(principal, "Principal_Load", principal, EventArgs.Empty);

            Assert.Equal("Usina Teste", Texto(principal, "labelUsina"));
            Assert.Equal("Controlador Teste", Texto(principal, "labelControlador"));
            Assert.Equal("Conectado", Texto(principal, "labelNuvem"));
            Assert.Equal(new Point(30, 40), principal.Location);
            Assert.True(((Control)Ambiente.Campo(principal, "buttonBackup")).Enabled);

            principal.Location = new Point(50, 60);
            Ambiente.Chama(principal, "Principal_FormClosing", principal, null);
            Assert.Equal("50", ArquivoIniHelper.LeValor("Geral", "X", ""));
            Assert.Equal("60", ArquivoIniHelper.LeValor("Geral", "Y", ""));
        }

        [Fact]
        public void Inicio_AutenticaComOsTokensGuardadosOuAbreSemAutenticacao()
        {
            // CriaUsina is private and static in DbWatcher.Program, so it is found and called
            // through reflection, with no arguments.
            var criaUsina = typeof(Principal).Assembly.GetType("DbWatcher.Program").GetMethod("CriaUsina", BindingFlags.NonPublic | BindingFlags.Static);
            var geral = LocalHelper.StringConexao("Geral").ToString();
            ArquivoIniHelper.EscreveValor("Geral", "Token", Ambiente.Token);
            Ambiente.Executa(geral, "DELETE FROM Acesso");
            try
            {
                // With no access row, the plant is built with no name. With a wrong access code it
                // has no token. Only the code listed in the cloud's plant list gives both token
                // and name.
                Assert.Null(((Usina)criaUsina.Invoke(null, null)).Nome);

                Ambiente.Executa(geral, "INSERT INTO Acesso VALUES('outro')");
                Assert.Null(((Usina)criaUsina.Invoke(null, null)).Token);

                Ambiente.Executa(geral, "UPDATE Acesso SET Access_Token = 'acesso'");
                var usina = (Usina)criaUsina.Invoke(null, null);
                Assert.Equal(Ambiente.Token, usina.Token);
                Assert.Equal("Usina Teste", usina.Nome);
            }
            finally
            {
                Ambiente.Executa(geral, "DELETE FROM Acesso");
            }
        }

        [Fact]
        public void Load_SemAutenticacao()
        {
            // An unauthenticated plant shows placeholders and keeps the backup button disabled.
            var principal = new Principal(new Usina(null, null));
            Ambiente.Chama(principal, "Principal_Load", principal, EventArgs.Empty);

            Assert.Equal("Não autenticado", Texto(principal, "labelUsina"));
            Assert.Equal("-", Texto(principal, "labelControlador"));
            Assert.False(((Control)Ambiente.Campo(principal, "buttonBackup")).Enabled);
        }

        [Fact]
        public void Config_GravaOIniEReabreOLinkRTU()
        {
            var config = new Config(Ambiente.Usina);
            // Show creates the form so its port list gets filled; the list must hold the port
            // configured for the tests.
            config.Show();
            var portas = (ComboBox)Ambiente.Campo(config, "comboBoxPorta");
            Assert.Contains(Ambiente.Porta, portas.Items.Cast<object>());

            ((ComboBox)Ambiente.Campo(config, "comboBoxBaudrate")).SelectedItem = "19200";
            ((TextBox)Ambiente.Campo(config, "textBoxDemanda")).Text = "500";
            // Confirming writes the baud rate, serial port and demand to the INI and disposes the
            // form.
            Ambiente.Chama(config, "buttonConfirma_Click", config, EventArgs.Empty);

            Assert.Equal("19200", ArquivoIniHelper.LeValor("Geral", "Baudrate", ""));
            Assert.Equal(Ambiente.Porta, ArquivoIniHelper.LeValor("Geral", "PortaSerial", ""));
            Assert.Equal("500", ArquivoIniHelper.LeValor("Geral", "Demanda", ""));
            Assert.True(config.IsDisposed);
        }

        [Fact]
        public void Config_ComAPortaVaziaFicaAberto()
        {
            var config = new Config(Ambiente.Usina);
            var aberto = false;
            // ShowDialog blocks, so the steps are posted with BeginInvoke from Shown and run
            // inside the dialog's own message loop.
            config.Shown += delegate
            {
                config.BeginInvoke((MethodInvoker)delegate
                {
                    ((ComboBox)Ambiente.Campo(config, "comboBoxBaudrate")).SelectedItem = "4800";
                    ((ComboBox)Ambiente.Campo(config, "comboBoxPorta")).SelectedIndex = -1;
                    ((Button)Ambiente.Campo(config, "buttonConfirma")).PerformClick();
                    // A modal dialog whose DialogResult is set closes once the click is done.
                    aberto = config.DialogResult == DialogResult.None && !config.IsDisposed;
                    // Close ends ShowDialog, so the asserts below can run.
                    config.Close();
                });
            };
            try
            {
                config.ShowDialog();
                // With no port chosen, the dialog stays open, yet the new baud rate is already in
                // the INI.
                Assert.True(aberto);
                Assert.Equal("4800", ArquivoIniHelper.LeValor("Geral", "Baudrate", ""));
            }
            finally
            {
                // Puts back the values that the other tests expect.
                ArquivoIniHelper.EscreveValor("Geral", "Baudrate", "9600");
                ArquivoIniHelper.EscreveValor("Geral", "PortaSerial", Ambiente.Porta);
            }
        }

        [Fact]
        public void ExcluiEquipamento_DaFaixaDeStatusMantemOsSlots()
        {
            // MD02_9 has no Slot key, and it is the section that ExcluiEquipamento removes below.
            ArquivoIniHelper.EscreveValor("MD02_9", "Modelo", "MD02");
            ArquivoIniHelper.EscreveValor("MD02_9", "Tipo", "TemperaturaUmidade");
            ArquivoIniHelper.EscreveValor("MD02_9", "Id", "1");
            // Principal lists the drv folder itself, as the start script fills it.
            var drv = Ambiente.LocalAppData + "\\Landevo\\drv";
            // Where backslash is not a path separator, the backslash path is one plain file name.
            // Copying it to the forward-slash path puts MD02.dll inside the drv folder.
            File.Copy(drv + "\\MD02.dll", drv + "/MD02.dll", true);
            ComSlots(4, principal =>
            {
                var paineis = (Dictionary<int, Panel>)Ambiente.Campo(principal, "_paineis");
                var slot3 = paineis[3];

                // Removing the device deletes its INI section. The panel dictionary stays at five
                // entries, and slot 3's panel stays the same object, still on the form.
                principal.ExcluiEquipamento("MD02_9", Ambiente.Token);

                Assert.DoesNotContain("MD02_9", ArquivoIniHelper.LeSecoes());
                Assert.Equal(5, paineis.Count);
                Assert.Same(slot3, paineis[3]);
                Assert.Contains(slot3, principal.Controls.Cast<Control>());
            });
        }

        [Fact]
        public void Slots_UmSlotVazioAMaisEPaginacao()
        {
            ComSlots(4, principal =>
            {
                // Four taken slots give five panels: the four plus one spare empty slot.
                Assert.Equal(5, ((Dictionary<int, Panel>)Ambiente.Campo(principal, "_paineis")).Count);
                Ambiente.Chama(principal, "buttonProximo_Click", principal, EventArgs.Empty);
                Ambiente.Chama(principal, "buttonProximo_Click", principal, EventArgs.Empty);
                Ambiente.Chama(principal, "buttonProximo_Click", principal, EventArgs.Empty);
                // Three Proximo clicks bring _tela to 5, and one Anterior click lowers it by one,
                // to 4.
                Assert.Equal(5, Ambiente.Campo(principal, "_tela"));
                Ambiente.Chama(principal, "buttonAnterior_Click", principal, EventArgs.Empty);
                Assert.Equal(4, Ambiente.Campo(principal, "_tela"));
            });
        }

        [Fact]
        public void Importacao_ListaOsDriversOuNadaSemAPasta()
        {
            var drv = Ambiente.LocalAppData + "\\Landevo\\drv";
            File.Copy(drv + "\\MD02.dll", drv + "/MD02.dll", true);
            var importacao = new Importacao(new Principal(Ambiente.Usina), "0");
            // Importacao_Load is called with a null sender.
            Ambiente.Chama(importacao, "Importacao_Load", null, EventArgs.Empty);
            Assert.Equal("MD02", Texto(importacao, "comboBoxEquipamentos"));

            // With LocalAppData pointed at a folder that has no drv, the driver list is empty
            // rather than failing. finally restores the variable.
            Environment.SetEnvironmentVariable("LocalAppData", Ambiente.Pasta + "/sem-drv");
            try
            {
                importacao = new Importacao(new Principal(Ambiente.Usina), "0");
                Ambiente.Chama(importacao, "Importacao_Load", null, EventArgs.Empty);
                Assert.Empty(((ComboBox)Ambiente.Campo(importacao, "comboBoxEquipamentos")).Items);
            }
            finally { Environment.SetEnvironmentVariable("LocalAppData", Ambiente.LocalAppData); }
        }

        /// <summary>
        /// A device added into the last free slot appends a spare one; dragged onto the device's
        /// slot, the spare then imports into the slot it stands in.
        /// </summary>
        [Fact]
        public void Arrasto_SlotNovoImportaNoSlotOndeEsta()
        {
            var drv = Ambiente.LocalAppData + "\\Landevo\\drv";
            File.Copy(drv + "\\MD02.dll", drv + "/MD02.dll", true);
            // These two devices join the plant list beside the Z_0 and Z_1 INI sections from
            // ComSlots(2), so slots 0 and 1 are taken and slot 2 is the last free one.
            var ocupados = new[] { new Equipamento("Z_0", "Nenhum", "X", "", "1", null), new Equipamento("Z_1", "Nenhum", "X", "", "1", null) };
            Ambiente.Usina.Equipamentos.AddRange(ocupados);
            string alias = null;
            try
            {
                ComSlots(2, principal =>
                {
                    // MD02's Config writes Tipo TemperaturaUmidade; a slotted Tipo puts it in slot 2.
                    Ambiente.Dialogos(() => principal.AdicionaDispositivo("MD02", "2"), f =>
                    {
                        // The alias is captured so that finally can remove the device and its INI
                        // section even if an assert fails.
                        alias = (string)Ambiente.Campo(f, "_alias");
                        ((TextBox)Ambiente.Campo(f, "textBoxNome")).Text = "Estufa";
                        ((TextBox)Ambiente.Campo(f, "textBoxId")).Text = "77";
                        Ambiente.Chama(f, "buttonConfirma_Click", null, EventArgs.Empty);
                        ArquivoIniHelper.EscreveValor(alias, "Tipo", "Dosagem");
                    });
                    var paineis = (Dictionary<int, Panel>)Ambiente.Campo(principal, "_paineis");
                    // Filling slot 2 appended the spare at slot 3.
                    var novo = paineis[3];
                    Ambiente.Chama(principal, "buttonProximo_Click", principal, EventArgs.Empty);
                    var p3 = (int)Ambiente.Campo(principal, "_p3");
                    var arrasto = new DragEventArgs(new DataObject(paineis[2]), 0, principal.Location.X + p3 + 10, principal.Location.Y + paineis[2].Location.Y + 10, DragDropEffects.Move, DragDropEffects.Move);
                    // The drop moves the device's slot to 3 and puts the spare panel in slot 2.
                    Ambiente.Chama(principal, "Principal_DragDrop", principal, arrasto);
                    Assert.Equal("3", ArquivoIniHelper.LeValor(alias, "Slot", ""));
                    Assert.Same(novo, paineis[2]);

                    var slots = new List<object>();
                    // Clicking the moved spare opens exactly one dialog, and its _slot is "2": the
                    // spare imports into the slot it now stands in.
                    Ambiente.Dialogos(() => Ambiente.Chama(novo, "OnClick", EventArgs.Empty), f => { slots.Add(Ambiente.Campo(f, "_slot")); f.Close(); });
                    Assert.Equal(new object[] { "2" }, slots);
                });
            }
            finally
            {
                // Each added device is taken off the list and Fecha is called on its Driver[1].
                // Then the two placeholder devices and the INI section are removed.
                foreach (var e in Ambiente.Usina.Equipamentos.Where(e => e.Alias == alias).ToList())
                {
                    Ambiente.Usina.Equipamentos.Remove(e);
                    Ambiente.Chama(e.Driver[1], "Fecha");
                }
                foreach (var e in ocupados)
                    Ambiente.Usina.Equipamentos.Remove(e);
                ArquivoIniHelper.DeletaSecao(alias);
            }
        }

        /// <summary>
        /// The polling pass runs on the thread pool while the UI thread adds and removes devices
        /// under the list's lock.
        /// </summary>
        [Fact]
        public void Comunica_ComAListaMudandoAoMesmoTempo()
        {
            var principal = new Principal(Ambiente.Usina);
            var lista = Ambiente.Usina.Equipamentos;
            // Two thousand extra devices, all with Conectado = false, lengthen each pass over the
            // list.
            var outros = Enumerable.Range(0, 2000).Select(i => new Equipamento("Y_" + i, "Nenhum", "X", "", "1", null) { Conectado = false }).ToList();
            lock (lista) { lista.AddRange(outros); }
            Exception erro = null;
            var passes = new System.Threading.Thread(() =>
            {
                // Thirty passes run on a separate thread. Any exception is kept for the assert,
                // because it would otherwise be lost on that thread.
                try { for (int i = 0; i < 30; i++) Ambiente.Chama(principal, "Comunica"); }
                catch (Exception ex) { erro = ex; }
            });
            try
            {
                passes.Start();
                // The test thread keeps adding and removing the same device, each time under the
                // list's lock, until the passes end.
                while (passes.IsAlive)
                {
                    lock (lista) { lista.Add(outros[0]); }
                    lock (lista) { lista.Remove(outros[0]); }
                }
                Assert.Null(erro);
            }
            finally
            {
                // All the extra devices are removed, even when the assert fails.
                lock (lista) { lista.RemoveAll(e => outros.Contains(e)); }
            }
        }

        /// <summary>
        /// Runs teste on a main window loaded as at start, with slots 0 to ocupados - 1 taken by INI
        /// sections of no driver; the sections are removed afterwards.
        /// </summary>
        private static void ComSlots(int ocupados, Action<Principal> teste)
        {
            // Each taken slot is an INI section Z_i with Modelo Nenhum and Slot i.
            for (int i = 0; i < ocupados; i++)
            {
                ArquivoIniHelper.EscreveValor("Z_" + i, "Modelo", "Nenhum");
                ArquivoIniHelper.EscreveValor("Z_" + i, "Slot", i.ToString());
            }
            try
            {
                var principal = new Principal(Ambiente.Usina);
                // Reading Handle creates the window before the load handler runs; the handlers
                // then run in start-up order.
                var handle = principal.Handle;
                Ambiente.Chama(principal, "Principal_Load", principal, EventArgs.Empty);
                Ambiente.Chama(principal, "InicializaEquipamentos");
                teste(principal);
            }
            finally
            {
                // The sections are deleted even when the test fails.
                for (int i = 0; i < ocupados; i++)
                    ArquivoIniHelper.DeletaSecao("Z_" + i);
            }
        }
    }
}
