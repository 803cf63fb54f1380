// Resource class of this part (not shipped), written for this build with the names the part looks up; the .resx beside
// it holds them (the picture is a blank placeholder).
namespace MasterToolSafety.Properties
{
    internal class Resources
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("MasterToolSafety.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap SplashScreen
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("SplashScreen"); }
        }
    }
}
