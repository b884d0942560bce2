// Stand-in for a Modbus device, from the command line:
//   mono ModbusDevice.exe [--tcp PORT] [--rtu PORTNAME] [--ids 1,2] [--file REGS.txt] [reg=valor ...]
// Values as in TabelaRegistros ("1=235", "3=f:12.5", "9=i32:70000", "801=d:1234.5"). The file holds
// one value a line ('#' starts a comment) and is read again whenever its modification time changes.
// Runs until Ctrl-C or SIGTERM, then kills its socat.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;

namespace ModbusDevice
{
    static class Program
    {
        static int Main(string[] args)
        {
            int? tcp = null;
            string rtu = null, arquivo = null;
            byte[] ids = new byte[0];
            var valores = new System.Collections.Generic.List<string>();
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--tcp": tcp = int.Parse(args[++i]); break;
                        case "--rtu": rtu = args[++i]; break;
                        case "--ids": ids = args[++i].Split(',').Select(byte.Parse).ToArray(); break;
                        case "--file": arquivo = args[++i]; break;
                        default:
                            if (args[i].StartsWith("-") || !args[i].Contains("=")) throw new FormatException("Unknown argument " + args[i]);
                            valores.Add(args[i]);
                            break;
                    }
                }
                if (tcp == null && rtu == null)
                    throw new FormatException("Give --tcp PORT and/or --rtu PORTNAME");
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is OverflowException)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine("usage: mono ModbusDevice.exe [--tcp PORT] [--rtu PORTNAME] [--ids 1,2] [--file REGS.txt] [reg=valor ...]");
                return 2;
            }

            var tabela = new TabelaRegistros();
            DateTime lido = DateTime.MinValue;
            void Carrega()
            {
                tabela.Limpa();
                foreach (var v in valores) tabela.Define(v);
                if (arquivo == null) return;
                lido = File.GetLastWriteTimeUtc(arquivo);
                foreach (var linha in File.ReadAllLines(arquivo).Select(l => l.Split('#')[0].Trim()).Where(l => l != ""))
                {
                    try { tabela.Define(linha); }
                    catch (Exception ex) { Console.Error.WriteLine($"{arquivo}: {linha}: {ex.Message}"); }
                }
                Console.WriteLine($"Registers loaded from {arquivo}");
            }
            Carrega();

            using (var disp = new Dispositivo(tabela, ids))
            {
                if (tcp != null) { disp.ServeTcp(tcp.Value); Console.WriteLine($"Modbus TCP on 127.0.0.1:{tcp}"); }
                if (rtu != null) { disp.ServeRtu(rtu); Console.WriteLine($"Modbus RTU: clients open {rtu} (device side {rtu}.disp)"); }
                Console.WriteLine("Unit ids: " + (ids.Length == 0 ? "all" : string.Join(",", ids)) + ". Ctrl-C or SIGTERM stops.");

                var sinais = new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };
                while (UnixSignal.WaitAny(sinais, 500) == 500)   // 500 = timed out, no signal
                {
                    try
                    {
                        if (arquivo != null && File.GetLastWriteTimeUtc(arquivo) != lido)
                            Carrega();
                    }
                    catch (Exception ex) { Console.Error.WriteLine(ex.Message); }
                }
                Console.WriteLine("Stopping");
            }
            return 0;
        }
    }
}
