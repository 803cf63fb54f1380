// Missing vendor code (PelreLin.FenlaRex.GraphicConfig.Resources), written for this build: the strings the device scan patches look up.
using System.Globalization;
using System.Resources;

namespace PelreLin.FenlaRex.GraphicConfig.Resources
{
    /// <summary>The family's graphic-configuration strings (only those its callers use).</summary>
    public class Resources
    {
        static ResourceManager s_resourceManager;

        internal Resources()
        {
        }

        public static ResourceManager ResourceManager
        {
            get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("PelreLin.FenlaRex.GraphicConfig.Resources.Resources", typeof(Resources).Assembly)); }
        }

        public static CultureInfo Culture { get; set; }

        /// <summary>The name a scanned device gets when no device description fits it.</summary>
        public static string DEVICE_SCANNER_UNKNOWN_DEVICE_NAME
        {
            get { return ResourceManager.GetString("DEVICE_SCANNER_UNKNOWN_DEVICE_NAME", Culture); }
        }
    }
}
