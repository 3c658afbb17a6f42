namespace HTS62_Programming_Tool.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("HTS62_Programming_Tool.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap HTS
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("HTS"); }
        }

        internal static global::System.Drawing.Bitmap Ixdalin
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Ixdalin"); }
        }
    }
}
