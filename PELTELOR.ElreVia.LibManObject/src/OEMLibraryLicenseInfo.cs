// Missing code of part 146/180 (not shipped): the licence an OEM-licensed library requires, written for this build from its callers.
using System.Linq;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// A library licence granted by an OEM licence provider plug-in; without such a provider (as in this build) the
    /// licence is never present.
    /// </summary>
    internal class OEMLibraryLicenseInfo : ILibraryLicenseInfo
    {
        internal OEMLibraryLicenseInfo(string stDisplayName)
        {
            DisplayName = stDisplayName;
        }

        public string DisplayName { get; }

        public bool CheckLicense()
        {
            IOEMLibraryLicenseProvider provider = APEnvironment.OEMLibraryLicenseProviderOrNull;
            return provider != null && provider.CheckLicense(DisplayName);
        }

        public string DetailsText
        {
            get { return string.Format(Strings.LicenseDetailsOEM, DisplayName); }
        }

        public string NoLicenseText
        {
            get { return string.Format(Strings.LicenseMissingOEM, DisplayName); }
        }
    }
}
