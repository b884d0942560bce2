/*
 * Drives the TALRAVEL meter panel against served register values, with entries written as
 * number=type:value. Each test builds a panel through Painel, which prepares the environment and
 * loads the shared Valores list. It then invokes the panel's private methods and handlers by name.
 * Finally it checks the five display lines, the local and cloud rows, the occurrence count or the
 * ini section. When a list repeats a register, the later entry wins.
 */
using System;
using System.Linq;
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

        /// <summary>
        /// Ambiente.Prepara runs before the register list is loaded, so every panel here starts
        /// from the same Valores.
        /// </summary>
        static Form Painel(string alias, string id)
        {
            Ambiente.Prepara();
            Ambiente.Registros(Valores);
            var painel = Ambiente.CriaPainel("TALRAVEL", alias, "Medidor " + id, id);
            var handle = painel.Handle; // AtualizaDisplay runs through Invoke
            return painel;
        }

        /// <summary>
        /// Index 0 is the top line of whichever screen is showing, read from labelDisplay1 through
        /// labelDisplay5 in order.
        /// </summary>
        static string[] Linhas(Form painel) =>
            Enumerable.Range(1, 5).Select(i => ((Label)Ambiente.Campo(painel, "labelDisplay" + i)).Text).ToArray();

        /// <summary>
        /// A screen button is pressed by calling its click handler directly with no sender.
        /// </summary>
        static void Tela(Form painel, string botao) => Ambiente.Chama(painel, botao + "_Click", null, EventArgs.Empty);

        [Fact]
        public void LeEquipamento_MostraAsTelasESegueOsValores_OffSemResposta()
        {
            var painel = Painel("TALRAVEL_1", "21");
            Assert.Equal(true, Ambiente.Chama(painel, "LeEquipamento"));
            // The expected text keeps three significant digits: 229.75 shows as 230, 12.375 as
            // 12.4, 0.5 as 0.50 and 60 as 60.0.
            Assert.Equal(new[] { "230", "5.25", "12.4", "0.50", "60.0" }, Linhas(painel));
            Tela(painel, "buttonBaixo");
            Assert.Equal(new[] { "397", "7.50", "0.00", "0.00", "60.0" }, Linhas(painel));
            // Cima from the second screen returns to the first, and a second Cima wraps round to a
            // third screen whose last two lines are blank.
            Tela(painel, "buttonCima");
            Tela(painel, "buttonCima");
            Assert.Equal(new[] { "2.50", "0.00", "150", "", "" }, Linhas(painel));
            // Baixo from the third screen wraps back to the first, which is why the next check
            // reads register 0 on the top line.
            Tela(painel, "buttonBaixo");

            // The appended 0=f:9.5 follows the original 229.75 and overrides it, so the top line
            // becomes 9.50.
            Ambiente.Registros(Valores.Concat(new[] { "0=f:9.5" }).ToArray());
            Ambiente.Chama(painel, "LeEquipamento");
            Assert.Equal("9.50", Linhas(painel)[0]);

            // With the device stopped the read fails and every line shows OFF. The finally
            // restarts the device even if an assert throws, so the later reads work.
            Ambiente.ParaDispositivo();
            try
            {
                Assert.Equal(false, Ambiente.Chama(painel, "LeEquipamento"));
                Assert.All(Linhas(painel), l => Assert.Equal("OFF", l));
            }
            finally { Ambiente.IniciaDispositivo(); }
            // The register list set above still applies after the restart, so the OFF state clears
            // and 9.50 returns.
            Ambiente.Le(painel);
            Assert.Equal("9.50", Linhas(painel)[0]);

            // A panel built without its communication driver fails the read and shows OFF, just
            // like a stopped device.
            var semDriver = Ambiente.SemComunic(() => Painel("TALRAVEL_1", "21"));
            Assert.Equal(false, Ambiente.Chama(semDriver, "LeEquipamento"));
            Assert.All(Linhas(semDriver), l => Assert.Equal("OFF", l));
        }

        [Fact]
        public void GravaRegistro_GravaALeituraComAsEnergiasDe32Bits()
        {
            var painel = Painel("TALRAVEL_2", "22");
            Ambiente.Chama(painel, "LeEquipamento");
            // The tick stores the last read at full precision, not the rounded display: U1N, U2N
            // and U3N take registers 0, 20 and 40; U12 and U23 take 2 and 22; Frequencia takes 74.
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            var linha = Assert.Single(Ambiente.Consulta(Ambiente.BancoLocal("TALRAVEL_2"),
                "SELECT U1N, U2N, U3N, U12, U23, Frequencia, EnergiaAt, EnergiaR, EnergiaAp FROM TALRAVEL_2"));
            // EnergiaAt and EnergiaR come from the 32-bit registers 470 and 474, and 74000 is
            // sqrt(70000² + 24000²).
            Assert.Equal(new[] { 229.75, 5.25, 12.375, 397, 7.5, 60, 70000, -24000, 74000 }, linha.Select(Convert.ToDouble));
        }

        [Fact]
        public void GravaOcorrencias_EnergiaComOSentinelaDeLeInt32_10086Ate30Vezes()
        {
            var painel = Painel("TALRAVEL_3", "23");
            // Clearing the table first keeps rows from earlier runs out of the count.
            Ambiente.Executa(Ambiente.BancoOcorrencias, "DELETE FROM Ocorrencias");
            // int.MinValue is what LeInt32 returns for a failed read; served here, only the energy
            // read fails while the floats before it are read.
            Ambiente.Registros(Valores.Concat(new[] { "474=i32:-2147483648" }).ToArray());
            // Thirty-one cycles against an expected 30 rows show that occurrence writes for this
            // device and code stop at 30.
            for (int i = 0; i < 31; i++)
            {
                Assert.Equal(false, Ambiente.Chama(painel, "LeEquipamento"));
                Ambiente.Chama(painel, "GravaOcorrencias");
                // The driver skips a row in the same millisecond as the last; cycles are a minute apart.
                System.Threading.Thread.Sleep(2);
            }
            // A failed energy read alone is enough to turn the display to OFF.
            Assert.Equal("OFF", Linhas(painel)[0]);
            Assert.Equal(30, Ambiente.Conta("TALRAVEL_3", 10086));
        }

        [Fact]
        public void UpaRegistros_CopiaAsLeiturasLocaisParaANuvem()
        {
            var painel = Painel("TALRAVEL_4", "24");
            Ambiente.Chama(painel, "LeEquipamento");
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            Ambiente.Chama(painel, "UpaRegistros");
            // Both databases are queried with the same date bound and order, so the two result
            // lists can be compared row by row.
            const string sql = "SELECT Data, U1N, EnergiaAt, EnergiaAp FROM TALRAVEL_4 WHERE Data > '19900101000000000' ORDER BY Data";
            var local = Ambiente.Consulta(Ambiente.BancoLocal("TALRAVEL_4"), sql);
            Assert.Single(local);
            Assert.Equal(local, Ambiente.Consulta(Ambiente.BancoNuvem("TALRAVEL_4"), sql));

            // A second reading with register 0 at 231.5 is uploaded afterwards. The cloud then
            // holds both rows in date order, and the first row appears only once.
            Ambiente.UpaComEspaco(painel, Valores.Concat(new[] { "0=f:231.5" }).ToArray());
            var nuvem = Ambiente.Consulta(Ambiente.BancoNuvem("TALRAVEL_4"), sql);
            Assert.Equal(new[] { 229.75, 231.5 }, nuvem.Select(l => Convert.ToDouble(l[1])));
        }

        [Fact]
        public void Config_GravaOIniERecusaCampoVazioIdRepetidoEForaDaFaixa()
        {
            Ambiente.Prepara();
            var painel = Ambiente.CriaPainelNovo("TALRAVEL", "TALRAVEL_5");
            // On success Configura returns null, sets configurado and writes Modelo and Tipo
            // besides the entered Nome and Id.
            Assert.Null(Ambiente.Configura(painel, "TALRAVEL_5", "Medidor 5", "25", out bool configurado));
            Assert.True(configurado);
            Assert.Equal(new[] { "TALRAVEL", "Energia", "Medidor 5", "25" },
                new[] { "Modelo", "Tipo", "Nome", "Id" }.Select(c => ArquivoIniHelper.LeValor("TALRAVEL_5", c, "")));

            var outro = Ambiente.CriaPainelNovo("TALRAVEL", "TALRAVEL_6");
            // Three rejections follow: an empty Nome, Id 25 already taken by TALRAVEL_5, and 248
            // outside the 1 to 247 range. Each returns a message containing the given text.
            Assert.Contains("Preencha", Ambiente.Configura(outro, "TALRAVEL_6", "", "26", out configurado));
            Assert.Contains("Id inserido", Ambiente.Configura(outro, "TALRAVEL_6", "Outro", "25", out configurado));
            Assert.Contains("entre 1 e 247", Ambiente.Configura(outro, "TALRAVEL_6", "Outro", "248", out configurado));
            // After rejections only, the flag stays false and no Nome is written to the TALRAVEL_6
            // section.
            Assert.False(configurado);
            Assert.Equal("", ArquivoIniHelper.LeValor("TALRAVEL_6", "Nome", ""));
        }
    }
}
