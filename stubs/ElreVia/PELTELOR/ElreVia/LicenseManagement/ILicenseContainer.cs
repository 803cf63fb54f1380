// Stand-in of the host (IDE core) type ILicenseContainer: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>A licence container (dongle, soft container, licence server) of a licence context.</summary>
    public interface ILicenseContainer
    {
        string DisplayName { get; }

        string SerialNumber { get; }

        long Handle { get; }

        bool CanBlink { get; }

        bool CanUpdateLicenses { get; }

        bool CanReturnLicense { get; }

        bool CanRestoreLicense { get; }

        bool CanBorrowLicense { get; }

        void Blink();

        bool Activate(string stUrl, string stTicketId, IEnumerable<uint> firmCodes, IEnumerable<int> licenseIds);

        bool ActivateMixedTicket(IEnumerable<ILicenseActivationContext> activationContexts, IEnumerable<int> uncheckedLicenseIds);

        void CreateContextFile(IEnumerable<uint> firmCodes, string stFileName);

        bool InstallUpdateFile(string stFilename);

        bool ReturnLicense(string stTicketId, uint nFirmCode, string stUrl, IEnumerable<int> licenseIds);

        void CreateLicenseBackup(string stLicensePath, string stTicketId, PELTELOR.ElreVia.Core.Online.IOnlineDevice device);

        void RestoreLicense(string stDeviceSerial, string stTicketId);
    }
}
