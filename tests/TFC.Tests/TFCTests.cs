/*
 * Exercises the TFC flow panel through the shared test environment. The constructor prepares the
 * environment, Painel builds a panel with a real handle, and Le serves registers, refreshes the
 * panel and requires a good read. The tests invoke private methods and handlers by name and check
 * the two display labels, the local, cloud and occurrence rows, the ini sections, the window size
 * and the removal flow. Message boxes are captured through Ambiente.Dialogos.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Testes;
using UsinaLibrary;
using Xunit;

namespace TFCTests
{
    /// <summary>
    /// TFC as DbWatcher joins it: the Painel made by reflection, read against the device stand-in.
    /// </summary>
    public class TFCTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so Prepara runs before every test.
        /// </summary>
        public TFCTests()
        {
            Ambiente.Prepara();
        }

        private static Form Painel(string alias)
        {
            var painel = Ambiente.CriaPainel("TFC", alias, "Vazão " + alias, "1");
            // AtualizaDisplay needs the handle the shown panel has.
            Assert.NotEqual(IntPtr.Zero, painel.Handle);
            return painel;
        }

        private static string[] Textos(Form painel)
        {
            // The labels come back as top line first, then bottom line.
            return new[] { "labelCima", "labelBaixo" }.Select(n => ((Label)Ambiente.Campo(painel, n)).Text).ToArray();
        }

        private static void Le(Form painel, params string[] registros)
        {
            // Only the given entries are served, the panel is refreshed through Ambiente.Le, and
            // the test fails unless LeEquipamento reports a good read.
            Ambiente.Registros(registros);
            Ambiente.Le(painel);
            Assert.Equal(true, Ambiente.Chama(painel, "LeEquipamento"));
        }

        /// <summary>
        /// The totalizer text joins register 5 (70000) and register 11 (0.4) as 70000,4. Register
        /// 26 set to 1 shows m3, and set to 2 shows t.
        /// </summary>
        private static readonly string[] Valores = { "1=f:5", "3=f:25", "5=i32:70000", "7=f:12.5", "9=f:300", "11=f:0.4", "13=2560", "26=1" };

        [Fact]
        public void LeituraMostraTresTelasEDesconexao()
        {
            var painel = Painel("TFC_1");
            Le(painel, Valores);
            // The first screen pairs consumption from register 1 with the partial from register 9,
            // and top lines are padded to 16 characters.
            Assert.Equal(new[] { "Cons>    5  m3/h", "Parc>   300  m3 " }, Textos(painel));
            // buttonMenu steps through three screens, and the numbers on them use a comma as the
            // decimal separator.
            Ambiente.Chama(painel, "buttonMenu_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "Temp.>   25   C ", " ECO >   12,5 % " }, Textos(painel));
            Ambiente.Chama(painel, "buttonMenu_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "   Totalizador  ", "70000,4 m3 " }, Textos(painel));

            // The screen stays on the totalizer across reads, and the new registers change both
            // the number and the unit: 1200 and 0.5 in tonnes.
            Le(painel, "5=i32:1200", "11=f:0.5", "26=2");
            Assert.Equal(new[] { "   Totalizador  ", "1200,5  t " }, Textos(painel));

            Ambiente.ParaDispositivo();
            try
            {
                Assert.Equal(false, Ambiente.Chama(painel, "LeEquipamento"));
                // While disconnected the top line reads DESCONECTADO and the bottom line is
                // cleared.
                Assert.Equal(new[] { "  DESCONECTADO  ", "" }, Textos(painel));
            }
            finally { Ambiente.IniciaDispositivo(); }
            // After the restart the chosen screen is kept, so the totalizer shows again rather
            // than the first screen.
            Le(painel, Valores);
            Assert.Equal(new[] { "   Totalizador  ", "70000,4 m3 " }, Textos(painel));

            // A panel built without its driver shows the same disconnected text.
            var semDriver = Ambiente.SemComunic(() => Painel("TFC_10"));
            Assert.Equal(false, Ambiente.Chama(semDriver, "LeEquipamento"));
            Assert.Equal(new[] { "  DESCONECTADO  ", "" }, Textos(semDriver));
        }

        [Fact]
        public void TimerGravaRegistroSoQuandoConectado()
        {
            var painel = Painel("TFC_2");
            Le(painel, Valores);
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);

            Ambiente.ParaDispositivo();
            try
            {
                Ambiente.Chama(painel, "LeEquipamento");
                // This tick follows a failed read, and the single row expected below shows that it
                // stores nothing.
                Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            }
            finally { Ambiente.IniciaDispositivo(); }

            var linhas = Ambiente.Consulta(Ambiente.BancoLocal("TFC_2"), "SELECT Consumo, Temperatura, Economia, Parcial, Totalizador FROM TFC_2");
            // The values pass through single-precision registers, where 12.5 is exact but 0.4 is
            // not, so each value is rounded to three places before comparing.
            Assert.Equal(new[] { 5, 25, 12.5, 300, 70000.4 }, linhas.Single().Select(v => Math.Round(Convert.ToDouble(v), 3)));
        }

        [Fact]
        public void Ocorrencia10086UmaPorCicloAte30()
        {
            var painel = Painel("TFC_3");
            Ambiente.ParaDispositivo();
            try
            {
                // Each cycle reads twice yet adds one row. The count therefore follows
                // GravaOcorrencias calls, not failed reads, and stays at 30 on the 31st cycle.
                for (var ciclo = 1; ciclo <= 31; ciclo++)
                {
                    Ambiente.Chama(painel, "LeEquipamento");
                    Ambiente.Chama(painel, "LeEquipamento");
                    Ambiente.Chama(painel, "GravaOcorrencias");
                    // The driver skips a row in the same millisecond as the last; cycles are a minute apart.
                    System.Threading.Thread.Sleep(2);
                    var linhas = Ambiente.Consulta(Ambiente.BancoOcorrencias, "SELECT Ocorrencia FROM Ocorrencias WHERE Dispositivo = 'TFC_3'");
                    Assert.Equal(Math.Min(ciclo, 30), linhas.Count);
                    Assert.All(linhas, l => Assert.Equal(10086, Convert.ToInt32(l[0])));
                }
            }
            finally { Ambiente.IniciaDispositivo(); }
        }

        [Fact]
        public void Registro25AcimaDe10000VaiParaOcorrencias()
        {
            var painel = Painel("TFC_4");
            // With register 25 served alone, 10050 is logged and 10000 is not, so only codes
            // strictly above 10000 become occurrences.
            foreach (var codigo in new[] { "25=10050", "25=10000" })
            {
                Le(painel, codigo);
                Ambiente.Chama(painel, "GravaOcorrencias");
            }
            var linhas = Ambiente.Consulta(Ambiente.BancoOcorrencias, "SELECT Ocorrencia FROM Ocorrencias WHERE Dispositivo = 'TFC_4'");
            Assert.Equal(new[] { 10050 }, linhas.Select(l => Convert.ToInt32(l[0])));
        }

        [Fact]
        public void UpaRegistrosCopiaParaNuvem()
        {
            var painel = Painel("TFC_5");
            Le(painel, Valores);
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);

            Ambiente.Chama(painel, "UpaRegistros");

            var nuvem = Ambiente.Consulta(Ambiente.BancoNuvem("TFC_5"), "SELECT Consumo, Totalizador FROM TFC_5 WHERE Data > '19900101000000000'");
            // After one tick and one upload the cloud holds the single row, with consumption 5 and
            // totalizer 70000.4.
            Assert.Equal(new[] { 5, 70000.4 }, nuvem.Single().Select(v => Math.Round(Convert.ToDouble(v), 3)));

            // A later reading with consumption 6 is uploaded beside the first, and ordering by
            // Data gives 5 then 6.
            Ambiente.UpaComEspaco(painel, Valores.Concat(new[] { "1=f:6" }).ToArray());
            nuvem = Ambiente.Consulta(Ambiente.BancoNuvem("TFC_5"), "SELECT Consumo FROM TFC_5 WHERE Data > '19900101000000000' ORDER BY Data");
            Assert.Equal(new[] { 5.0, 6.0 }, nuvem.Select(l => Convert.ToDouble(l[0])));

            // Runs an upload with no token for a separate panel, TFC_11, with Id 1.
            Ambiente.UpaSemToken("TFC", "TFC_11", "1");
        }

        [Fact]
        public void ConfigGravaIniERecusaVazioEDuplicado()
        {
            // Builds a Config form for a new panel by reflection. Config_Load runs before the text
            // boxes are filled, so anything it puts there is replaced by the test values.
            Func<string, string, string, Form> config = (alias, nome, id) =>
            {
                var painel = Ambiente.CriaPainelNovo("TFC", alias);
                var tela = (Form)Activator.CreateInstance(painel.GetType().Assembly.GetType("TFC.Config"), painel, alias);
                Ambiente.Chama(tela, "Config_Load", null, EventArgs.Empty);
                ((TextBox)Ambiente.Campo(tela, "textBoxNome")).Text = nome;
                ((TextBox)Ambiente.Campo(tela, "textBoxId")).Text = id;
                return tela;
            };

            var vazio = config("TFC_6", "Caldeira", "");
            // An empty Id produces only the required-fields message.
            Assert.Equal(new[] { "Preencha todos os campos requeridos." }, Ambiente.Dialogos(() => Ambiente.Chama(vazio, "buttonConfirma_Click", null, EventArgs.Empty), f => { }));

            var boa = config("TFC_6", "Caldeira", "45");
            Ambiente.Chama(boa, "buttonConfirma_Click", null, EventArgs.Empty);
            // A good confirmation sets Configurado and writes Modelo and Tipo along with the
            // entered Nome and Id.
            Assert.Equal(true, Ambiente.Chama(boa, "Configurado"));
            Assert.Equal(new[] { "TFC", "Vazao", "Caldeira", "45" }, new[] { "Modelo", "Tipo", "Nome", "Id" }.Select(c => ArquivoIniHelper.LeValor("TFC_6", c, "")));

            // TFC_7 reuses Id 45 from TFC_6, so it gets the duplicate message, stays unconfigured
            // and no Nome is written for it.
            var duplicada = config("TFC_7", "Outra", "45");
            var mensagens = Ambiente.Dialogos(() => Ambiente.Chama(duplicada, "buttonConfirma_Click", null, EventArgs.Empty), f => { });
            Assert.Equal(new[] { "Não foi possível adicionar esse equipamento pois já existe um equipamento com o Id inserido." }, mensagens);
            Assert.Equal(false, Ambiente.Chama(duplicada, "Configurado"));
            Assert.Equal("", ArquivoIniHelper.LeValor("TFC_7", "Nome", ""));
            // The TFC_6 section, with its Id 45, is deleted so it does not stay in the ini file
            // after this test.
            ArquivoIniHelper.DeletaSecao("TFC_6");
        }

        [Fact]
        public void MinimizaEMaximiza()
        {
            var painel = Painel("TFC_8");
            Ambiente.Chama(painel, "Minimiza");
            // Minimized the panel measures 130 by 36, and maximized it measures 198 by 198.
            Assert.Equal(new System.Drawing.Size(130, 36), painel.Size);
            Ambiente.Chama(painel, "Maximiza");
            Assert.Equal(new System.Drawing.Size(198, 198), painel.Size);
        }

        [Fact]
        public void ExcluirPedeTokenERemove()
        {
            var painel = Painel("TFC_9");
            // The main window is never shown, so it has no slots; the status-strip branch frees none.
            ArquivoIniHelper.EscreveValor("TFC_9", "Tipo", "TemperaturaUmidade");
            // Adds an equipment entry holding the panel's type and instance, matching the ini
            // section written above.
            Ambiente.Usina.Equipamentos.Add(new Equipamento("TFC_9", "TFC", "TemperaturaUmidade", "Vazão TFC_9", "1", new object[] { painel.GetType(), painel }));
            // The wrong token is tried first and yields only "Token incorreto.". The right one
            // yields no message, and afterwards the panel is disposed and its section is no longer
            // listed.
            foreach (var token in new[] { "ERRO", Ambiente.Token })
            {
                // A new Confirmacao is built for each attempt. buttonSim opens the token form,
                // which the callback fills and confirms.
                var confirmacao = (Form)Activator.CreateInstance(painel.GetType().Assembly.GetType("TFC.Confirmacao"), painel, Ambiente.Token);
                var mensagens = Ambiente.Dialogos(() => Ambiente.Chama(confirmacao, "buttonSim_Click", null, EventArgs.Empty), f =>
                {
                    ((TextBox)Ambiente.Campo(f, "textBoxToken")).Text = token;
                    Ambiente.Chama(f, "buttonConfirma_Click", null, EventArgs.Empty);
                });
                Assert.Equal(token == "ERRO" ? new[] { "Token incorreto." } : new string[0], mensagens);
            }
            Assert.True(painel.IsDisposed);
            Assert.DoesNotContain("TFC_9", ArquivoIniHelper.LeSecoes());
        }
    }
}
