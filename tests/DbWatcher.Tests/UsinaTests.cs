/*
 * Tests the plant object and the ini helper through Ambiente: start-up creation of databases and
 * ini values, moving the Modbus RTU link to another port, refusing unregistered equipment, and ini
 * write, read, list and delete. xUnit builds a new UsinaTests per test, so Ambiente.Prepara runs
 * before each one.
 */
using System;
using System.IO;
using ModbusDevice;
using Testes;
using UsinaLibrary;
using Xunit;

namespace DbWatcher.Tests
{
    public class UsinaTests
    {
        public UsinaTests()
        {
            Ambiente.Prepara();
        }

        [Fact]
        public void InicializaUsina_CriaArquivosEBancosEMantemOsExistentes()
        {
            var banco = Ambiente.LocalAppData + "\\Landevo\\db\\";
            Assert.True(File.Exists(banco + "Geral.fdb"));
            Assert.Equal("502", ArquivoIniHelper.LeValor("Geral", "Porta", ""));
            Assert.Single(Ambiente.Consulta(LocalHelper.StringConexao("Geral").ToString(), "SELECT COUNT(*) FROM Acesso"));

            // Demanda is set to 77 and a row is inserted before InicializaUsina runs again, so the
            // asserts below show that a second start-up keeps existing ini values and rows.
            ArquivoIniHelper.EscreveValor("Geral", "Demanda", "77");
            Ambiente.Executa(Ambiente.BancoOcorrencias, "INSERT INTO Ocorrencias(Data, Id, Dispositivo, Ocorrencia) VALUES('19990101000000000', 1, 'X_1', 5)");
            Ambiente.Usina.InicializaUsina(Ambiente.Usina.Controlador);

            Assert.Equal("77", ArquivoIniHelper.LeValor("Geral", "Demanda", ""));
            Assert.Single(Ambiente.Consulta(Ambiente.BancoOcorrencias, "SELECT * FROM Ocorrencias WHERE Data = '19990101000000000'"));
            // The inserted row is deleted so it does not stay in the database behind
            // Ambiente.BancoOcorrencias.
            Ambiente.Executa(Ambiente.BancoOcorrencias, "DELETE FROM Ocorrencias WHERE Data = '19990101000000000'");
        }

        [Fact]
        public void LinkRTU_AbertoPelaUsinaEMovidoParaOutraPorta()
        {
            Ambiente.Registros("1=42");
            Assert.Equal(42, Ambiente.LeInt(1, 1));

            // The second device holds 43 in register 1, so the value read tells which device Usina
            // is linked to: 42 before the move, 43 after it.
            var tabela = new TabelaRegistros();
            tabela.Define("1=43");
            using (var outro = new Dispositivo(tabela))
            {
                outro.ServeRtu(Ambiente.Pasta + "/COM2");
                Ambiente.Usina.AtualizaParametrosModbus(9600, Ambiente.Pasta + "/COM2");
                Assert.Equal(43, Ambiente.LeInt(1, 1));
            }
            // Moving back after the second device is disposed and reading 42 again shows the link
            // was reopened on the first device.
            Ambiente.Usina.AtualizaParametrosModbus(9600, Ambiente.Porta);
            Assert.Equal(42, Ambiente.LeInt(1, 1));
        }

        [Fact]
        public void LeEquipamento_ForaDaLista_NaoChamaODriver()
        {
            // Both slots are null, and the equipment is never added to Usina.Equipamentos, so
            // LeEquipamento is expected to return false.
            var equipamento = new Equipamento("X_1", "X", "Temperatura", "X", "1", new object[] { null, null });
            Assert.False(Ambiente.Usina.LeEquipamento(equipamento));
        }

        [Fact]
        public void ArquivoIni_EscreveLeListaEApagaSecoes()
        {
            Assert.True(ArquivoIniHelper.EscreveValor("A_1", "Nome", "Um"));
            Assert.True(ArquivoIniHelper.EscreveValor("B_1", "Nome", "Dois"));
            Assert.True(ArquivoIniHelper.EscreveValor("A_1", "Nome", "Um novo"));
            Assert.True(ArquivoIniHelper.EscreveValor("A_1", "Id", "3"));

            Assert.Equal("Um novo", ArquivoIniHelper.LeValor("A_1", "Nome", ""));
            Assert.Equal("3", ArquivoIniHelper.LeValor("A_1", "Id", ""));
            Assert.Equal("-", ArquivoIniHelper.LeValor("A_1", "Slot", "-"));
            var secoes = ArquivoIniHelper.LeSecoes();
            // A_1 stays before B_1 although A_1 was rewritten after B_1 was created.
            Assert.True(Array.IndexOf(secoes, "A_1") < Array.IndexOf(secoes, "B_1"));

            Assert.True(ArquivoIniHelper.DeletaSecao("A_1"));
            // Deleting a section that is already gone returns false.
            Assert.False(ArquivoIniHelper.DeletaSecao("A_1"));
            Assert.Equal("", ArquivoIniHelper.LeValor("A_1", "Nome", ""));
            Assert.Equal("Dois", ArquivoIniHelper.LeValor("B_1", "Nome", ""));
            ArquivoIniHelper.DeletaSecao("B_1");

            // Environment variables are process-wide, so finally restores LocalAppData even if the
            // assert fails.
            Environment.SetEnvironmentVariable("LocalAppData", Ambiente.Pasta + "/inexistente/lad");
            try
            {
                Assert.False(ArquivoIniHelper.EscreveValor("Geral", "X", "1"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("LocalAppData", Ambiente.LocalAppData);
            }
        }
    }
}
