// Starts the cloud stand-in: mono Nuvem.exe PORTA ARQUIVO_USINAS [PASTA_BANCOS]
using System;
using System.Threading;

namespace Nuvem
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var servidor = new ServidorNuvem(Convert.ToInt32(args[0]), args[1], args.Length > 2 ? args[2] : "/etc/soltenor");
            servidor.Inicia();
            Console.WriteLine("Nuvem em http://localhost:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
