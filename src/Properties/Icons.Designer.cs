namespace ALTENOR.Properties
{
    // The icons of the dock tabs, from Icons.resx; written like the StronglyTypedResourceBuilder output.
    internal class Icons
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("ALTENOR.Properties.Icons", typeof(Icons).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Icon Accessories
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("Accessories"); }
        }

        internal static global::System.Drawing.Icon Canopy
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("Canopy"); }
        }
    }
}
