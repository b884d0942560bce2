using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using FirebirdSql.Data.FirebirdClient;
using UsinaLibrary.Excecoes;

namespace UsinaLibrary
{
    /// <summary>
    /// The cloud: its HTTP side (address in the program's configuration, key EnderecoNuvem) and
    /// its Firebird server, whose plant databases live in one folder per token.
    /// </summary>
    public static class NuvemHelper
    {
        private static readonly HttpClient _cliente = new HttpClient();

        private static string Endereco(string caminho)
        {
            return ConfigurationManager.AppSettings["EnderecoNuvem"].TrimEnd('/') + "/" + caminho;
        }

        public static bool ChecaConexao()
        {
            try
            {
                var requisicao = WebRequest.Create(Endereco("status"));
                requisicao.Timeout = 2000;
                using (var resposta = (HttpWebResponse)requisicao.GetResponse())
                {
                    return resposta.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends the stored tokens and returns the plant's name.
        /// </summary>
        public static string AutenticaUsina(string token, string tokenAcesso)
        {
            var resposta = _cliente.PostAsync(Endereco("login"), new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "token", token }, { "tokenAcesso", tokenAcesso }
            })).Result;

            if (resposta.StatusCode == HttpStatusCode.Unauthorized)
                throw new ErroLoginException("Token de acesso recusado pela nuvem.");
            if (resposta.StatusCode == HttpStatusCode.NotFound)
                throw new ErroTokenException("Token da usina desconhecido pela nuvem.");
            resposta.EnsureSuccessStatusCode();

            return resposta.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Creates the plant's cloud Ocorrencias database when it is missing.
        /// </summary>
        public static void CriaBancosControlador(Usina usina)
        {
            if (string.IsNullOrEmpty(usina.Token))
                throw new InvalidOperationException("Usina sem token.");

            var conexao = string.Format(DadosHelper.GetStringConexao("BancoOcorrenciasNuvem"), usina.Token);
            try
            {
                using (var banco = new FbConnection(conexao))
                {
                    banco.Open();
                }
            }
            catch (FbException)
            {
                FbConnection.CreateDatabase(conexao, 4096, true, false);
                using (var banco = new FbConnection(conexao))
                {
                    banco.Open();
                    using (var cmd = new FbCommand("CREATE TABLE Ocorrencias(Data varchar(25) not null primary key, Id int, Dispositivo varchar(25) not null, Ocorrencia int not null)", banco))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the local Idiomas table with the cloud's, one "Chave;Texto" line per row.
        /// </summary>
        public static void AtualizaBancoIdiomas()
        {
            var linhas = _cliente.GetStringAsync(Endereco("idiomas")).Result
                .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

            var conexao = LocalHelper.StringConexao("Idiomas");
            if (!File.Exists(conexao.Database))
            {
                LocalHelper.CriaBanco("Idiomas", new string[] { "Idiomas" }, "Chave varchar(50) not null primary key, Texto varchar(500)");
            }

            using (var banco = new FbConnection(conexao.ToString()))
            {
                banco.Open();
                using (var transacao = banco.BeginTransaction())
                {
                    new FbCommand("DELETE FROM Idiomas", banco, transacao).ExecuteNonQuery();
                    foreach (var linha in linhas)
                    {
                        var partes = linha.TrimEnd('\r').Split(new[] { ';' }, 2);
                        using (var cmd = new FbCommand("INSERT INTO Idiomas(Chave, Texto) VALUES(@chave, @texto)", banco, transacao))
                        {
                            cmd.Parameters.AddWithValue("chave", partes[0]);
                            cmd.Parameters.AddWithValue("texto", partes.Length > 1 ? partes[1] : "");
                            cmd.ExecuteNonQuery();
                        }
                    }
                    transacao.Commit();
                }
            }
        }

        /// <summary>
        /// Each driver copies its own new readings; then the plant's Ocorrencias rows newer than
        /// the newest cloud row are copied.
        /// </summary>
        public static void UpaDados(Usina usina)
        {
            foreach (var equipamento in usina.Equipamentos)
            {
                try
                {
                    (equipamento.Driver[0] as Type).InvokeMember("UpaRegistros", BindingFlags.InvokeMethod, null, equipamento.Driver[1], null);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            using (var nuvem = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoOcorrenciasNuvem"), usina.Token)))
            using (var local = new FbConnection(string.Format(DadosHelper.GetStringConexao("BancoOcorrenciasLocal"), Environment.GetEnvironmentVariable("LocalAppData"))))
            {
                nuvem.Open();
                local.Open();

                var ultima = new FbCommand("SELECT MAX(Data) FROM Ocorrencias", nuvem).ExecuteScalar() as string ?? "";

                using (var leitura = new FbCommand("SELECT Data, Id, Dispositivo, Ocorrencia FROM Ocorrencias WHERE Data > @ultima ORDER BY Data", local))
                {
                    leitura.Parameters.AddWithValue("ultima", ultima);
                    using (var reader = leitura.ExecuteReader())
                    using (var transacao = nuvem.BeginTransaction())
                    {
                        while (reader.Read())
                        {
                            using (var cmd = new FbCommand("INSERT INTO Ocorrencias(Data, Id, Dispositivo, Ocorrencia) VALUES(@data, @id, @dispositivo, @ocorrencia)", nuvem, transacao))
                            {
                                cmd.Parameters.AddWithValue("data", reader["Data"]);
                                cmd.Parameters.AddWithValue("id", reader["Id"]);
                                cmd.Parameters.AddWithValue("dispositivo", reader["Dispositivo"]);
                                cmd.Parameters.AddWithValue("ocorrencia", reader["Ocorrencia"]);
                                cmd.ExecuteNonQuery();
                            }
                        }
                        transacao.Commit();
                    }
                }
            }
        }

        public static async Task AtualizaControladorUsinaAsync(Usina usina, string tokenAcesso)
        {
            var resposta = await _cliente.PostAsync(Endereco("controlador"), new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "token", usina.Token }, { "tokenAcesso", tokenAcesso }, { "nome", usina.Controlador?.Nome ?? "" }
            }));
            resposta.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Sends one "Alias;Modelo;Tipo;Nome;Id" line per device.
        /// </summary>
        public static async Task AtualizaEquipamentosUsinaAsync(Usina usina, string tokenAcesso)
        {
            try
            {
                var linhas = new List<string>();
                foreach (var e in usina.Equipamentos)
                {
                    linhas.Add(string.Join(";", e.Alias, e.Modelo, e.Tipo, e.Nome, e.Id));
                }

                var resposta = await _cliente.PostAsync(Endereco("equipamentos"), new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "token", usina.Token }, { "tokenAcesso", tokenAcesso }, { "equipamentos", string.Join("\n", linhas) }
                }));
                resposta.EnsureSuccessStatusCode();
            }
            catch (Exception e)
            {
                throw new ErroAtualizacaoEquipamentosUsinaException(e.Message, e);
            }
        }

        /// <summary>
        /// Downloads the plant's cloud folder (pasta "" = all of it) as caminho + backup_bancos.zip.
        /// </summary>
        public static async Task BaixaPastaAsync(string token, string pasta, string caminho)
        {
            var resposta = await _cliente.GetAsync(Endereco("backup?token=" + Uri.EscapeDataString(token) + "&pasta=" + Uri.EscapeDataString(pasta)));
            resposta.EnsureSuccessStatusCode();

            using (var arquivo = File.Create(caminho + "backup_bancos.zip"))
            {
                await resposta.Content.CopyToAsync(arquivo);
            }
        }
    }
}
