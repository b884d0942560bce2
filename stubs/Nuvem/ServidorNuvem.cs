// Stand-in for the cloud's HTTP side, on loopback. It knows the plants listed in its file, one
// "token;nome;tokenAcesso" line each, answers the login, refuses a wrong access token, stores
// what the controller and device-list calls send in <pasta do arquivo>/<token>/, serves
// idiomas.txt beside the file as the language table, and zips the plant's cloud folder
// (<pastaBancos>/<token>) for the backup.
using System;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace Nuvem
{
    public class ServidorNuvem
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _arquivoUsinas;
        private readonly string _pastaBancos;

        public ServidorNuvem(int porta, string arquivoUsinas, string pastaBancos)
        {
            _listener.Prefixes.Add("http://localhost:" + porta + "/");
            _arquivoUsinas = Path.GetFullPath(arquivoUsinas);
            _pastaBancos = pastaBancos;
        }

        public void Inicia()
        {
            _listener.Start();
            new Thread(Atende) { IsBackground = true }.Start();
        }

        public void Para()
        {
            _listener.Close();
        }

        private void Atende()
        {
            while (true)
            {
                HttpListenerContext contexto;
                try
                {
                    contexto = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Responde(contexto);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    Escreve(contexto, 500, e.Message);
                }
            }
        }

        private void Responde(HttpListenerContext contexto)
        {
            var caminho = contexto.Request.Url.AbsolutePath.Trim('/');
            var dados = contexto.Request.HttpMethod == "POST"
                ? LeFormulario(new StreamReader(contexto.Request.InputStream).ReadToEnd())
                : contexto.Request.QueryString;
            var token = dados["token"] ?? "";
            var usina = File.ReadAllLines(_arquivoUsinas).Select(l => l.Split(';'))
                .FirstOrDefault(u => u.Length == 3 && u[0] == token);
            var pastaDados = Path.Combine(Path.GetDirectoryName(_arquivoUsinas), token);

            switch (caminho)
            {
                case "status":
                    Escreve(contexto, 200, "OK");
                    return;
                case "idiomas":
                    var idiomas = Path.Combine(Path.GetDirectoryName(_arquivoUsinas), "idiomas.txt");
                    Escreve(contexto, 200, File.Exists(idiomas) ? File.ReadAllText(idiomas) : "");
                    return;
            }

            if (usina == null)
            {
                Escreve(contexto, 404, "Usina desconhecida");
                return;
            }

            switch (caminho)
            {
                case "backup":
                    var zip = Path.GetTempFileName();
                    File.Delete(zip);
                    ZipFile.CreateFromDirectory(Path.Combine(_pastaBancos, token, dados["pasta"] ?? ""), zip);
                    contexto.Response.ContentType = "application/zip";
                    Escreve(contexto, 200, File.ReadAllBytes(zip));
                    File.Delete(zip);
                    return;
            }

            if (dados["tokenAcesso"] != usina[2])
            {
                Escreve(contexto, 401, "Token de acesso recusado");
                return;
            }

            switch (caminho)
            {
                case "login":
                    Escreve(contexto, 200, usina[1]);
                    break;
                case "controlador":
                    Directory.CreateDirectory(pastaDados);
                    File.WriteAllText(Path.Combine(pastaDados, "controlador.txt"), dados["nome"]);
                    Escreve(contexto, 200, "OK");
                    break;
                case "equipamentos":
                    Directory.CreateDirectory(pastaDados);
                    File.WriteAllText(Path.Combine(pastaDados, "equipamentos.txt"), dados["equipamentos"]);
                    Escreve(contexto, 200, "OK");
                    break;
                default:
                    Escreve(contexto, 404, "Caminho desconhecido");
                    break;
            }
        }

        private static NameValueCollection LeFormulario(string corpo)
        {
            var dados = new NameValueCollection();
            foreach (var par in corpo.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var partes = par.Split(new[] { '=' }, 2);
                dados[Decodifica(partes[0])] = partes.Length > 1 ? Decodifica(partes[1]) : "";
            }
            return dados;
        }

        private static string Decodifica(string texto)
        {
            return Uri.UnescapeDataString(texto.Replace('+', ' '));
        }

        private static void Escreve(HttpListenerContext contexto, int status, string texto)
        {
            Escreve(contexto, status, Encoding.UTF8.GetBytes(texto));
        }

        private static void Escreve(HttpListenerContext contexto, int status, byte[] corpo)
        {
            contexto.Response.StatusCode = status;
            contexto.Response.OutputStream.Write(corpo, 0, corpo.Length);
            contexto.Response.Close();
        }
    }
}
