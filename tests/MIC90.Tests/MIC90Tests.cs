/*
 * Runs a MIC90 panel form against simulated registers, calling its members by name through
 * Ambiente. The tests check the two-line display, the local row written on the timer, the
 * occurrences it logs, the copy of local rows to the cloud table, and the INI that configuration
 * writes. Each test builds its own panel with Painel, which resets the environment and loads
 * Valores before the form exists, so the first LeEquipamento reads those registers. Tests that
 * stop the simulated device start it again in finally, because later tests use the same device.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Testes;
using UsinaLibrary;
using Xunit;

namespace MIC90.Tests
{
    public class MIC90Tests
    {
        /// <summary>
        /// Entries take the form register=type:value. The assertions show that register 1 feeds the
        /// rate and register 3 the partial. Register 9 (i32) plus register 11 (float) make the
        /// totalizer, so 1200 + 35.5 shows as "1235,5 t". Register 25 holds the fault code.
        /// </summary>
        static readonly string[] Valores = { "1=f:5.3", "3=f:1234.5", "9=i32:1200", "11=f:35.5", "13=256", "25=10020" };

        static Form Painel(string alias, string id)
        {
            Ambiente.Prepara();
            Ambiente.Registros(Valores);
            var painel = Ambiente.CriaPainel("MIC90", alias, "Balança " + id, id);
            // Reading Handle creates the window handle, so Invoke has a window to run on before
            // any read.
            var handle = painel.Handle; // AtualizaDisplay runs through Invoke
            return painel;
        }

        /// <summary>
        /// Returns the top line, then the bottom line.
        /// </summary>
        static string[] Textos(Form painel) =>
            new[] { "labelCima", "labelBaixo" }.Select(l => ((Label)Ambiente.Campo(painel, l)).Text).ToArray();

        [Fact]
        public void LeEquipamento_MostraAsDuasTelasESegueOsValores_DesconectadoSemResposta()
        {
            var painel = Painel("MIC90_1", "21");
            // LeEquipamento returns true when the device answered, and the first screen shows rate
            // and partial with a comma decimal.
            Assert.Equal(true, Ambiente.Chama(painel, "LeEquipamento"));
            Assert.Equal(new[] { "Prd >    5,3 t/h", "Par >  1234,5 ton" }, Textos(painel));
            // One press moves to the totalizer screen; the second press returns to the first
            // screen, so the next read is checked there.
            Ambiente.Chama(painel, "buttonMenu_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "   Totalizador  ", "1235,5 t" }, Textos(painel));
            Ambiente.Chama(painel, "buttonMenu_Click", null, EventArgs.Empty);

            // From 100 t/h the rate loses its decimal; the partial keeps it at every size.
            Ambiente.Registros(Valores.Concat(new[] { "1=f:150.6", "3=f:42" }).ToArray());
            Ambiente.Chama(painel, "LeEquipamento");
            // 150.6 rounds to "151," and keeps its comma, while 42 gains a decimal as "42,0".
            Assert.Equal(new[] { "Prd >   151, t/h", "Par >   42,0 ton" }, Textos(painel));

            Ambiente.ParaDispositivo();
            try
            {
                // A read with no answer returns false and leaves the second line empty.
                Assert.Equal(false, Ambiente.Chama(painel, "LeEquipamento"));
                Assert.Equal(new[] { "  DESCONECTADO  ", "" }, Textos(painel));
            }
            finally { Ambiente.IniciaDispositivo(); }
        }

        [Fact]
        public void GravaRegistro_GravaALeituraSoQuandoConectado()
        {
            var painel = Painel("MIC90_2", "22");
            Ambiente.Chama(painel, "LeEquipamento");
            // This tick follows a good read and writes one row. The later tick follows a failed
            // read, and Single proves that it writes nothing.
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            Ambiente.ParaDispositivo();
            try
            {
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            }
            finally { Ambiente.IniciaDispositivo(); }
            var linha = Assert.Single(Ambiente.Consulta(Ambiente.BancoLocal("MIC90_2"),
                "SELECT Produzido, Parcial, Totalizador FROM MIC90_2"));
            // Casting back to float lets 5.3f match the stored single-precision value even when
            // the column returns it widened to double.
            Assert.Equal(new[] { 5.3f, 1234.5f, 1235.5f }, linha.Select(v => (float)Convert.ToDouble(v)));
        }

        [Fact]
        public void GravaOcorrencias_CodigoDoRegistro25Ate30Vezes_10086UmaVezPorCiclo()
        {
            var painel = Painel("MIC90_3", "23");
            // Empties the shared occurrences table so the counts below start at zero.
            Ambiente.Executa(Ambiente.BancoOcorrencias, "DELETE FROM Ocorrencias");
            // Each of the 31 cycles sees code 10020, yet only 30 rows are kept for it.
            for (int i = 0; i < 31; i++)
            {
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "GravaOcorrencias");
                // The driver skips a row in the same millisecond as the last; cycles are a minute apart.
                System.Threading.Thread.Sleep(2);
            }
            Assert.Equal(30, Ambiente.Conta("MIC90_3", 10020));

            // 10000 is no fault code, and a cycle without 10020 starts its count again.
            Ambiente.Registros(Valores.Concat(new[] { "25=10000" }).ToArray());
            Ambiente.Chama(painel, "LeEquipamento");
            Ambiente.Chama(painel, "GravaOcorrencias");
            Ambiente.Registros(Valores);
            Ambiente.Chama(painel, "LeEquipamento");
            Ambiente.Chama(painel, "GravaOcorrencias");
            // The 10000 cycle reset the count, so the next 10020 cycle adds a 31st row.
            Assert.Equal(31, Ambiente.Conta("MIC90_3", 10020));
            Assert.Equal(0, Ambiente.Conta("MIC90_3", 10000));

            Ambiente.ParaDispositivo();
            try
            {
                // Two failed reads followed by one GravaOcorrencias still give a single 10086 row.
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "GravaOcorrencias");
            }
            finally { Ambiente.IniciaDispositivo(); }
            Assert.Equal(1, Ambiente.Conta("MIC90_3", 10086));
        }

        [Fact]
        public void UpaRegistros_CopiaAsLeiturasLocaisParaANuvem()
        {
            var painel = Painel("MIC90_4", "24");
            // A float and a double that a copy as 7 or 15 digits of text would change.
            Ambiente.Registros(Valores.Concat(new[] { "3=f:400.50793", "11=f:0.4" }).ToArray());
            Ambiente.Chama(painel, "LeEquipamento");
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            Ambiente.Chama(painel, "UpaRegistros");
            // Only rows stamped after that Data value are compared. ORDER BY lines the local and
            // cloud lists up row by row.
            const string sql = "SELECT Data, Produzido, Parcial, Totalizador FROM MIC90_4 WHERE Data > '19900101000000000' ORDER BY Data";
            var local = Ambiente.Consulta(Ambiente.BancoLocal("MIC90_4"), sql);
            Assert.Single(local);
            // Equal compares every column, so the cloud copy must keep Data and each reading
            // exactly.
            Assert.Equal(local, Ambiente.Consulta(Ambiente.BancoNuvem("MIC90_4"), sql));
        }

        [Fact]
        public void Config_GravaOIniEditaERecusaCamposVaziosIdRepetidoEForaDaFaixa()
        {
            Ambiente.Prepara();
            var painel = Ambiente.CriaPainelNovo("MIC90", "MIC90_5");
            // Configura returns null when the save succeeds, or the refusal text otherwise, and
            // reports the outcome in configurado.
            Assert.Null(Ambiente.Configura(painel, "MIC90_5", "Balança 5", "25", out bool configurado));
            Assert.True(configurado);
            Assert.Equal(new[] { "MIC90", "Dosagem", "Balança 5", "25" },
                new[] { "Modelo", "Tipo", "Nome", "Id" }.Select(c => ArquivoIniHelper.LeValor("MIC90_5", c, "")));

            // Saving the same panel again with its own Id 25 is not refused as a duplicate.
            Assert.Null(Ambiente.Configura(painel, "MIC90_5", "Balança nova", "25", out configurado));
            Assert.Equal("Balança nova", ArquivoIniHelper.LeValor("MIC90_5", "Nome", ""));

            var outro = Ambiente.CriaPainelNovo("MIC90", "MIC90_6");
            // The refusals in order are: an empty name, Id 25 already held by MIC90_5, and 248
            // outside 1 to 247.
            Assert.Contains("campos requeridos", Ambiente.Configura(outro, "MIC90_6", "", "26", out configurado));
            Assert.Contains("Id inserido", Ambiente.Configura(outro, "MIC90_6", "Outra", "25", out configurado));
            Assert.Contains("entre 1 e 247", Ambiente.Configura(outro, "MIC90_6", "Outra", "248", out configurado));
            Assert.False(configurado);
            // None of the refused saves wrote a Nome for MIC90_6.
            Assert.Equal("", ArquivoIniHelper.LeValor("MIC90_6", "Nome", ""));
        }
    }
}
