// Missing code of part 261 (not shipped with it), written for this build: the texts of the device-object driver's pages.
using System.Drawing;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
    internal static class Strings
    {
        /// <summary>The picture of a device without one of its own (a blank placeholder).</summary>
        internal static Bitmap DefaultDeviceBitmap => new Bitmap(32, 32);

        internal static string InformationName => "Name";

        internal static string InformationVendor => "Vendor";

        internal static string InformationGroups => "Groups";

        internal static string InformationVersion => "Version";

        internal static string InformationModelNumber => "Model number";

        internal static string InformationDescription => "Description";

        internal static string InformationNothingSelected => "Nothing selected.";

        internal static string Label_FollowingDevice => "Following device";

        internal static string Label_SpecifiedDevice => "Specified device";

        internal static string PageTitle_Credentials => "Credentials";

        internal static string PageTitleAddon_Credentials_Active => " (active)";

        internal static string PageTitleAddon_Credentials_Inactive => " (inactive)";

        internal static string Error_NotSupported => "Not supported.";
    }
}
