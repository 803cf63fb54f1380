// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (its string resources; the texts are in Strings.resx).
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>The plug-in's string resources (PELTELOR.ElreVia.DeviceEditorCIP.Strings.resources).</summary>
    internal static class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DeviceEditorCIP.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        static string Get(string stName)
        {
            return ResourceManager.GetString(stName, CultureInfo.CurrentUICulture);
        }

        internal static string None { get { return Get("None"); } }

        internal static string MetricsDescriptionCIP { get { return Get("MetricsDescriptionCIP"); } }

        internal static string MetricsDescriptionsFieldbus { get { return Get("MetricsDescriptionsFieldbus"); } }

        internal static string MetricsUnit { get { return Get("MetricsUnit"); } }
    }
}
