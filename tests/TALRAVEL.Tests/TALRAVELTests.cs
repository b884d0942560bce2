using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Testes;
using UsinaLibrary;
using Xunit;

namespace TALRAVEL.Tests
{
    public class TALRAVELTests
    {
        // Floats are exact in binary, so the rounding of the display is not a tie.
        static readonly string[] Valores = { "0=f:229.75", "2=f:397", "18=f:2.5", "20=f:5.25", "22=f:7.5", "40=f:12.375",
            "58=f:150.25", "60=f:0.5", "74=f:60", "470=i32:70000", "474=i32:-24000" };

        static Form Painel(string alias, string id)
        {
            Ambiente.Prepara();
            Ambiente.Registros(Valores);
            var painel = Ambiente.CriaPainel("TALRAVEL", alias, "Medidor " + id, id);
            var handle = painel.Handle; // AtualizaDisplay runs through Invoke
            return painel;
        }

        static string[] Linhas(Form painel) =>
            Enumerable.Range(1, 5).Select(i => ((Label)Ambiente.Campo(painel, "labelDisplay" + i)).Text).ToArray();

        static void Tela(Form painel, string botao) => Ambiente.Chama(painel, botao + "_Click", null, EventArgs.Empty);

        [Fact]
        public void LeEquipamento_MostraAsTelasESegueOsValores_OffSemResposta()
        {
            var painel = Painel("TALRAVEL_1", "21");
            Assert.Equal(true, Ambiente.Chama(painel, "LeEquipamento"));
            Assert.Equal(new[] { "230", "5.25", "12.4", "0.50", "60.0" }, Linhas(painel));
            Tela(painel, "buttonBaixo");
            Assert.Equal(new[] { "397", "7.50", "0.00", "0.00", "60.0" }, Linhas(painel));
            Tela(painel, "buttonCima");
            Tela(painel, "buttonCima");
            Assert.Equal(new[] { "2.50", "0.00", "150", "", "" }, Linhas(painel));
            Tela(painel, "buttonBaixo");

            Ambiente.Registros(Valores.Concat(new[] { "0=f:9.5" }).ToArray());
            Ambiente.Chama(painel, "LeEquipamento");
            Assert.Equal("9.50", Linhas(painel)[0]);

            Ambiente.ParaDispositivo();
            try
            {
                Assert.Equal(false, Ambiente.Chama(painel, "LeEquipamento"));
                Assert.All(Linhas(painel), l => Assert.Equal("OFF", l));
            }
            finally { Ambiente.IniciaDispositivo(); }
            // Comunic's timer reopens the dropped link within 5 s.
            for (int i = 0; i < 40 && !(bool)Ambiente.Chama(painel, "LeEquipamento"); i++)
                Thread.Sleep(500);
            Assert.Equal("9.50", Linhas(painel)[0]);
        }

        [Fact]
        public void GravaRegistro_GravaALeituraComAsEnergiasDe32Bits()
        {
            var painel = Painel("TALRAVEL_2", "22");
            Ambiente.Chama(painel, "LeEquipamento");
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            var linha = Assert.Single(Ambiente.Consulta(Ambiente.BancoLocal("TALRAVEL_2"),
                "SELECT U1N, U2N, U3N, U12, U23, Frequencia, EnergiaAt, EnergiaR, EnergiaAp FROM TALRAVEL_2"));
            Assert.Equal(new[] { 229.75, 5.25, 12.375, 397, 7.5, 60, 70000, -24000, 74000 }, linha.Select(Convert.ToDouble));
        }

        [Fact]
        public void GravaOcorrencias_EnergiaComOSentinelaDeLeInt32_10086Ate30Vezes()
        {
            var painel = Painel("TALRAVEL_3", "23");
            Ambiente.Executa(Ambiente.BancoOcorrencias, "DELETE FROM Ocorrencias");
            // int.MinValue is what LeInt32 returns for a failed read; served here, only the energy
            // read fails while the floats before it are read.
            Ambiente.Registros(Valores.Concat(new[] { "474=i32:-2147483648" }).ToArray());
            for (int i = 0; i < 31; i++)
            {
                Assert.Equal(false, Ambiente.Chama(painel, "LeEquipamento"));
                Ambiente.Chama(painel, "GravaOcorrencias");
            }
            Assert.Equal("OFF", Linhas(painel)[0]);
            Assert.Equal(30, Convert.ToInt32(Ambiente.Consulta(Ambiente.BancoOcorrencias,
                "SELECT COUNT(*) FROM Ocorrencias WHERE Dispositivo = 'TALRAVEL_3' AND Ocorrencia = 10086")[0][0]));
        }

        [Fact]
        public void UpaRegistros_CopiaAsLeiturasLocaisParaANuvem()
        {
            var painel = Painel("TALRAVEL_4", "24");
            Ambiente.Chama(painel, "LeEquipamento");
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            Ambiente.Chama(painel, "UpaRegistros");
            const string sql = "SELECT Data, U1N, EnergiaAt, EnergiaAp FROM TALRAVEL_4 WHERE Data > '19900101000000000' ORDER BY Data";
            var local = Ambiente.Consulta(Ambiente.BancoLocal("TALRAVEL_4"), sql);
            Assert.Single(local);
            Assert.Equal(local, Ambiente.Consulta(Ambiente.BancoNuvem("TALRAVEL_4"), sql));
        }

        /// <summary>Runs the driver's Config as Principal does, typing nome and id and pressing
        /// Confirmar; returns the text of the message box it showed, or null.</summary>
        static string Configura(Form painel, string alias, string nome, string id, out bool configurado)
        {
            var tipo = painel.GetType().Assembly.GetType("TALRAVEL.Config");
            var config = (Form)Activator.CreateInstance(tipo, painel, alias);
            string mensagem = null;
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    mensagem = (string)Ambiente.Campo(f, "msgbox_text");
                    f.Close();
                }
            };
            config.Shown += delegate
            {
                ((TextBox)Ambiente.Campo(config, "textBoxNome")).Text = nome;
                ((TextBox)Ambiente.Campo(config, "textBoxId")).Text = id;
                // Clicked from the dialog's own loop, as a user would; Confirmar disposes it.
                config.BeginInvoke(new MethodInvoker(() =>
                {
                    timer.Start();
                    ((Button)Ambiente.Campo(config, "buttonConfirma")).PerformClick();
                    timer.Stop();
                    if (!config.IsDisposed) config.Close();
                }));
            };
            config.ShowDialog();
            configurado = (bool)tipo.GetMethod("Configurado").Invoke(config, null);
            return mensagem;
        }

        [Fact]
        public void Config_GravaOIniERecusaCampoVazioIdRepetidoEForaDaFaixa()
        {
            Ambiente.Prepara();
            var painel = Ambiente.CriaPainelNovo("TALRAVEL", "TALRAVEL_5");
            Assert.Null(Configura(painel, "TALRAVEL_5", "Medidor 5", "25", out bool configurado));
            Assert.True(configurado);
            Assert.Equal(new[] { "TALRAVEL", "Energia", "Medidor 5", "25" },
                new[] { "Modelo", "Tipo", "Nome", "Id" }.Select(c => ArquivoIniHelper.LeValor("TALRAVEL_5", c, "")));

            var outro = Ambiente.CriaPainelNovo("TALRAVEL", "TALRAVEL_6");
            Assert.Contains("Preencha", Configura(outro, "TALRAVEL_6", "", "26", out configurado));
            Assert.Contains("Id inserido", Configura(outro, "TALRAVEL_6", "Outro", "25", out configurado));
            Assert.Contains("entre 1 e 247", Configura(outro, "TALRAVEL_6", "Outro", "248", out configurado));
            Assert.False(configurado);
            Assert.Equal("", ArquivoIniHelper.LeValor("TALRAVEL_6", "Nome", ""));
        }
    }
}
