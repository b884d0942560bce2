namespace MIC90.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan = new global::System.Resources.ResourceManager("MIC90.Properties.Resources", typeof(Resources).Assembly);

        internal static System.Drawing.Bitmap Desligado
        {
            get { return ((System.Drawing.Bitmap)(resourceMan.GetObject("Desligado"))); }
        }

        internal static System.Drawing.Bitmap MIC90
        {
            get { return ((System.Drawing.Bitmap)(resourceMan.GetObject("MIC90"))); }
        }

        internal static System.Drawing.Bitmap Vermelho
        {
            get { return ((System.Drawing.Bitmap)(resourceMan.GetObject("Vermelho"))); }
        }
    }
}
