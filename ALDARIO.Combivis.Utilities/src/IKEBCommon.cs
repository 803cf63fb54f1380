// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: the common functions of COMBIVIS 6.
using System.Globalization;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>Common and central COMBIVIS 6 functions and flags (part 086, ALDARIOCommon).</summary>
    public interface IKEBCommon
    {
        /// <summary>True when the studio extensions are part of the active profile.</summary>
        bool StudioProfileEnabled { get; }

        string GetElreViaProjectDir();

        /// <summary>The folder of the program's executable.</summary>
        string ElreViaExeDirectory { get; }

        /// <summary>The folder "ALDARIO" two levels above the program's folder.</summary>
        string ALDARIOAdditionalsPath { get; }

        string GetNFORegisteredCustomer();

        bool IsOperatorAddress(int address);

        bool IdentifierIsIECCompatible(string identifier);

        string GetLicenseOrRegistrationCustomerName();

        CultureInfo EffectiveUICulture { get; }

        string COMBIVISVersionString { get; }

        string ELREVIAVersionString { get; }

        string VersionDisplayString { get; }
    }
}
