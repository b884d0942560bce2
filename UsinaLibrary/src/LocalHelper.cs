using System;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using UsinaLibrary.Excecoes;

namespace UsinaLibrary
{
    /// <summary>
    /// Local folders, INI file and databases under %LocalAppData%\Landevo, on the local Firebird
    /// server.
    /// </summary>
    public static class LocalHelper
    {
        private static string Pasta()
        {
            return Environment.GetEnvironmentVariable("LocalAppData") + "\\Landevo";
        }

        public static void CriaDiretorios()
        {
            Directory.CreateDirectory(Pasta() + "\\drv");
            Directory.CreateDirectory(Pasta() + "\\cfg\\DbWatcher");
            Directory.CreateDirectory(Pasta() + "\\db");
            Directory.CreateDirectory(Pasta() + "\\res");
        }

        /// <summary>
        /// Writes the [Geral] keys that the program and the drivers read there. Baudrate and
        /// PortaSerial stay empty until Config sets them; Porta is the Modbus TCP port.
        /// </summary>
        public static void CriaArquivoIni()
        {
            File.WriteAllLines(ArquivoIniHelper.CaminhoArquivo(), new string[]
            {
                "[Geral]", "Baudrate=", "PortaSerial=", "Demanda=", "Porta=502", "X=", "Y="
            });
        }

        public static FbConnectionStringBuilder StringConexao(string nome)
        {
            var fbConnection = new FbConnectionStringBuilder();
            fbConnection.DataSource = "localhost";
            fbConnection.UserID = "SYSDBA";
            fbConnection.Password = "masterkey";
            fbConnection.Database = Pasta() + "\\db\\" + nome + ".fdb";
            fbConnection.ServerType = FbServerType.Default;
            return fbConnection;
        }

        /// <summary>
        /// Creates db\&lt;nome&gt;.fdb with one table per name, each with the given columns.
        /// </summary>
        public static void CriaBanco(string nome, string[] tabelas, string colunas)
        {
            var fbConnection = StringConexao(nome);
            FbConnection.CreateDatabase(fbConnection.ToString(), 4096, true, false);

            using (var conexao = new FbConnection(fbConnection.ToString()))
            {
                conexao.Open();
                foreach (var tabela in tabelas)
                {
                    using (var cmd = new FbCommand("CREATE TABLE " + tabela + "(" + colunas + ")", conexao))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// [0] is the plant token kept in the INI's [Geral] section, [1] the access token kept in
        /// Geral.fdb's Acesso table.
        /// </summary>
        public static string[] ChecaTokens()
        {
            var token = ArquivoIniHelper.LeValor("Geral", "Token", "");
            string tokenAcesso = null;

            using (var conexao = new FbConnection(StringConexao("Geral").ToString()))
            {
                conexao.Open();
                using (var cmd = new FbCommand("SELECT FIRST 1 Access_Token FROM Acesso", conexao))
                {
                    tokenAcesso = cmd.ExecuteScalar() as string;
                }
            }

            if (string.IsNullOrEmpty(tokenAcesso))
            {
                throw new TokenAcessoNaoEncontradoException("Nenhum token de acesso armazenado.");
            }
            return new string[] { token, tokenAcesso };
        }
    }
}
