namespace ALTENOR.Properties
{
    // The menu images, from Images.resx; written like the StronglyTypedResourceBuilder output.
    internal class Images
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("ALTENOR.Properties.Images", typeof(Images).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap User16
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("User16"); }
        }
    }
}
