// Written for this build: part 161's own missing resources class (the part's code reads the default configuration of the FDT
// frame runtime and three pictures from it). The pictures are blank placeholders; the texts are in Resources.resx.
using System.Drawing;
using System.Resources;

namespace PELTELOR.ElreVia.FdtIntegration.Properties
{
    internal static class Resources
    {
        static ResourceManager s_resourceManager;

        static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.FdtIntegration.Properties.Resources", typeof(Resources).Assembly);
                return s_resourceManager;
            }
        }

        /// <summary>The default configuration of the FDT frame runtime (used when the FDT folder holds none).</summary>
        internal static string RuntimeFrame_dll
        {
            get { return ResourceManager.GetString("RuntimeFrame_dll"); }
        }

        internal static Bitmap profibus_logo
        {
            get { return Blank(); }
        }

        internal static Bitmap canopen_logo
        {
            get { return Blank(); }
        }

        internal static Bitmap fdtgroup_logo1
        {
            get { return Blank(); }
        }

        /// <summary>A blank placeholder picture.</summary>
        static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }
    }
}
