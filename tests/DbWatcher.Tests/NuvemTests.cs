/*
 * Tests the plant's cloud helpers against a local ServidorNuvem that is started once and kept in
 * static fields, so every test class that calls Garante shares one server. On its first call,
 * Garante writes the server's plant list (token, plant name, access code) and a two-line language
 * file, then starts the server on the port taken from the EnderecoNuvem setting. The tests check
 * the connection check, token reading and login, first-time cloud setup, the upload of new
 * occurrences, plant updates and folder download, each against what ends up on disk or in the
 * databases. ChecaConexao_SegueANuvem stops the shared server and starts a fresh one before it
 * ends.
 */
using System;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Nuvem;
using Testes;
using UsinaLibrary;
using UsinaLibrary.Excecoes;
using Xunit;

namespace DbWatcher.Tests
{
    public class NuvemTests
    {
        private static ServidorNuvem _nuvem;
        private static string _usinas;

        public NuvemTests()
        {
            Garante();
        }

        public static void Garante()
        {
            Ambiente.Prepara();
            // Only the first call writes the files and starts the server; later calls only run
            // Ambiente.Prepara again.
            if (_nuvem == null)
            {
                Directory.CreateDirectory(Ambiente.Pasta + "/nuvem");
                _usinas = Ambiente.Pasta + "/nuvem/usinas.txt";
                File.WriteAllText(_usinas, Ambiente.Token + ";Usina Teste;acesso\n");
                File.WriteAllText(Ambiente.Pasta + "/nuvem/idiomas.txt", "Conectado;Connected\nDesconectado;Disconnected\n");
                _nuvem = IniciaNuvem();
            }
        }

        private static ServidorNuvem IniciaNuvem()
        {
            // The third argument is the root folder that
            // InicializaNuvem_CriaOcorrenciasDaUsinaETrazIdiomas searches for Ocorrencias.fdb,
            // inside a subfolder named by the token.
            var nuvem = new ServidorNuvem(new Uri(ConfigurationManager.AppSettings["EnderecoNuvem"]).Port, _usinas, "/etc/soltenor");
            nuvem.Inicia();
            return nuvem;
        }

        private static string Geral
        {
            get { return LocalHelper.StringConexao("Geral").ToString(); }
        }

        [Fact]
        public void ChecaConexao_SegueANuvem()
        {
            Assert.True(NuvemHelper.ChecaConexao());
            // The restart in finally runs even if the assertion fails, so the tests that follow
            // still find a running server.
            _nuvem.Para();
            try
            {
                Assert.False(NuvemHelper.ChecaConexao());
            }
            finally
            {
                _nuvem = IniciaNuvem();
            }
            Assert.True(NuvemHelper.ChecaConexao());
        }

        [Fact]
        public void ChecaTokensEAutenticaUsina()
        {
            // With no row in Acesso, ChecaTokens throws. Once the INI token and one access row are
            // stored, it returns them as token first, then access code.
            Ambiente.Executa(Geral, "DELETE FROM Acesso");
            Assert.Throws<TokenAcessoNaoEncontradoException>(() => LocalHelper.ChecaTokens());

            ArquivoIniHelper.EscreveValor("Geral", "Token", Ambiente.Token);
            Ambiente.Executa(Geral, "INSERT INTO Acesso VALUES('acesso')");
            var tokens = LocalHelper.ChecaTokens();
            Assert.Equal(new[] { Ambiente.Token, "acesso" }, tokens);

            // The pair matches the line that Garante wrote to usinas.txt, so the server answers
            // with the plant name. A wrong access code and an unknown token raise two different
            // exceptions.
            Assert.Equal("Usina Teste", NuvemHelper.AutenticaUsina(tokens[0], tokens[1]));
            Assert.Throws<ErroLoginException>(() => NuvemHelper.AutenticaUsina(tokens[0], "outro"));
            Assert.Throws<ErroTokenException>(() => NuvemHelper.AutenticaUsina("desconhecido", tokens[1]));
        }

        [Fact]
        public void InicializaNuvem_CriaOcorrenciasDaUsinaETrazIdiomas()
        {
            // Called twice, so the second run meets what the first one created. The language table
            // still holds exactly the two lines of idiomas.txt.
            Ambiente.Usina.InicializaNuvem();
            Ambiente.Usina.InicializaNuvem();

            Assert.True(File.Exists("/etc/soltenor/" + Ambiente.Token + "/Ocorrencias.fdb"));
            // Sorted by key, "Conectado" comes before "Desconectado", so row 0 is the one
            // translated as "Connected".
            var idiomas = Ambiente.Consulta(LocalHelper.StringConexao("Idiomas").ToString(), "SELECT Chave, Texto FROM Idiomas ORDER BY Chave");
            Assert.Equal("Connected", idiomas[0][1]);
            Assert.Equal(2, idiomas.Count);

            // A plant with no token or name cannot be set up in the cloud.
            Assert.Throws<ErroInicializacaoNuvemException>(() => new Usina(null, null).InicializaNuvem());
        }

        [Fact]
        public void UpaDados_CopiaSoAsOcorrenciasNovas()
        {
            NuvemHelper.CriaBancosControlador(Ambiente.Usina);
            var nuvem = string.Format(DadosHelper.GetStringConexao("BancoOcorrenciasNuvem"), Ambiente.Token);
            // Data keys starting with 2000 keep these rows apart from any others; the query and
            // the delete below both rely on that prefix.
            Ambiente.Executa(Ambiente.BancoOcorrencias, "INSERT INTO Ocorrencias(Data, Id, Dispositivo, Ocorrencia) VALUES('20000101000000001', 1, 'X_1', 10086)");
            Ambiente.Executa(Ambiente.BancoOcorrencias, "INSERT INTO Ocorrencias(Data, Id, Dispositivo, Ocorrencia) VALUES('20000101000000002', 2, 'X_2', 10001)");

            // A second upload must not copy the rows again: the cloud holds exactly 2, the second
            // being Ocorrencia 10001. Only the local rows are deleted afterwards.
            NuvemHelper.UpaDados(Ambiente.Usina);
            NuvemHelper.UpaDados(Ambiente.Usina);

            var linhas = Ambiente.Consulta(nuvem, "SELECT Data, Ocorrencia FROM Ocorrencias WHERE Data STARTING WITH '2000' ORDER BY Data");
            Assert.Equal(2, linhas.Count);
            Assert.Equal(10001, linhas[1][1]);
            Ambiente.Executa(Ambiente.BancoOcorrencias, "DELETE FROM Ocorrencias WHERE Data STARTING WITH '2000'");
        }

        [Fact]
        public void AtualizaUsina_GuardaControladorEEquipamentosERecusaTokenErrado()
        {
            var usina = new Usina(Ambiente.Token, "Usina Teste") { Controlador = new Controlador("Controlador Teste") };
            usina.Equipamentos.Add(new Equipamento("MD02_1", "MD02", "TemperaturaUmidade", "Sala", "3", null));

            // Both updates finish through Wait. The server writes controlador.txt and
            // equipamentos.txt in a folder named by the token, with the device stored as five
            // fields; the last constructor argument is left out.
            NuvemHelper.AtualizaControladorUsinaAsync(usina, "acesso").Wait();
            NuvemHelper.AtualizaEquipamentosUsinaAsync(usina, "acesso").Wait();

            var pasta = Ambiente.Pasta + "/nuvem/" + Ambiente.Token + "/";
            Assert.Equal("Controlador Teste", File.ReadAllText(pasta + "controlador.txt"));
            Assert.Equal("MD02_1;MD02;TemperaturaUmidade;Sala;3", File.ReadAllText(pasta + "equipamentos.txt"));

            // Wait wraps the task's failure in an AggregateException, so the specific exception is
            // checked as its inner exception.
            var erro = Assert.Throws<AggregateException>(() => NuvemHelper.AtualizaEquipamentosUsinaAsync(usina, "outro").Wait());
            Assert.IsType<ErroAtualizacaoEquipamentosUsinaException>(erro.InnerException);
        }

        [Fact]
        public void BaixaPasta_GravaOZipDaPastaDaUsina()
        {
            NuvemHelper.CriaBancosControlador(Ambiente.Usina);
            var destino = Ambiente.Pasta + "/backup/";
            Directory.CreateDirectory(destino);

            // The download is expected to arrive as backup_bancos.zip in destino, holding the
            // Ocorrencias.fdb created by CriaBancosControlador.
            NuvemHelper.BaixaPastaAsync(Ambiente.Token, "", destino).Wait();

            using (var zip = ZipFile.OpenRead(destino + "backup_bancos.zip"))
            {
                Assert.Contains(zip.Entries, e => e.FullName == "Ocorrencias.fdb");
            }
        }
    }
}
