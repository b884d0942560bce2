namespace TAC90.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan = new global::System.Resources.ResourceManager("TAC90.Properties.Resources", typeof(Resources).Assembly);

        internal static global::System.Drawing.Bitmap Azul
        {
            get { return (global::System.Drawing.Bitmap)resourceMan.GetObject("Azul"); }
        }

        internal static global::System.Drawing.Bitmap Desligado
        {
            get { return (global::System.Drawing.Bitmap)resourceMan.GetObject("Desligado"); }
        }

        internal static global::System.Drawing.Bitmap TAC90
        {
            get { return (global::System.Drawing.Bitmap)resourceMan.GetObject("TAC90"); }
        }
    }
}
