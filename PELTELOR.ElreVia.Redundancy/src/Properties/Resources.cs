// Written for this build: the redundancy data objects' texts (their own resources, not shipped).
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.Redundancy.Properties
{
    /// <summary>Texts of the redundancy data objects' messages (Resources.resx).</summary>
    internal static class Resources
    {
        static readonly ResourceManager s_resourceManager = new ResourceManager("PELTELOR.ElreVia.Redundancy.Properties.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture { get; set; }

        static string Get(string stName) { return s_resourceManager.GetString(stName, Culture); }

        internal static string ErrorCompileUpdateRedundancyOrderedRegisteredAreas => Get("ErrorCompileUpdateRedundancyOrderedRegisteredAreas");
        internal static string WarningTypeUnsafeForRedundancyArea => Get("WarningTypeUnsafeForRedundancyArea");
        internal static string WarningTypeUnsafeForRedundancyArea_Reason => Get("WarningTypeUnsafeForRedundancyArea_Reason");
    }
}
