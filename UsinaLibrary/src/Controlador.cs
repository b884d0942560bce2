namespace UsinaLibrary
{
    /// <summary>
    /// The machine that runs DbWatcher for the plant.
    /// </summary>
    public class Controlador
    {
        public string Nome { get; }

        public Controlador(string nome)
        {
            Nome = nome;
        }
    }
}
