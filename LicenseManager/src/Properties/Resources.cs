// Written for this build: the licence manager's texts and state icons (its own resources, not shipped).
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace LicenseManager.Properties
{
    /// <summary>Texts (Resources.resx) and the state icons (blank placeholders) of the licence manager.</summary>
    internal static class Resources
    {
        static readonly ResourceManager s_resourceManager = new ResourceManager("LicenseManager.Properties.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture { get; set; }

        static string Get(string stName) { return s_resourceManager.GetString(stName, Culture); }

        static Icon GetIcon(string stName)
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("LicenseManager.Resources." + stName + ".ico"))
                return new Icon(stream);
        }

        internal static Icon Green => GetIcon("Green");
        internal static Icon Yellow => GetIcon("Yellow");
        internal static Icon Red => GetIcon("Red");

        internal static string DongleItem_Prefix => Get("DongleItem_Prefix");
        internal static string FilePathRequired => Get("FilePathRequired");
        internal static string FirmCodeRequired => Get("FirmCodeRequired");
        internal static string InvalidTicketId => Get("InvalidTicketId");
        internal static string LicenseNotInstalled => Get("LicenseNotInstalled");
        internal static string LicenseServerRequired => Get("LicenseServerRequired");
        internal static string LicenseSuccessfullyInstalled => Get("LicenseSuccessfullyInstalled");
        internal static string NoLicenseProviderFound => Get("NoLicenseProviderFound");
        internal static string NoOpenLicenseFound => Get("NoOpenLicenseFound");
        internal static string NumberSelectedText => Get("NumberSelectedText");
        internal static string SelectAtLeastOneLicense => Get("SelectAtLeastOneLicense");
        internal static string ServerItem_Prefix => Get("ServerItem_Prefix");
        internal static string UpdateLicensesWizardDialogText => Get("UpdateLicensesWizardDialogText");
    }
}
