/*
 * Tests the MD02 temperature and humidity panel the way the KM3P tests do: Ambiente builds panels
 * and forms through reflection, private methods are called by name, and the device is cut with
 * ParaDispositivo and restored in finally. Register 1 becomes the temperature label and register 2
 * the humidity label, each in tenths with a comma, so 235 shows "23,5 °C". The tests also cover
 * the local and cloud tables, the occurrence cap, the Config form, the icon buttons and deletion
 * by token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Testes;
using UsinaLibrary;
using Xunit;

namespace MD02Tests
{
    /// <summary>
    /// MD02 as DbWatcher joins it: the Painel made by reflection, read against the device stand-in.
    /// </summary>
    public class MD02Tests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so Ambiente.Prepara runs before each test.
        /// </summary>
        public MD02Tests()
        {
            Ambiente.Prepara();
        }

        private static Form Painel(string alias)
        {
            var painel = Ambiente.CriaPainel("MD02", alias, "Sala " + alias, "1");
            // In the program the panel is shown; AtualizaDisplay needs its handle for Invoke.
            Assert.NotEqual(IntPtr.Zero, painel.Handle);
            return painel;
        }

        /// <summary>
        /// Returns a label's text looked up by field name; every display assertion here goes
        /// through it.
        /// </summary>
        private static string Texto(Form painel, string label)
        {
            return ((Label)Ambiente.Campo(painel, label)).Text;
        }

        [Fact]
        public void LeituraMostraValoresEDesconexao()
        {
            var painel = Painel("MD02_1");

            Ambiente.Registros("1=235", "2=455");
            Assert.True(Ambiente.Le(painel));
            Assert.Equal("23,5 °C", Texto(painel, "labelTemperatura"));
            Assert.Equal("45,5%", Texto(painel, "labelUmidade"));

            // 1012 gives "101,2 °C" and 57 gives "5,7%", each divided by ten.
            Ambiente.Registros("1=1012", "2=57");
            Assert.Equal(true, Ambiente.Chama(painel, "LeEquipamento"));
            Assert.Equal("101,2 °C", Texto(painel, "labelTemperatura"));
            Assert.Equal("5,7%", Texto(painel, "labelUmidade"));

            Ambiente.ParaDispositivo();
            try
            {
                // On a failed read both labels fall back to "-".
                Assert.Equal(false, Ambiente.Chama(painel, "LeEquipamento"));
                Assert.Equal("-", Texto(painel, "labelTemperatura"));
                Assert.Equal("-", Texto(painel, "labelUmidade"));
            }
            finally { Ambiente.IniciaDispositivo(); }
            // The registers still hold 1012 from before the stop, so the first read after
            // IniciaDispositivo shows "101,2 °C" again.
            Assert.True(Ambiente.Le(painel));
            Assert.Equal("101,2 °C", Texto(painel, "labelTemperatura"));

            // Register 1 at -2 shows "-0,2 °C", so the temperature is read as signed; humidity 5
            // shows "0,5%" with a leading zero.
            Ambiente.Registros("1=-2", "2=5");
            Assert.Equal(true, Ambiente.Chama(painel, "LeEquipamento"));
            Assert.Equal("-0,2 °C", Texto(painel, "labelTemperatura"));
            Assert.Equal("0,5%", Texto(painel, "labelUmidade"));

            // A panel made inside SemComunic reads false and shows "-" on both labels.
            var semDriver = Ambiente.SemComunic(() => Painel("MD02_9"));
            Assert.Equal(false, Ambiente.Chama(semDriver, "LeEquipamento"));
            Assert.Equal("-", Texto(semDriver, "labelTemperatura"));
            Assert.Equal("-", Texto(semDriver, "labelUmidade"));
        }

        [Fact]
        public void TimerGravaRegistroSoQuandoConectado()
        {
            var painel = Painel("MD02_2");
            Ambiente.Registros("1=235", "2=455");
            Assert.True(Ambiente.Le(painel));
            // The first tick follows a good read, the second a failed one. One row of 23.5 and
            // 45.5 remains, so only the connected tick writes, and values are stored already
            // divided by ten.
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);

            Ambiente.ParaDispositivo();
            try
            {
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            }
            finally { Ambiente.IniciaDispositivo(); }

            var linhas = Ambiente.Consulta(Ambiente.BancoLocal("MD02_2"), "SELECT Temperatura, Umidade FROM MD02_2");
            Assert.Single(linhas);
            Assert.Equal(23.5f, Convert.ToSingle(linhas[0][0]));
            Assert.Equal(45.5f, Convert.ToSingle(linhas[0][1]));
        }

        [Fact]
        public void Ocorrencia10086UmaPorCicloAte30()
        {
            var painel = Painel("MD02_3");
            Ambiente.ParaDispositivo();
            try
            {
                // Two failed reads per cycle still add one row per GravaOcorrencias call, up to
                // 30: cycle 31 still finds 30 rows, each holding 10086.
                for (var ciclo = 1; ciclo <= 31; ciclo++)
                {
                    Ambiente.Chama(painel, "LeEquipamento");
                    Ambiente.Chama(painel, "LeEquipamento");
                    Ambiente.Chama(painel, "GravaOcorrencias");
                    Thread.Sleep(5);
                    var linhas = Ambiente.Consulta(Ambiente.BancoOcorrencias, "SELECT Ocorrencia FROM Ocorrencias WHERE Dispositivo = 'MD02_3'");
                    Assert.Equal(Math.Min(ciclo, 30), linhas.Count);
                    Assert.All(linhas, l => Assert.Equal(10086, Convert.ToInt32(l[0])));
                }
            }
            finally { Ambiente.IniciaDispositivo(); }
        }

        [Fact]
        public void UpaRegistrosCopiaParaNuvem()
        {
            var painel = Painel("MD02_4");
            Ambiente.Registros("1=235", "2=455");
            Assert.True(Ambiente.Le(painel));
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);

            // The cloud is expected to hold one row with 23.5 and 45.5, matching the local row
            // from the tick.
            Ambiente.Chama(painel, "UpaRegistros");

            var nuvem = Ambiente.Consulta(Ambiente.BancoNuvem("MD02_4"), "SELECT Temperatura, Umidade FROM MD02_4 WHERE Data > '19900101000000000'");
            Assert.Single(nuvem);
            Assert.Equal(23.5f, Convert.ToSingle(nuvem[0][0]));
            Assert.Equal(45.5f, Convert.ToSingle(nuvem[0][1]));

            // A second reading of 240 lands as 24, after 23.5 when ordered by Data, and the first
            // row is not copied twice.
            Ambiente.UpaComEspaco(painel, "1=240", "2=460");
            nuvem = Ambiente.Consulta(Ambiente.BancoNuvem("MD02_4"), "SELECT Temperatura FROM MD02_4 WHERE Data > '19900101000000000' ORDER BY Data");
            Assert.Equal(new[] { 23.5f, 24f }, nuvem.Select(l => Convert.ToSingle(l[0])));

            Ambiente.UpaSemToken("MD02", "MD02_4", "1");
        }

        [Fact]
        public void ConfigGravaIniERecusaVazioEDuplicado()
        {
            // Builds a fresh panel and MD02.Config form for alias, runs Config_Load, then sets the
            // name and Id.
            Func<string, string, string, Form> config = (alias, nome, id) =>
            {
                var painel = Ambiente.CriaPainelNovo("MD02", alias);
                var tela = (Form)Activator.CreateInstance(painel.GetType().Assembly.GetType("MD02.Config"), painel, alias);
                Ambiente.Chama(tela, "Config_Load", null, EventArgs.Empty);
                ((TextBox)Ambiente.Campo(tela, "textBoxNome")).Text = nome;
                ((TextBox)Ambiente.Campo(tela, "textBoxId")).Text = id;
                return tela;
            };

            // An empty name is refused with one message; MD02_5 is then configured through a fresh
            // form.
            var vazio = config("MD02_5", "", "45");
            Assert.Equal(new[] { "Preencha todos os campos requeridos." }, Ambiente.Dialogos(() => Ambiente.Chama(vazio, "buttonConfirma_Click", null, EventArgs.Empty), f => { }));

            var boa = config("MD02_5", "Estufa", "45");
            Ambiente.Chama(boa, "buttonConfirma_Click", null, EventArgs.Empty);
            Assert.Equal(true, Ambiente.Chama(boa, "Configurado"));
            Assert.Equal("MD02", ArquivoIniHelper.LeValor("MD02_5", "Modelo", ""));
            Assert.Equal("TemperaturaUmidade", ArquivoIniHelper.LeValor("MD02_5", "Tipo", ""));
            Assert.Equal("Estufa", ArquivoIniHelper.LeValor("MD02_5", "Nome", ""));
            Assert.Equal("45", ArquivoIniHelper.LeValor("MD02_5", "Id", ""));

            // MD02_6 reuses Id 45, already saved for MD02_5, so it is refused and no Nome is
            // written for MD02_6.
            var duplicada = config("MD02_6", "Outra", "45");
            var mensagens = Ambiente.Dialogos(() => Ambiente.Chama(duplicada, "buttonConfirma_Click", null, EventArgs.Empty), f => { });
            Assert.Equal(new[] { "Não foi possível adicionar esse equipamento pois já existe um equipamento com o Id inserido." }, mensagens);
            Assert.Equal(false, Ambiente.Chama(duplicada, "Configurado"));
            Assert.Equal("", ArquivoIniHelper.LeValor("MD02_6", "Nome", ""));
            // MD02_5 is removed so its section with Id 45 does not stay in the ini.
            ArquivoIniHelper.DeletaSecao("MD02_5");
        }

        [Fact]
        public void IconesAbremConfig()
        {
            var painel = Painel("MD02_7");
            foreach (var icone in new[] { "buttonTemperatura", "buttonUmidade" })
            {
                var abertas = new List<string>();
                // OnClick is protected on the button, so it is called through Chama; the handler
                // records and closes each form that opens, and exactly one MD02.Config is expected
                // per icon.
                Ambiente.Dialogos(() => Ambiente.Chama(Ambiente.Campo(painel, icone), "OnClick", EventArgs.Empty), f => { abertas.Add(f.GetType().FullName); f.Close(); });
                Assert.Equal(new[] { "MD02.Config" }, abertas);
            }
        }

        [Fact]
        public void ExcluirPedeTokenERemove()
        {
            var painel = Painel("MD02_8");
            // The ini section and an Equipamento holding the panel's type and instance are added
            // first so the deletion has a registered equipment to remove.
            ArquivoIniHelper.EscreveValor("MD02_8", "Tipo", "TemperaturaUmidade");
            Ambiente.Usina.Equipamentos.Add(new Equipamento("MD02_8", "MD02", "TemperaturaUmidade", "Sala MD02_8", "1", new object[] { painel.GetType(), painel }));
            // The wrong token is tried first because the correct one disposes the panel; a wrong
            // token shows "Token incorreto." and the correct one shows nothing.
            foreach (var token in new[] { "ERRO", Ambiente.Token })
            {
                var confirmacao = (Form)Activator.CreateInstance(painel.GetType().Assembly.GetType("MD02.Confirmacao"), painel, Ambiente.Token);
                var mensagens = Ambiente.Dialogos(() => Ambiente.Chama(confirmacao, "buttonSim_Click", null, EventArgs.Empty), f =>
                {
                    ((TextBox)Ambiente.Campo(f, "textBoxToken")).Text = token;
                    Ambiente.Chama(f, "buttonConfirma_Click", null, EventArgs.Empty);
                });
                Assert.Equal(token == "ERRO" ? new[] { "Token incorreto." } : new string[0], mensagens);
            }
            // After the correct token the panel is disposed and the MD02_8 section is gone from
            // the ini.
            Assert.True(painel.IsDisposed);
            Assert.DoesNotContain("MD02_8", ArquivoIniHelper.LeSecoes());
        }
    }
}
