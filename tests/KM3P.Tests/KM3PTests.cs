/*
 * Tests the KM3P panel through reflection: Ambiente builds the panels and their Config and
 * Confirmacao forms, Chama calls private members by name, and Campo reads controls. Register
 * values set with Ambiente.Registros drive each read, ParaDispositivo and IniciaDispositivo cut
 * and restore the device, and results are checked on labels, in the local, cloud and ocorrências
 * databases and in the ini file. Each test uses its own alias, KM3P_1 to KM3P_9.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Testes;
using UsinaLibrary;
using Xunit;

namespace KM3PTests
{
    /// <summary>KM3P as DbWatcher joins it, read against the device stand-in.</summary>
    public class KM3PTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so Ambiente.Prepara runs before every test in
        /// this class.
        /// </summary>
        public KM3PTests()
        {
            Ambiente.Prepara();
        }

        /// <summary>
        /// Reading Handle creates the window handle when it does not exist yet, so the returned
        /// panel already has one.
        /// </summary>
        private static Form Painel(string alias)
        {
            var painel = Ambiente.CriaPainel("KM3P", alias, "Forno " + alias, "1", "RTU", "10", "90");
            // In the program the panel is shown; AtualizaDisplay needs its handle for Invoke.
            Assert.NotEqual(IntPtr.Zero, painel.Handle);
            return painel;
        }

        private static Label Label(Form painel, string nome)
        {
            return (Label)Ambiente.Campo(painel, nome);
        }

        /// <summary>
        /// Checks a whole display state in one call; the outputs become a string of 1 and 0 with
        /// labelSaida1 first, so outputs 1 and 3 visible give "1010".
        /// </summary>
        private static void Confere(Form painel, string valor1, string valor2, bool alarme, string saidas)
        {
            Assert.Equal(valor1, Label(painel, "labelValor1").Text);
            Assert.Equal(valor2, Label(painel, "labelValor2").Text);
            Assert.Equal(alarme, Label(painel, "labelAlarme").Visible);
            Assert.Equal(saidas, string.Concat(Enumerable.Range(1, 4).Select(i => Label(painel, "labelSaida" + i).Visible ? "1" : "0")));
        }

        [Fact]
        public void LeituraMostraValoresAlarmeSaidasSensorEDesconexao()
        {
            var painel = Painel("KM3P_1");
            // As Principal does: the panel sits in a shown slot, so the labels' Visible is real.
            using (var slot = new Form())
            {
                slot.Controls.Add(painel);
                slot.Show();
                painel.Show();

                // Register 11 at 10 expects "0101" and at 5 expects "1010", both matching its low
                // four bits with bit 0 on labelSaida1: 10 is binary 1010, 5 is 0101. Register 10
                // at 5 shows the alarm, at 0 hides it.
                Ambiente.Registros("1=250", "5=300", "10=5", "11=10");
                Assert.True(Ambiente.Le(painel));
                Confere(painel, "250", "300", true, "0101");

                Ambiente.Registros("1=180", "5=200", "10=0", "11=5");
                // Chama returns object, so the boxed result is compared with true instead of using
                // Assert.True.
                Assert.Equal(true, Ambiente.Chama(painel, "LeEquipamento"));
                Confere(painel, "180", "200", false, "1010");

                // Only register 10 changes, to 8, yet both values show "----" while registers 1
                // and 5 still hold 180 and 200.
                Ambiente.Registros("1=180", "5=200", "10=8", "11=5");
                Assert.Equal(true, Ambiente.Chama(painel, "LeEquipamento"));
                Assert.Equal("----", Label(painel, "labelValor1").Text);
                Assert.Equal("----", Label(painel, "labelValor2").Text);

                // The device is restarted in finally so a failing assert does not leave it stopped
                // for later tests.
                Ambiente.ParaDispositivo();
                try
                {
                    Assert.Equal(false, Ambiente.Chama(painel, "LeEquipamento"));
                    Confere(painel, "OFF", "", false, "0000");
                }
                finally { Ambiente.IniciaDispositivo(); }
                // Once the device is back, the same panel reads successfully again and leaves
                // "OFF" without being rebuilt.
                Ambiente.Registros("1=180", "5=200");
                Assert.True(Ambiente.Le(painel));
                Assert.Equal("180", Label(painel, "labelValor1").Text);
            }

            // This panel is made inside SemComunic and is not placed in the shown slot; it reads
            // false and shows "OFF".
            var semDriver = Ambiente.SemComunic(() => Painel("KM3P_9"));
            Assert.Equal(false, Ambiente.Chama(semDriver, "LeEquipamento"));
            Assert.Equal("OFF", Label(semDriver, "labelValor1").Text);
        }

        [Fact]
        public void MinimizaEMaximiza()
        {
            var painel = Painel("KM3P_2");
            Ambiente.Chama(painel, "Minimiza");
            // Minimiza shrinks the panel to 130 by 36 and drops the background image; Maximiza
            // restores 198 by 198 with an image.
            Assert.Equal(new Size(130, 36), painel.Size);
            Assert.Null(painel.BackgroundImage);
            Ambiente.Chama(painel, "Maximiza");
            Assert.Equal(new Size(198, 198), painel.Size);
            Assert.NotNull(painel.BackgroundImage);
        }

        [Fact]
        public void TimerGravaRegistroSoComModbusESensor()
        {
            var painel = Painel("KM3P_3");
            Ambiente.Registros("1=250", "5=300");
            Assert.True(Ambiente.Le(painel));
            // Three ticks run: connected with good values, connected with register 10 at 8, and
            // disconnected. The single row of 250 and 300 shows only the first tick writes to the
            // local table.
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);

            Ambiente.Registros("1=260", "5=310", "10=8");
            Ambiente.Chama(painel, "LeEquipamento");
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);

            Ambiente.ParaDispositivo();
            try
            {
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            }
            finally { Ambiente.IniciaDispositivo(); }

            var linhas = Ambiente.Consulta(Ambiente.BancoLocal("KM3P_3"), "SELECT Valor1, Valor2 FROM KM3P_3");
            Assert.Single(linhas);
            Assert.Equal(new object[] { 250, 300 }, linhas[0]);
        }

        [Fact]
        public void Ocorrencia10086UmaPorCicloAte30()
        {
            var painel = Painel("KM3P_4");
            Ambiente.ParaDispositivo();
            try
            {
                // Each cycle makes two failed reads before GravaOcorrencias, yet the count grows
                // by one per cycle, 1 after the first and 30 after the thirtieth, and stays at 30
                // after the thirty-first. Every row holds 10086.
                for (var ciclo = 1; ciclo <= 31; ciclo++)
                {
                    Ambiente.Chama(painel, "LeEquipamento");
                    Ambiente.Chama(painel, "LeEquipamento");
                    Ambiente.Chama(painel, "GravaOcorrencias");
                    Thread.Sleep(5);
                    var linhas = Ambiente.Consulta(Ambiente.BancoOcorrencias, "SELECT Ocorrencia FROM Ocorrencias WHERE Dispositivo = 'KM3P_4'");
                    Assert.Equal(Math.Min(ciclo, 30), linhas.Count);
                    Assert.All(linhas, l => Assert.Equal(10086, Convert.ToInt32(l[0])));
                }
            }
            finally { Ambiente.IniciaDispositivo(); }
        }

        [Fact]
        public void UpaRegistrosCopiaParaNuvem()
        {
            var painel = Painel("KM3P_5");
            Ambiente.Registros("1=250", "5=300");
            Assert.True(Ambiente.Le(painel));
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);

            // The row written by the tick is expected in the cloud database with the same 250 and
            // 300.
            Ambiente.Chama(painel, "UpaRegistros");

            var nuvem = Ambiente.Consulta(Ambiente.BancoNuvem("KM3P_5"), "SELECT Valor1, Valor2 FROM KM3P_5 WHERE Data > '19900101000000000'");
            Assert.Single(nuvem);
            Assert.Equal(new object[] { 250, 300 }, nuvem[0]);

            // A second reading of 260 and 310 follows; ordered by Data the cloud holds exactly 250
            // then 260, so the first row is not copied twice.
            Ambiente.UpaComEspaco(painel, "1=260", "5=310");
            nuvem = Ambiente.Consulta(Ambiente.BancoNuvem("KM3P_5"), "SELECT Valor1 FROM KM3P_5 WHERE Data > '19900101000000000' ORDER BY Data");
            Assert.Equal(new[] { 250, 260 }, nuvem.Select(l => Convert.ToInt32(l[0])));

            Ambiente.UpaSemToken("KM3P", "KM3P_5", "1");
        }

        [Fact]
        public void ConfigGravaIniERecusaVazioDuplicadoEForaDaFaixa()
        {
            // Each call builds a fresh panel and KM3P.Config form for alias, runs Config_Load, and
            // only then fills the four fields.
            Func<string, string, string, Form> config = (alias, nome, id) =>
            {
                var painel = Ambiente.CriaPainelNovo("KM3P", alias);
                var tela = (Form)Activator.CreateInstance(painel.GetType().Assembly.GetType("KM3P.Config"), painel, alias);
                Ambiente.Chama(tela, "Config_Load", null, EventArgs.Empty);
                ((TextBox)Ambiente.Campo(tela, "textBoxNome")).Text = nome;
                ((TextBox)Ambiente.Campo(tela, "textBoxId")).Text = id;
                ((TextBox)Ambiente.Campo(tela, "textBoxMinimo")).Text = "10";
                ((TextBox)Ambiente.Campo(tela, "textBoxMaximo")).Text = "90";
                return tela;
            };

            // The accepted case saves KM3P_6 with Id 46; the duplicate case below relies on that
            // section being present.
            var boa = config("KM3P_6", "Forno", "46");
            Ambiente.Chama(boa, "buttonConfirma_Click", null, EventArgs.Empty);
            Assert.Equal(true, Ambiente.Chama(boa, "Configurado"));
            // The six ini keys are read in order and compared with the expected values in one
            // assert.
            Assert.Equal(new[] { "KM3P", "Temperatura", "Forno", "46", "10", "90" },
                new[] { "Modelo", "Tipo", "Nome", "Id", "Minimo", "Maximo" }.Select(c => ArquivoIniHelper.LeValor("KM3P_6", c, "")));

            // Each refused case uses alias KM3P_7: an empty name, Id 46 already taken by KM3P_6,
            // and Id 248, above 247. Each must show only its own message, leave Configurado false
            // and write no KM3P_7 section.
            foreach (var caso in new[] {
                new[] { "", "47", "Preencha todos os campos requeridos." },
                new[] { "Outro", "46", "Não foi possível adicionar esse equipamento pois já existe um equipamento com o Id inserido." },
                new[] { "Outro", "248", "O Id do equipamento deve estar entre 1 e 247." } })
            {
                var tela = config("KM3P_7", caso[0], caso[1]);
                Assert.Equal(new[] { caso[2] }, Ambiente.Dialogos(() => Ambiente.Chama(tela, "buttonConfirma_Click", null, EventArgs.Empty), f => { }));
                Assert.Equal(false, Ambiente.Chama(tela, "Configurado"));
                Assert.DoesNotContain("KM3P_7", ArquivoIniHelper.LeSecoes());
            }
        }

        [Fact]
        public void ExcluirComTokenErradoAvisa()
        {
            var painel = Painel("KM3P_8");
            // Confirmacao gets the correct token; the handler types "ERRO" into the form that
            // opens and confirms it, and "Token incorreto." is the only message expected.
            var confirmacao = (Form)Activator.CreateInstance(painel.GetType().Assembly.GetType("KM3P.Confirmacao"), painel, Ambiente.Token);
            var mensagens = Ambiente.Dialogos(() => Ambiente.Chama(confirmacao, "buttonSim_Click", null, EventArgs.Empty), f =>
            {
                ((TextBox)Ambiente.Campo(f, "textBoxToken")).Text = "ERRO";
                Ambiente.Chama(f, "buttonConfirma_Click", null, EventArgs.Empty);
            });
            Assert.Equal(new[] { "Token incorreto." }, mensagens);
        }
    }
}
