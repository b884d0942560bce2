/*
 * Runs a MIC92 panel form against simulated registers, calling its members by name through
 * Ambiente. The tests cover its four display screens and the disconnected and driverless cases,
 * the single row written after a good read, the fault-code and 10086 occurrence counts, the upload
 * of local rows to the cloud, and the INI written by configuration. Painel resets the environment
 * and loads Valores before creating each panel, so every test starts from the same register set.
 * Any test that stops the device starts it again in finally.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Testes;
using UsinaLibrary;
using Xunit;

namespace MIC92.Tests
{
    public class MIC92Tests
    {
        // The float 12.5 at 27 has a zero low word, so the total additive read at 28 is register 29.
        static readonly string[] Valores = { "1=f:5.5", "3=f:142.5", "5=i32:1000", "7=f:0.5", "11=f:1.25",
            "13=1280", "25=10012", "27=f:12.5", "29=300", "30=f:0.5" };

        static Form Painel(string alias, string id)
        {
            Ambiente.Prepara();
            Ambiente.Registros(Valores);
            var painel = Ambiente.CriaPainel("MIC92", alias, "Dosador " + id, id);
            // Reading Handle creates the window handle before any read.
            var handle = painel.Handle; // AtualizaDisplay runs through Invoke
            return painel;
        }

        /// <summary>
        /// Fetches a label by its field name and returns its text.
        /// </summary>
        static string Texto(Form painel, string label) => ((Label)Ambiente.Campo(painel, label)).Text;

        [Fact]
        public void LeEquipamento_MostraCadaTelaESegueOsValores_DesconectadoSemResposta()
        {
            var painel = Painel("MIC92_1", "11");
            Assert.Equal(true, Ambiente.Chama(painel, "LeEquipamento"));
            Assert.Equal("Prd >    5,5 t/h", Texto(painel, "labelCima"));
            Assert.Equal("Parc>  142,5   t", Texto(painel, "labelBaixo"));
            // Each press moves one screen forward, and the fourth press brings back the first. The
            // product partial shows one decimal, "142,5", while the additive partial shows two,
            // "1,25".
            var telas = new[] { new[] { "Adt >   12,5 %  ", "Parc>    1,25  t" }, new[] { "   Total  Prod  ", "1000,5 t" },
                new[] { "   Total  ADT   ", "300,5 t" }, new[] { "Prd >    5,5 t/h", "Parc>  142,5   t" } };
            foreach (var tela in telas)
            {
                Ambiente.Chama(painel, "buttonMenu_Click", null, EventArgs.Empty);
                Assert.Equal(tela, new[] { Texto(painel, "labelCima"), Texto(painel, "labelBaixo") });
            }
            // The appended "1=" entry takes effect, as the next assertion shows: the rate reads
            // 55.5.
            Ambiente.Registros(Valores.Concat(new[] { "1=f:55.5" }).ToArray());
            Ambiente.Chama(painel, "LeEquipamento");
            Assert.Equal("Prd >   55,5 t/h", Texto(painel, "labelCima"));

            Ambiente.ParaDispositivo();
            try
            {
                // With the device stopped, the read returns false, the top line shows DESCONECTADO
                // and the bottom line is empty.
                Assert.Equal(false, Ambiente.Chama(painel, "LeEquipamento"));
                Assert.Equal("  DESCONECTADO  ", Texto(painel, "labelCima"));
                Assert.Equal("", Texto(painel, "labelBaixo"));
            }
            finally { Ambiente.IniciaDispositivo(); }

            // Without Comunic.dll the read fails as one that got no answer.
            var semDriver = Ambiente.SemComunic(() => Painel("MIC92_7", "17"));
            // The driverless panel fails the same way, returning false and showing the
            // disconnected text.
            Assert.Equal(false, Ambiente.Chama(semDriver, "LeEquipamento"));
            Assert.Equal("  DESCONECTADO  ", Texto(semDriver, "labelCima"));
        }

        [Fact]
        public void GravaRegistro_GravaALeituraSoQuandoConectado()
        {
            var painel = Painel("MIC92_2", "12");
            Ambiente.Chama(painel, "LeEquipamento");
            // Only this tick, which follows a good read, writes a row. The tick after the failed
            // read adds none, as Single confirms.
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            Ambiente.ParaDispositivo();
            try
            {
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            }
            finally { Ambiente.IniciaDispositivo(); }
            var linha = Assert.Single(Ambiente.Consulta(Ambiente.BancoLocal("MIC92_2"),
                "SELECT Produzido, ParcialPrd, Aditivo, ParcialAdt, TotalPrd, TotalAdt FROM MIC92_2"));
            // The expected values follow the SELECT column order: rate, product partial, additive,
            // additive partial, and both totals.
            Assert.Equal(new[] { 5.5, 142.5, 12.5, 1.25, 1000.5, 300.5 }, linha.Select(Convert.ToDouble));
        }

        [Fact]
        public void GravaOcorrencias_CodigoDoRegistro25Ate30Vezes_10086UmaVezPorCiclo()
        {
            var painel = Painel("MIC92_3", "13");
            // 31 cycles with code 10012 leave 30 rows.
            for (int i = 0; i < 31; i++)
            {
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "GravaOcorrencias");
                // Cycles are a minute apart in the program.
                System.Threading.Thread.Sleep(2);
            }
            Assert.Equal(30, Ambiente.Conta("MIC92_3", 10012));

            // 10000 is no fault code; a cycle without 10012 starts its count again.
            Ambiente.Registros(Valores.Concat(new[] { "25=10000" }).ToArray());
            Ambiente.Chama(painel, "LeEquipamento");
            Ambiente.Chama(painel, "GravaOcorrencias");
            Ambiente.Registros(Valores);
            Ambiente.Chama(painel, "LeEquipamento");
            Ambiente.Chama(painel, "GravaOcorrencias");
            // The 10000 cycle reset the count, so the following 10012 cycle adds row 31.
            Assert.Equal(31, Ambiente.Conta("MIC92_3", 10012));
            // 10000 is never written as an occurrence.
            Assert.Equal(0, Ambiente.Conta("MIC92_3", 10000));

            Ambiente.ParaDispositivo();
            try
            {
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "LeEquipamento");
                // Two failed reads and one GravaOcorrencias give one 10086 row.
                Ambiente.Chama(painel, "GravaOcorrencias");
            }
            finally { Ambiente.IniciaDispositivo(); }
            Assert.Equal(1, Ambiente.Conta("MIC92_3", 10086));
        }

        [Fact]
        public void UpaRegistros_CopiaAsLeiturasLocaisParaANuvem()
        {
            var painel = Painel("MIC92_4", "14");
            Ambiente.Chama(painel, "LeEquipamento");
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            Ambiente.Chama(painel, "UpaRegistros");
            // Only rows stamped after that Data value are compared, and they are ordered by Data
            // so both tables line up.
            const string sql = "SELECT Data, Produzido, TotalAdt FROM MIC92_4 WHERE Data > '19900101000000000' ORDER BY Data";
            var local = Ambiente.Consulta(Ambiente.BancoLocal("MIC92_4"), sql);
            Assert.Single(local);
            Assert.Equal(local, Ambiente.Consulta(Ambiente.BancoNuvem("MIC92_4"), sql));

            // A second reading with rate 55.5 is uploaded, so the cloud ends with 5.5 and then
            // 55.5.
            Ambiente.UpaComEspaco(painel, Valores.Concat(new[] { "1=f:55.5" }).ToArray());
            Assert.Equal(new[] { 5.5, 55.5 }, Ambiente.Consulta(Ambiente.BancoNuvem("MIC92_4"), sql).Select(l => Convert.ToDouble(l[1])));

            Ambiente.UpaSemToken("MIC92", "MIC92_8", "18");
        }

        [Fact]
        public void Config_GravaOIniEditaERecusaIdRepetido()
        {
            Ambiente.Prepara();
            var painel = Ambiente.CriaPainelNovo("MIC92", "MIC92_5");
            Assert.Null(Ambiente.Configura(painel, "MIC92_5", "Dosador 5", "15", out bool configurado));
            Assert.True(configurado);
            Assert.Equal(new[] { "MIC92", "Dosagem", "Dosador 5", "15" },
                new[] { "Modelo", "Tipo", "Nome", "Id" }.Select(c => ArquivoIniHelper.LeValor("MIC92_5", c, "")));

            // Saving the same panel again with its own Id 15 is accepted.
            Assert.Null(Ambiente.Configura(painel, "MIC92_5", "Dosador novo", "15", out configurado));
            Assert.True(configurado);
            Assert.Equal("Dosador novo", ArquivoIniHelper.LeValor("MIC92_5", "Nome", ""));

            var outro = Ambiente.CriaPainelNovo("MIC92", "MIC92_6");
            // Id 15 is already held by MIC92_5, so the other panel is refused and writes no Nome.
            Assert.Contains("Id inserido", Ambiente.Configura(outro, "MIC92_6", "Outro", "15", out configurado));
            Assert.False(configurado);
            Assert.Equal("", ArquivoIniHelper.LeValor("MIC92_6", "Nome", ""));
        }
    }
}
