namespace CofreWinForm.Properties
{
    /// <summary>
    /// Strongly typed access to the images of Resources.resx (written in the form the resource
    /// designer generates).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("CofreWinForm.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Bitmap AddCertificate
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("AddCertificate", resourceCulture); }
        }

        internal static System.Drawing.Bitmap AddKey
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("AddKey", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Deleted
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Deleted", resourceCulture); }
        }

        internal static System.Drawing.Bitmap SetaDireita
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("SetaDireita", resourceCulture); }
        }

        internal static System.Drawing.Bitmap SetaEsquerda
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("SetaEsquerda", resourceCulture); }
        }

        internal static System.Drawing.Bitmap ajax_loader
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ajax_loader", resourceCulture); }
        }

        internal static System.Drawing.Bitmap certificados
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("certificados", resourceCulture); }
        }

        internal static System.Drawing.Bitmap certificados_active
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("certificados_active", resourceCulture); }
        }

        internal static System.Drawing.Bitmap xml_na_fila
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("xml_na_fila", resourceCulture); }
        }

        internal static System.Drawing.Bitmap xml_na_fila_active
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("xml_na_fila_active", resourceCulture); }
        }

        internal static System.Drawing.Bitmap xmls_baixados
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("xmls_baixados", resourceCulture); }
        }

        internal static System.Drawing.Bitmap xmls_baixados_active
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("xmls_baixados_active", resourceCulture); }
        }
    }
}
