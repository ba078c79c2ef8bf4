namespace TraceBoard.TraceServer.Properties
{
    /// <summary>
    /// The images of the class server's forms (Resources.resx): the update mark of the tray menu,
    /// the logo and the registration QR code of RegisterForm.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("TraceBoard.TraceServer.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap about
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("about"); }
        }

        internal static System.Drawing.Bitmap qrcode
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("qrcode"); }
        }

        internal static System.Drawing.Bitmap update8
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("update8"); }
        }
    }
}
