using System.Configuration;

namespace UsinaLibrary
{
    /// <summary>
    /// Connection strings come from the running program's configuration file (DbWatcher.exe.config);
    /// the drivers run inside that process and read the same file.
    /// </summary>
    public static class DadosHelper
    {
        public static string GetStringConexao(string nome)
        {
            return ConfigurationManager.ConnectionStrings[nome].ConnectionString;
        }
    }
}
