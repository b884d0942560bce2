namespace UsinaLibrary
{
    /// <summary>
    /// A device of the plant as the main window knows it. Driver holds the driver's Painel Type
    /// at [0] and the Painel instance at [1].
    /// </summary>
    public class Equipamento
    {
        public string Alias { get; }
        public string Modelo { get; }
        public string Tipo { get; }
        public string Nome { get; set; }
        public string Id { get; set; }
        public object[] Driver { get; }
        // A new device starts connected, so the first Comunica pass polls it.
        public bool Conectado { get; set; } = true;

        public Equipamento(string alias, string modelo, string tipo, string nome, string id, object[] driver)
        {
            Alias = alias;
            Modelo = modelo;
            Tipo = tipo;
            Nome = nome;
            Id = id;
            Driver = driver;
        }
    }
}
