// Stand-in for the fbexport tool (an outside program, not packaged), written from the drivers'
// command lines. -S writes the rows of table -V in database -D on host -H (user -U, password
// -P) that match the -Q clause to -F ("-" = standard output); -I inserts the rows read from -F
// ("-" = standard input) into the same table; with -R a row whose key already exists is
// replaced. Rows are text: a header line of column names, then one line per row, tab-separated.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;

namespace FbExport
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var opcoes = new Dictionary<string, string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-S" || args[i] == "-I" || args[i] == "-R")
                    opcoes[args[i]] = "";
                else if (args[i].StartsWith("-") && args[i].Length == 2 && i + 1 < args.Length)
                    opcoes[args[i]] = args[++i];
            }

            var conexao = new FbConnectionStringBuilder
            {
                DataSource = Valor(opcoes, "-H", "localhost"),
                Database = Valor(opcoes, "-D", ""),
                UserID = Valor(opcoes, "-U", "SYSDBA"),
                Password = Valor(opcoes, "-P", "masterkey")
            };
            var tabela = Valor(opcoes, "-V", "");
            var arquivo = Valor(opcoes, "-F", "-");

            try
            {
                using (var banco = new FbConnection(conexao.ToString()))
                {
                    banco.Open();
                    if (opcoes.ContainsKey("-S"))
                    {
                        using (var saida = arquivo == "-" ? Console.Out : new StreamWriter(arquivo))
                            Exporta(banco, tabela, Valor(opcoes, "-Q", ""), saida);
                    }
                    else if (opcoes.ContainsKey("-I"))
                    {
                        using (var entrada = arquivo == "-" ? Console.In : new StreamReader(arquivo))
                            Importa(banco, tabela, entrada, opcoes.ContainsKey("-R"));
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("fbexport: " + e.Message);
                return 1;
            }
        }

        private static string Valor(Dictionary<string, string> opcoes, string chave, string padrao)
        {
            return opcoes.TryGetValue(chave, out var valor) ? valor : padrao;
        }

        private static void Exporta(FbConnection banco, string tabela, string clausula, TextWriter saida)
        {
            using (var reader = new FbCommand("SELECT * FROM " + tabela + " " + clausula, banco).ExecuteReader())
            {
                saida.WriteLine(string.Join("\t", Enumerable.Range(0, reader.FieldCount).Select(reader.GetName)));
                while (reader.Read())
                {
                    saida.WriteLine(string.Join("\t", Enumerable.Range(0, reader.FieldCount)
                        .Select(i => reader.IsDBNull(i) ? "\\N" : Texto(reader.GetValue(i)))));
                }
            }
        }

        // Floats and doubles in the round-trip format, so that the copy holds the same number.
        private static string Texto(object valor)
        {
            if (valor is float || valor is double)
                return ((IFormattable)valor).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }

        private static void Importa(FbConnection banco, string tabela, TextReader entrada, bool substitui)
        {
            var cabecalho = entrada.ReadLine();
            if (string.IsNullOrEmpty(cabecalho))
                return;
            var colunas = cabecalho.Split('\t');
            var sql = (substitui ? "UPDATE OR INSERT INTO " : "INSERT INTO ") + tabela + "(" + string.Join(", ", colunas) + ") VALUES("
                + string.Join(", ", colunas.Select((c, i) => "@p" + i)) + ")";

            using (var t = banco.BeginTransaction())
            {
                string linha;
                while ((linha = entrada.ReadLine()) != null)
                {
                    var valores = linha.Split('\t');
                    using (var cmd = new FbCommand(sql, banco, t))
                    {
                        for (int i = 0; i < colunas.Length; i++)
                            cmd.Parameters.AddWithValue("p" + i, valores[i] == "\\N" ? (object)DBNull.Value : valores[i]);
                        cmd.ExecuteNonQuery();
                    }
                }
                t.Commit();
            }
        }
    }
}
