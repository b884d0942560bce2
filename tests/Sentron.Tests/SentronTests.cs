/*
 * Runs a Sentron energy meter panel against simulated registers and, in one test, a real Modbus
 * TCP device served locally. The tests check four display lines across six screens and the OFF
 * display when a read fails, the single local row with seventeen readings, the 10086 occurrence
 * count, the upload to the cloud, and configuration in both RTU and TCP modes. They also check the
 * minimised layout and that removal requires the plant token. Painel resets the environment and
 * loads Valores before creating each form. Mensagem closes any message box a call opens, so the
 * test does not block on it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using ModbusDevice;
using Testes;
using UsinaLibrary;
using Xunit;

namespace Sentron.Tests
{
    public class SentronTests
    {
        /// <summary>
        /// The order of the GravaRegistro assertion maps these registers. Floats at 1 to 5 are U1N
        /// to U3N, 7 to 11 are U12 to U31, and 13 to 17 are I1 to I3. Register 55 is the frequency,
        /// and 63, 65, 67 and 69 are apparent power, active power, reactive power and power factor.
        /// Doubles at 801, 817 and 833 are active, reactive and apparent energy.
        /// </summary>
        static readonly string[] Valores = { "1=f:231.25", "3=f:42.5", "5=f:7.25", "7=f:400.25", "9=f:401.75", "11=f:399.25",
            "13=f:12.5", "15=f:14", "17=f:1.5", "55=f:60", "63=f:5000", "65=f:4500", "67=f:-250", "69=f:0.75",
            "801=d:123456.25", "817=d:2345.75", "833=d:130000" };

        static Form Painel(string alias, string id)
        {
            Ambiente.Prepara();
            Ambiente.Registros(Valores);
            var painel = Ambiente.CriaPainel("Sentron", alias, "Medidor " + id, id);
            // Reading Handle creates the window handle before any read.
            var handle = painel.Handle; // AtualizaDisplay runs through Invoke
            return painel;
        }

        /// <summary>
        /// Returns the four display lines, top to bottom.
        /// </summary>
        static string[] Linhas(Form painel) =>
            new[] { "labelDisplay1", "labelDisplay2", "labelDisplay3", "labelDisplay4" }.Select(l => ((Label)Ambiente.Campo(painel, l)).Text).ToArray();

        /// <summary>
        /// Counts only the 10086 rows for one alias and one Id, taking the single COUNT cell.
        /// </summary>
        static int Conta(string alias, string id) => Convert.ToInt32(Ambiente.Consulta(Ambiente.BancoOcorrencias,
            $"SELECT COUNT(*) FROM Ocorrencias WHERE Dispositivo = '{alias}' AND Ocorrencia = 10086 AND Id = {id}")[0][0]);

        [Fact]
        public void LeEquipamento_MostraCadaTelaESegueOsValores_DesconectadoMostraOFF()
        {
            var painel = Painel("Sentron_1", "21");
            Assert.True(Ambiente.Le(painel));
            // The first screen shows the three line-neutral voltages and leaves line four empty;
            // 231.25 shows as "231" while 7.25 keeps both decimals.
            Assert.Equal(new[] { "231", "42.5", "7.25", "" }, Linhas(painel));
            // Six presses of buttonBaixo show, in turn, line voltages, currents, powers with power
            // factor, frequency, energies, and then the first screen again. The number of decimals
            // varies: 401.75 shows as "402", 1.5 as "1.50", 14 as "14.0" and 2345.75 as "2346".
            var telas = new[] { new[] { "400", "402", "399", "" }, new[] { "12.5", "14.0", "1.50", "" },
                new[] { "5000", "4500", "-250.00", "0.75" }, new[] { "60.0", "", "", "" },
                new[] { "123456", "2346", "130000", "" }, new[] { "231", "42.5", "7.25", "" } };
            foreach (var tela in telas)
            {
                Ambiente.Chama(painel, "buttonBaixo_Click", null, EventArgs.Empty);
                Assert.Equal(tela, Linhas(painel));
            }
            // buttonCima steps back one screen, from the first screen to the energy screen.
            Ambiente.Chama(painel, "buttonCima_Click", null, EventArgs.Empty);
            Assert.Equal(telas[4], Linhas(painel));
            Ambiente.Registros(Valores.Concat(new[] { "801=d:5.5" }).ToArray());
            Ambiente.Chama(painel, "LeEquipamento");
            // The panel stays on the energy screen across the read, and 5.5 shows as "5.50".
            Assert.Equal("5.50", Linhas(painel)[0]);

            Ambiente.ParaDispositivo();
            try
            {
                Assert.Equal(false, Ambiente.Chama(painel, "LeEquipamento"));
                // A failed read returns false and writes OFF on every line.
                Assert.Equal(new[] { "OFF", "OFF", "OFF", "OFF" }, Linhas(painel));
            }
            finally { Ambiente.IniciaDispositivo(); }

            var semDriver = Ambiente.SemComunic(() => Painel("Sentron_11", "31"));
            Assert.Equal(false, Ambiente.Chama(semDriver, "LeEquipamento"));
            // A panel built without the driver shows the same OFF lines.
            Assert.Equal(new[] { "OFF", "OFF", "OFF", "OFF" }, Linhas(semDriver));
        }

        [Fact]
        public void GravaRegistro_GravaALeituraSoQuandoConectado()
        {
            var painel = Painel("Sentron_2", "22");
            Ambiente.Le(painel);
            // This tick follows a good read and writes a row. The tick after the failed read adds
            // nothing, as Single confirms.
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            Ambiente.ParaDispositivo();
            try
            {
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            }
            finally { Ambiente.IniciaDispositivo(); }
            var linha = Assert.Single(Ambiente.Consulta(Ambiente.BancoLocal("Sentron_2"), "SELECT U1N, U2N, U3N, U12, U23, U31, I1, I2, I3, " +
                "PotenciaAp, PotenciaAt, PotenciaR, FP, Frequencia, EnergiaAt, EnergiaR, EnergiaAp FROM Sentron_2"));
            // The expected values follow the SELECT column order, which matches the register order
            // in Valores.
            Assert.Equal(new[] { 231.25, 42.5, 7.25, 400.25, 401.75, 399.25, 12.5, 14, 1.5, 5000, 4500, -250, 0.75, 60, 123456.25, 2345.75, 130000 },
                linha.Select(Convert.ToDouble));
        }

        [Fact]
        public void GravaOcorrencias_10086UmaVezPorCicloAte30Vezes()
        {
            var painel = Painel("Sentron_3", "23");
            // Empties the shared occurrences table so Conta starts at zero.
            Ambiente.Executa(Ambiente.BancoOcorrencias, "DELETE FROM Ocorrencias");
            Ambiente.ParaDispositivo();
            try
            {
                Ambiente.Chama(painel, "LeEquipamento");
                Ambiente.Chama(painel, "LeEquipamento");
                // Two failed reads and one GravaOcorrencias give exactly one 10086 row.
                Ambiente.Chama(painel, "GravaOcorrencias");
                Assert.Equal(1, Conta("Sentron_3", "23"));
                // 30 more disconnected cycles bring the total to 30, not 31, so the 10086 count
                // stops at 30.
                for (int i = 0; i < 30; i++)
                {
                    Ambiente.Chama(painel, "LeEquipamento");
                    Ambiente.Chama(painel, "GravaOcorrencias");
                    // The driver skips a row in the same millisecond as the last; cycles are a minute apart.
                    System.Threading.Thread.Sleep(2);
                }
            }
            finally { Ambiente.IniciaDispositivo(); }
            Assert.Equal(30, Conta("Sentron_3", "23"));
        }

        [Fact]
        public void UpaRegistros_CopiaAsLeiturasLocaisParaANuvem()
        {
            var painel = Painel("Sentron_4", "24");
            Ambiente.Le(painel);
            Ambiente.Chama(painel, "timerRegistro_Tick", null, EventArgs.Empty);
            Ambiente.Chama(painel, "UpaRegistros");
            // The Data filter and ORDER BY line up the local and cloud rows for the comparison.
            const string sql = "SELECT Data, U1N, FP, EnergiaAp FROM Sentron_4 WHERE Data > '19900101000000000' ORDER BY Data";
            var local = Ambiente.Consulta(Ambiente.BancoLocal("Sentron_4"), sql);
            Assert.Single(local);
            Assert.Equal(local, Ambiente.Consulta(Ambiente.BancoNuvem("Sentron_4"), sql));

            // A second reading with U1N 232.5 is uploaded, so the cloud holds 231.25 and then
            // 232.5.
            Ambiente.UpaComEspaco(painel, Valores.Concat(new[] { "1=f:232.5" }).ToArray());
            Assert.Equal(new[] { 231.25, 232.5 }, Ambiente.Consulta(Ambiente.BancoNuvem("Sentron_4"), sql).Select(l => Convert.ToDouble(l[1])));

            Ambiente.UpaSemToken("Sentron", "Sentron_8", "28");
        }

        /// <summary>Runs acao, closing the message boxes it shows; returns the last text, or null.</summary>
        static string Mensagem(Action acao)
        {
            string mensagem = null;
            // A Windows Forms timer raises Tick on the UI thread's message loop. A modal message
            // box runs that loop, so Tick fires while acao is blocked inside it.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += delegate
            {
                // ToList copies the matching forms first, because closing a form changes
                // Application.OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    mensagem = (string)Ambiente.Campo(f, "msgbox_text");
                    f.Close();
                }
            };
            timer.Start();
            try { acao(); } finally { timer.Stop(); }
            return mensagem;
        }

        [Fact]
        public void Config_GravaOIniERecusaIdRepetido()
        {
            Ambiente.Prepara();
            var painel = Ambiente.CriaPainelNovo("Sentron", "Sentron_5");
            // The extra argument selects the RTU radio button, and the Modbus key is written as
            // "RTU".
            Assert.Null(Ambiente.Configura(painel, "Sentron_5", "Medidor 5", "25", out bool configurado, "radioButtonRTU"));
            Assert.True(configurado);
            Assert.Equal(new[] { "Sentron", "Energia", "RTU", "Medidor 5", "25" },
                new[] { "Modelo", "Tipo", "Modbus", "Nome", "Id" }.Select(c => ArquivoIniHelper.LeValor("Sentron_5", c, "")));

            var outro = Ambiente.CriaPainelNovo("Sentron", "Sentron_6");
            Assert.Contains("Id inserido", Ambiente.Configura(outro, "Sentron_6", "Outro", "25", out configurado, "radioButtonRTU"));
            Assert.False(configurado);
            Assert.Equal("", ArquivoIniHelper.LeValor("Sentron_6", "Nome", ""));

            // A non-numeric Id under RTU gets the range message.
            Assert.Contains("entre 1 e 247", Ambiente.Configura(outro, "Sentron_6", "Outro", "A1", out configurado, "radioButtonRTU"));
            Assert.False(configurado);

            // Under TCP the Id is an IP address, stored as text.
            Assert.Null(Ambiente.Configura(painel, "Sentron_5", "Medidor 5", "192.168.0.25", out configurado, "radioButtonTCP"));
            Assert.Equal("192.168.0.25", ArquivoIniHelper.LeValor("Sentron_5", "Id", ""));

            // A different address on the other panel is accepted, and configurado turns true.
            Assert.Null(Ambiente.Configura(outro, "Sentron_6", "Outro", "192.168.1.25", out configurado, "radioButtonTCP"));
            Assert.True(configurado);
        }

        [Fact]
        public void Config_DeRTUParaTCP_LeOMedidorNoEnderecoEPortaDoIni()
        {
            Ambiente.Prepara();
            var tabela = new TabelaRegistros();
            tabela.Define("1=f:127.25");
            var dispositivo = new Dispositivo(tabela);
            int porta = 16080;
            // Ports are tried upward from 16080. The when filter lets SocketException escape once
            // porta reaches 16099, so at most 20 ports are tried.
            for (; ; porta++)
            {
                try { dispositivo.ServeTcp(porta); break; }
                catch (SocketException) when (porta < 16099) { }
            }
            try
            {
                // Geral/Porta tells the panel which TCP port to use; finally writes 502 back so
                // later tests see it.
                ArquivoIniHelper.EscreveValor("Geral", "Porta", porta.ToString());
                Ambiente.Registros(Valores);
                var painel = Ambiente.CriaPainelNovo("Sentron", "Sentron_7");
                var handle = painel.Handle;
                Assert.Null(Ambiente.Configura(painel, "Sentron_7", "Medidor 7", "27", out bool configurado, "radioButtonRTU"));
                // Under RTU the panel still reads the shared simulated registers, so line one
                // shows 231 from Valores.
                Assert.True(Ambiente.Le(painel));
                Assert.Equal("231", Linhas(painel)[0]);

                // Switching the same panel to TCP makes it read the local device, whose register 1
                // holds 127.25, shown as "127".
                Assert.Null(Ambiente.Configura(painel, "Sentron_7", "Medidor 7", "127.0.0.1", out configurado, "radioButtonTCP"));
                Assert.Equal("TCP", ArquivoIniHelper.LeValor("Sentron_7", "Modbus", ""));
                Assert.True(Ambiente.Le(painel));
                Assert.Equal("127", Linhas(painel)[0]);

                Ambiente.Executa(Ambiente.BancoOcorrencias, "DELETE FROM Ocorrencias");
                // Stopping the device now makes the next read fail.
                dispositivo.Para();
                Assert.Equal(false, Ambiente.Chama(painel, "LeEquipamento"));
                Assert.Equal("OFF", Linhas(painel)[0]);
                Ambiente.Chama(painel, "GravaOcorrencias");
                // The 10086 row is counted under Id 1, not under the address text.
                Assert.Equal(1, Conta("Sentron_7", "1"));
            }
            finally { dispositivo.Para(); ArquivoIniHelper.EscreveValor("Geral", "Porta", "502"); }
        }

        [Fact]
        public void Minimiza_MostraSoAPrimeiraLinhaESegueLendo()
        {
            var painel = Painel("Sentron_9", "29");
            // Minimiza shrinks the form to 130 by 36, and the first line fills it from the corner.
            Ambiente.Chama(painel, "Minimiza");
            var linha1 = (Label)Ambiente.Campo(painel, "labelDisplay1");
            Assert.Equal(new Size(130, 36), painel.Size);
            Assert.Equal(new Rectangle(0, 0, 130, 36), linha1.Bounds);
            // The panel keeps reading while minimised, and the first line still updates.
            Assert.True(Ambiente.Le(painel));
            Assert.Equal("231", linha1.Text);
            Ambiente.Chama(painel, "Maximiza");
            // Maximiza restores the form to 198 by 198.
            Assert.Equal(new Size(198, 198), painel.Size);
        }

        [Fact]
        public void ExcluiEquipamento_SoComOTokenDaUsina()
        {
            Ambiente.Prepara();
            var painel = Ambiente.CriaPainelNovo("Sentron", "Sentron_10");
            Assert.Null(Ambiente.Configura(painel, "Sentron_10", "Medidor 10", "30", out bool configurado, "radioButtonRTU"));
            // Slot 0 and the Equipamento entry in the plant's list set up the panel so it can be
            // removed.
            ArquivoIniHelper.EscreveValor("Sentron_10", "Slot", "0");
            Ambiente.Usina.Equipamentos.Add(new UsinaLibrary.Equipamento("Sentron_10", "Sentron", "Energia", "Medidor 10", "30", new object[] { painel.GetType(), painel }));
            // A wrong token shows "Token incorreto." and leaves the INI section in place.
            Assert.Equal("Token incorreto.", Mensagem(() => Ambiente.Chama(painel, "ExcluiEquipamento", "XXXX")));
            Assert.Equal("Medidor 10", ArquivoIniHelper.LeValor("Sentron_10", "Nome", ""));
            // With Ambiente.Token the removal goes ahead, and Nome reads back empty.
            Ambiente.Chama(painel, "ExcluiEquipamento", Ambiente.Token);
            Assert.Equal("", ArquivoIniHelper.LeValor("Sentron_10", "Nome", ""));
        }
    }
}
