namespace TALRAVEL.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan = new global::System.Resources.ResourceManager("TALRAVEL.Properties.Resources", typeof(Resources).Assembly);

        internal static System.Drawing.Bitmap TALRAVEL
        {
            get { return ((System.Drawing.Bitmap)(resourceMan.GetObject("TALRAVEL"))); }
        }

        internal static System.Drawing.Bitmap Vermelho
        {
            get { return ((System.Drawing.Bitmap)(resourceMan.GetObject("Vermelho"))); }
        }
    }
}
