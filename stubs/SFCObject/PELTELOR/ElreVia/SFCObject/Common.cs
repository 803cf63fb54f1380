// Stand-in half of the host's SFC object plug-in (type Common): compiled into part 240 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>Shared helpers of the SFC object plug-in: its texts and its feature switches.</summary>
    internal static class Common
    {
        /// <summary>The text of the resource key (a property of Strings), or the key itself when there is none.</summary>
        public static string GetString(string stKey)
        {
            System.Reflection.PropertyInfo property = typeof(Strings).GetProperty(stKey);
            return property != null ? (string)property.GetValue(null, null) : stKey;
        }

        /// <summary>Error analyzation of SFC: on unless the OEM customization (SFC/UseAnalyzation) turns it off.</summary>
        public static bool UseAnalyzationFeature
        {
            get { return IsFeatureOn("UseAnalyzation"); }
        }

        /// <summary>Meta steps of SFC: on unless the OEM customization (SFC/MetaSteps) turns it off.</summary>
        public static bool MetaStepsFeatureEnabled()
        {
            return IsFeatureOn("MetaSteps");
        }

        static bool IsFeatureOn(string stKey)
        {
            IOEMCustomization customization = APEnvironment.Engine.OEMCustomization;
            return !customization.HasValue("SFC", stKey) || customization.GetBoolValue("SFC", stKey);
        }
    }
}
