/*
 * Keeps program settings in a text INI file under the user's LocalAppData folder. Every call reads
 * the whole file into a list of lines, and every change writes the whole list back. A section
 * starts at a line that, once trimmed, begins with '[' and ends with ']', and it runs up to the
 * next such line; a key is the text before the first '=' in a line. ProcuraSecao finds the first
 * section with a given name, and ProcuraChave scans only that section, also returning where it
 * ends so EscreveValor can insert new keys there. Every public method holds one static lock, and a
 * missing file reads as empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UsinaLibrary
{
    /// <summary>
    /// Reads and writes the program's INI file (Parametros.ini) as plain text: "[secao]" lines
    /// open a section and "chave=valor" lines hold its values, in file order.
    /// </summary>
    public static class ArquivoIniHelper
    {
        /// <summary>
        /// Shared by all public methods so each read-modify-write runs as one step within this
        /// process; it does not coordinate with other processes.
        /// </summary>
        private static readonly object _trava = new object();

        public static string CaminhoArquivo()
        {
            // Rebuilt on each call from the environment variable; no folder is created here, so a
            // write into a missing folder throws and EscreveValor returns false.
            return Environment.GetEnvironmentVariable("LocalAppData") + "\\Landevo\\cfg\\DbWatcher\\Parametros.ini";
        }

        public static string LeValor(string secao, string chave, string padrao)
        {
            lock (_trava)
            {
                var linhas = LeLinhas();
                // -1 when the section is absent, and then the default is returned.
                var inicio = ProcuraSecao(linhas, secao);
                if (inicio < 0)
                    return padrao;

                var linha = ProcuraChave(linhas, inicio, chave, out _);
                // The value is everything after the first '=', trimmed, so "porta = 8080 " yields
                // "8080" and "a=b=c" yields "b=c".
                return linha < 0 ? padrao : linhas[linha].Substring(linhas[linha].IndexOf('=') + 1).Trim();
            }
        }

        public static bool EscreveValor(string secao, string chave, string valor)
        {
            lock (_trava)
            {
                try
                {
                    var linhas = LeLinhas();
                    var inicio = ProcuraSecao(linhas, secao);
                    if (inicio < 0)
                    {
                        // A new section goes at the end of the file with its key as its only line;
                        // a missing file is created this way.
                        linhas.Add("[" + secao + "]");
                        linhas.Add(chave + "=" + valor);
                    }
                    else
                    {
                        // The key is replaced where it stands, or added after the last line of
                        // its section.
                        var linha = ProcuraChave(linhas, inicio, chave, out var fim);
                        if (linha >= 0)
                        {
                            // Only the first matching key in the section is replaced, and the line
                            // is rewritten without its original spacing.
                            linhas[linha] = chave + "=" + valor;
                        }
                        else
                        {
                            // Steps back over blank lines at the section's end, never past the
                            // header's next line. With the header at 0, keys at 1 and 2, a blank
                            // at 3 and the next header at 4, fim goes from 4 to 3, so the key
                            // lands at 3 and the blank stays before the next section.
                            while (fim > inicio + 1 && linhas[fim - 1].Trim() == "")
                                fim--;
                            linhas.Insert(fim, chave + "=" + valor);
                        }
                    }
                    // The whole file is rewritten as UTF-8; any exception from reading or writing
                    // is printed and reported as false.
                    File.WriteAllLines(CaminhoArquivo(), linhas, Encoding.UTF8);
                    return true;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return false;
                }
            }
        }

        public static string[] LeSecoes()
        {
            lock (_trava)
            {
                // Names come from trimming each header line and stripping brackets from both ends;
                // duplicates are kept, in file order.
                return LeLinhas().Where(EhSecao).Select(l => l.Trim().Trim('[', ']')).ToArray();
            }
        }

        public static bool DeletaSecao(string secao)
        {
            lock (_trava)
            {
                try
                {
                    var linhas = LeLinhas();
                    var inicio = ProcuraSecao(linhas, secao);
                    if (inicio < 0)
                        return false;

                    // The section runs from its header to just before the next header, or to the
                    // end of the file, and every line in that range is removed.
                    var fim = inicio + 1;
                    while (fim < linhas.Count && !EhSecao(linhas[fim]))
                        fim++;
                    linhas.RemoveRange(inicio, fim - inicio);
                    File.WriteAllLines(CaminhoArquivo(), linhas, Encoding.UTF8);
                    return true;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return false;
                }
            }
        }

        private static List<string> LeLinhas()
        {
            var caminho = CaminhoArquivo();
            // A missing file reads as an empty list, so lookups return their defaults.
            return File.Exists(caminho) ? File.ReadAllLines(caminho, Encoding.UTF8).ToList() : new List<string>();
        }

        private static bool EhSecao(string linha)
        {
            var l = linha.Trim();
            // Surrounding spaces are ignored, and "[]" counts as a section with an empty name.
            return l.StartsWith("[") && l.EndsWith("]");
        }

        /// <summary>
        /// The line of chave in the section that starts at inicio, or -1; fim is the line after
        /// the section.
        /// </summary>
        private static int ProcuraChave(List<string> linhas, int inicio, string chave, out int fim)
        {
            for (fim = inicio + 1; fim < linhas.Count && !EhSecao(linhas[fim]); fim++)
            {
                var igual = linhas[fim].IndexOf('=');
                // igual > 0 skips lines with no '=' and lines starting with '='; the key match is
                // case-sensitive and ignores spaces around the key.
                if (igual > 0 && linhas[fim].Substring(0, igual).Trim() == chave)
                    return fim;
            }
            return -1;
        }

        private static int ProcuraSecao(List<string> linhas, string secao)
        {
            // The match is exact and case-sensitive once brackets are stripped, and the first
            // match wins.
            return linhas.FindIndex(l => EhSecao(l) && l.Trim().Trim('[', ']') == secao);
        }
    }
}
