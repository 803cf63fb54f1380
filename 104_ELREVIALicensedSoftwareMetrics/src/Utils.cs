using System.Drawing;

namespace ELREVIA.LicensedSoftwareMetrics
{
    /// <summary>The icons of the plug-in (Resources/&lt;name&gt;.ico).</summary>
    internal static class Utils
    {
        /// <summary>The icon of that name, or null when the plug-in has none.</summary>
        internal static Icon GetIcon(string stName)
        {
            using (var stream = typeof(Utils).Assembly.GetManifestResourceStream("ELREVIA.LicensedSoftwareMetrics.Resources." + stName + ".ico"))
            {
                return stream == null ? null : new Icon(stream);
            }
        }
    }
}
