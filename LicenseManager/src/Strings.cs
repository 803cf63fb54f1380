// Written for this build: the licence manager's texts of its dialogs (its own resources, not shipped).
using System.Globalization;
using System.Resources;

namespace LicenseManager
{
    /// <summary>Texts of the licence manager's dialogs and errors (Strings.resx).</summary>
    internal static class Strings
    {
        static readonly ResourceManager s_resourceManager = new ResourceManager("LicenseManager.Strings", typeof(Strings).Assembly);

        internal static CultureInfo Culture { get; set; }

        static string Get(string stName) { return s_resourceManager.GetString(stName, Culture); }

        internal static string ContainerNotFound => Get("ContainerNotFound");
        internal static string Device => Get("Device");
        internal static string Dongle => Get("Dongle");
        internal static string Error_AllLicensesAlreadyActivated => Get("Error_AllLicensesAlreadyActivated");
        internal static string FirmCodeInContainerNotFound => Get("FirmCodeInContainerNotFound");
        internal static string LicenseManagerDialogCmBorrowLicense => Get("LicenseManagerDialogCmBorrowLicense");
        internal static string LicenseManagerDialogCmRestoreLicense => Get("LicenseManagerDialogCmRestoreLicense");
        internal static string LicenseManagerDialogCmReturnLicense => Get("LicenseManagerDialogCmReturnLicense");
        internal static string Softcontainer => Get("Softcontainer");
        internal static string Workstation => Get("Workstation");
        internal static string NoDongleFound => Get("NoDongleFound");
        internal static string BorrowLicense => Get("BorrowLicense");
        internal static string ReturnLicense => Get("ReturnLicense");
        internal static string RestoreLicense => Get("RestoreLicense");
        internal static string NoLicenseToReturn => Get("NoLicenseToReturn");
        internal static string NoServerLicenseFound => Get("NoServerLicenseFound");
        internal static string LicenseReturned => Get("LicenseReturned");
        internal static string LicenseBorrowed => Get("LicenseBorrowed");
        internal static string ColumnName => Get("ColumnName");
        internal static string ColumnState => Get("ColumnState");
        internal static string ColumnCompany => Get("ColumnCompany");
        internal static string ColumnExpirationTime => Get("ColumnExpirationTime");
        internal static string ColumnServer => Get("ColumnServer");
        internal static string ColumnFreeLicenses => Get("ColumnFreeLicenses");
    }
}
