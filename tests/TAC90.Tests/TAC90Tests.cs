/*
 * Runs a TAC90 panel form against simulated registers, calling its members by name through
 * Ambiente. The tests check its three display screens and the disconnected and driverless cases,
 * the single row written after a good read, and the fault-code and 10086 occurrence counts. They
 * also check the copy of local rows to the cloud, including the case where the cloud table is
 * empty, and configuration refusals. Painel resets the environment and loads Valores before each
 * form is created. Tests that stop the device start it again in finally.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Testes;
using UsinaLibrary;
using Xunit;

namespace TAC90.Tests
{
    public class TAC90Tests
    {
        /// <summary>
        /// The GravaRegistro assertion maps these registers. Register 1 is the reference, 3 the
        /// measured value, 5 the difference and 7 the pump value. Register 9 (i32) plus register 11
        /// give the totalizer, 1520 + 0.5 = 1520.5. Register 25 holds the fault code 10123.
        /// </summary>
        static readonly string[] Valores = { "1=f:9.5", "3=f:12.5", "5=f:5.5", "7=f:150.25", "9=i32:1520", "11=f:0.5",
            "13=1280", "25=10123" };

        static Form Painel(string alias, string id)
        {
            Ambiente.Prepara();
            Ambiente.Registros(Valores);
            var painel = Ambiente.CriaPainel("TAC90", alias, "Dosador " + id, id);
            // Reading Handle creates the window handle before any read.
            var handle = painel.Handle; // AtualizaDisplay runs through Invoke
            return painel;
        }

        /// <summary>
        /// Returns the top line, then the bottom line.
        /// </summary>
        static string[] Tela(Form painel) =>
            new[] { ((Label)Ambiente.Campo(painel, "labelCima")).Text, ((Label)Ambiente.Campo(painel, "labelBaixo")).Text };

        [Fact]
        public void LeEquipamento_MostraAsTresTelasESegueOsValores_DesconectadoSemResposta()
        {
            var painel = Painel("TAC90_1", "21");
            Assert.Equal(true, Ambiente.Chama(painel, "LeEquipamento"));
            // The reference 9.5 shows two decimals as "9,50", while the measured 12.5 shows one.
            Assert.Equal(new[] { "Ref >  9,50  t/h", "Med >  12,5  t/h" }, Tela(painel));
            // Three presses go to the difference and pump screen, then the totalizer, then back to
            // the first screen. The pump value 150.25 shows as "150," with no decimals.
            var telas = new[] { new[] { "Dif     5,5   % ", "Bomba  150,   % " }, new[] { "   Totalizador  ", "1520,5 t" },
                new[] { "Ref >  9,50  t/h", "Med >  12,5  t/h" } };
            foreach (var tela in telas)
            {
                Ambiente.Chama(painel, "buttonMenu_Click", null, EventArgs.Empty);
                Assert.Equal(tela, Tela(painel));
            }
            Ambiente.Registros(Valores.Concat(new[] { "3=f:8.25", "5=f:12.5" }).ToArray());
            Ambiente.Chama(painel, "LeEquipamento");
            // 8.25 keeps both decimals as "8,25", where 12.5 showed one.
            Assert.Equal("Med >  8,25  t/h", Tela(painel)[1]);
            // The loop ended on the first screen, so one press reaches the difference screen.
            Ambiente.Chama(painel, "buttonMenu_Click", null, EventArgs.Empty);
            Assert.Equal("Dif    12,5   % ", Tela(painel)[0]);

            Ambiente.ParaDispositivo();
            try
            {
                Assert.Equal(false, Ambiente.Chama(painel, "LeEquipamento"));
                // With no answer the read returns false, the top line shows DESCONECTADO and the
                // bottom line is empty.
                Assert.Equal(new[] { "  DESCONECTADO  ", "" }, Tela(painel));
            }
            finally { Ambiente.IniciaDispositivo(); }

            // The driverless panel reuses alias TAC90_1 and Id 21, and it shows the same
            // disconnected screen.
            var semDriver = Ambiente.SemComunic(() => Painel("TAC90_1", "21"));
            Assert.Equal(false, Ambiente.Chama(semDriver, "LeEquipamento"));
            Assert.Equal(new[] { "  DESCONECTADO  ", "" }, Tela(semDriver));
        }

        [Fact]
        public void GravaRegistro_GravaALeituraSoQuandoConectado()
        {
            var painel = Painel("TAC90_2", "22");
            Ambiente.Chama(painel, "LeEquipamento");
            // Only this tick, which follows a good read, writes a row. The tick after the failed
            // read adds none.
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            Ambiente.ParaDispositivo();
            try
            {
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            }
            finally { Ambiente.IniciaDispositivo(); }
            var linha = Assert.Single(Ambiente.Consulta(Ambiente.BancoLocal("TAC90_2"),
                "SELECT Referencia, Medido, Diferenca, Bomba, Totalizador FROM TAC90_2"));
            // The expected values follow the SELECT column order.
            Assert.Equal(new[] { 9.5, 12.5, 5.5, 150.25, 1520.5 }, linha.Select(Convert.ToDouble));
        }

        [Fact]
        public void GravaOcorrencias_CodigoDoRegistro25Ate30Vezes_10086UmaVezPorCiclo()
        {
            var painel = Painel("TAC90_3", "23");
            // Empties the shared occurrences table so the counts start at zero.
            Ambiente.Executa(Ambiente.BancoOcorrencias, "DELETE FROM Ocorrencias");
            // 31 cycles with code 10123 leave 30 rows.
            for (int i = 0; i < 31; i++)
            {
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "GravaOcorrencias");
                // The driver skips a row in the same millisecond as the last; cycles are a minute apart.
                System.Threading.Thread.Sleep(2);
            }
            Assert.Equal(30, Ambiente.Conta("TAC90_3", 10123));

            // 10000 is no fault code; a cycle without 10123 starts its count again.
            Ambiente.Registros(Valores.Concat(new[] { "25=10000" }).ToArray());
            Ambiente.Chama(painel, "LeEquipamento");
            Ambiente.Chama(painel, "GravaOcorrencias");
            Ambiente.Registros(Valores);
            Ambiente.Chama(painel, "LeEquipamento");
            Ambiente.Chama(painel, "GravaOcorrencias");
            // The 10000 cycle reset the count, so the next 10123 cycle adds row 31.
            Assert.Equal(31, Ambiente.Conta("TAC90_3", 10123));
            Assert.Equal(0, Ambiente.Conta("TAC90_3", 10000));

            Ambiente.ParaDispositivo();
            try
            {
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "LeEquipamento");
                // Two failed reads and one GravaOcorrencias give one 10086 row.
                Ambiente.Chama(painel, "GravaOcorrencias");
            }
            finally { Ambiente.IniciaDispositivo(); }
            Assert.Equal(1, Ambiente.Conta("TAC90_3", 10086));
        }

        [Fact]
        public void UpaRegistros_CopiaAsLeiturasLocaisParaANuvem()
        {
            var painel = Painel("TAC90_4", "24");
            Ambiente.Chama(painel, "LeEquipamento");
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            Ambiente.Chama(painel, "UpaRegistros");
            // Only rows stamped after that Data value are compared, ordered by Data so both tables
            // line up.
            const string sql = "SELECT Data, Referencia, Totalizador FROM TAC90_4 WHERE Data > '19900101000000000' ORDER BY Data";
            var local = Ambiente.Consulta(Ambiente.BancoLocal("TAC90_4"), sql);
            Assert.Single(local);
            Assert.Equal(local, Ambiente.Consulta(Ambiente.BancoNuvem("TAC90_4"), sql));

            // A second reading with reference 10.5 is uploaded, so the cloud ends with 9.5 and
            // then 10.5.
            Ambiente.UpaComEspaco(painel, Valores.Concat(new[] { "1=f:10.5" }).ToArray());
            var nuvem = Ambiente.Consulta(Ambiente.BancoNuvem("TAC90_4"), sql);
            Assert.Equal(new[] { 9.5, 10.5 }, nuvem.Select(l => Convert.ToDouble(l[1])));

            Ambiente.UpaSemToken("TAC90", "TAC90_4", "1");

            // A cloud table without its seed row gives no baseline: nothing is uploaded.
            Ambiente.Executa(Ambiente.BancoNuvem("TAC90_4"), "DELETE FROM TAC90_4");
            // UpaRegistros is called on the object held in the panel's _equipamento field, not on
            // the panel itself.
            Ambiente.Chama(Ambiente.Campo(painel, "_equipamento"), "UpaRegistros");
            // Empty confirms that no row at all reached the cloud table.
            Assert.Empty(Ambiente.Consulta(Ambiente.BancoNuvem("TAC90_4"), "SELECT Data FROM TAC90_4"));
        }

        [Fact]
        public void Config_GravaOIniEditaERecusaVazioEIdRepetido()
        {
            Ambiente.Prepara();
            var painel = Ambiente.CriaPainelNovo("TAC90", "TAC90_5");
            // Configura returns null when the save succeeds, or the refusal text otherwise.
            Assert.Null(Ambiente.Configura(painel, "TAC90_5", "Dosador 5", "25", out bool configurado));
            Assert.True(configurado);
            Assert.Equal(new[] { "TAC90", "Dosagem", "Dosador 5", "25" },
                new[] { "Modelo", "Tipo", "Nome", "Id" }.Select(c => ArquivoIniHelper.LeValor("TAC90_5", c, "")));

            // Saving the same panel again with its own Id 25 is accepted and updates Nome.
            Assert.Null(Ambiente.Configura(painel, "TAC90_5", "Dosador novo", "25", out configurado));
            Assert.True(configurado);
            Assert.Equal("Dosador novo", ArquivoIniHelper.LeValor("TAC90_5", "Nome", ""));

            var outro = Ambiente.CriaPainelNovo("TAC90", "TAC90_6");
            // The refusals in order are: an empty Id, 248 outside 1 to 247, and Id 25 already held
            // by TAC90_5.
            Assert.Contains("Preencha", Ambiente.Configura(outro, "TAC90_6", "Outro", "", out configurado));
            Assert.Contains("entre 1 e 247", Ambiente.Configura(outro, "TAC90_6", "Outro", "248", out configurado));
            Assert.Contains("Id inserido", Ambiente.Configura(outro, "TAC90_6", "Outro", "25", out configurado));
            Assert.False(configurado);
            // None of the refused saves wrote a Nome for TAC90_6.
            Assert.Equal("", ArquivoIniHelper.LeValor("TAC90_6", "Nome", ""));
        }
    }
}
