using System.Globalization;
using System.Resources;

namespace ELREVIA.LicensedSoftwareMetrics
{
    /// <summary>The texts of the licensed software metrics page (Strings.resx).</summary>
    internal class Strings
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("ELREVIA.LicensedSoftwareMetrics.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string LicensedSoftwareMetricsPageName { get { return ResourceManager.GetString("LicensedSoftwareMetricsPageName", Culture); } }
        internal static string ColumnMetric { get { return ResourceManager.GetString("ColumnMetric", Culture); } }
        internal static string ColumnSize { get { return ResourceManager.GetString("ColumnSize", Culture); } }
        internal static string ColumnSizeLicenseLimit { get { return ResourceManager.GetString("ColumnSizeLicenseLimit", Culture); } }
        internal static string ColumnSizeOnDevice { get { return ResourceManager.GetString("ColumnSizeOnDevice", Culture); } }
        internal static string ColumnUsage { get { return ResourceManager.GetString("ColumnUsage", Culture); } }
        internal static string NotApplicable { get { return ResourceManager.GetString("NotApplicable", Culture); } }
        internal static string NotSupported { get { return ResourceManager.GetString("NotSupported", Culture); } }
        internal static string NotYetSupported { get { return ResourceManager.GetString("NotYetSupported", Culture); } }
        internal static string SizeOnDeviceNotUpToDateHint { get { return ResourceManager.GetString("SizeOnDeviceNotUpToDateHint", Culture); } }
        internal static string Unlimited { get { return ResourceManager.GetString("Unlimited", Culture); } }
        internal static string UserCodeSize { get { return ResourceManager.GetString("UserCodeSize", Culture); } }
    }
}
