// Stand-in of the host (IDE core) type CodeMeterDongle: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>
    /// A licence container (dongle). The stand-in host has no licence containers: every search
    /// fails, so every licence check refuses.
    /// </summary>
    public class CodeMeterDongle : IDisposable
    {
        CodeMeterDongle()
        {
        }

        /// <summary>Finds a container holding one of the product codes; the stand-in always throws.</summary>
        public static CodeMeterDongle FindByProductCode(IList<uint> productCodes, uint nVersion, bool bAllowNetwork, bool bShowDialog)
        {
            throw new LicenseNotFoundException(string.Format(
                "No licence found for product code(s) {0}, version {1}: the stand-in host has no licence containers.",
                productCodes == null ? "" : string.Join(",", productCodes), nVersion));
        }

        /// <summary>The dongle holding the firm's product licence; the stand-in host has none, so this always throws.</summary>
        public static CodeMeterDongle FindByProductCode(uint nFirmCode, uint nProductCode, bool bAllowNetwork, bool bShowDialog)
        {
            throw new LicenseNotFoundException(string.Format(
                "No licence found for firm code {0}, product code {1}: the stand-in host has no licence containers.", nFirmCode, nProductCode));
        }

        /// <summary>
        /// Writes the licence ticket onto the container: null or empty on success, else the error
        /// text. The stand-in host has no licence containers, so it always gives an error.
        /// </summary>
        public static string Update(string stTicketId, string stActivationUrl, ICollection<uint> firmCodes, CodeMeterDongleInfo dongleInfo)
        {
            return string.Format("Licence ticket {0} could not be written to container {1}: the stand-in host has no licence containers.",
                stTicketId, dongleInfo == null ? "" : dongleInfo.SerialNumber);
        }

        /// <summary>Opens the container with the serial number; the stand-in host has no containers, so this always throws.</summary>
        public static CodeMeterDongle CreateBySerialNumber(string stSerialNumber, bool bAllowNetwork)
        {
            throw new CodeMeterException(200, string.Format(
                "Licence container {0} not found: the stand-in host has no licence containers.", stSerialNumber));
        }

        /// <summary>Gives the licence back to the licence server; the stand-in host has no containers: always the error text.</summary>
        public static string ReturnLicense(string stTicketId, uint nFirmCode, string stUrl, List<int> licenseIds, CodeMeterDongleInfo dongleInfo)
        {
            return string.Format("Licence ticket {0} could not be returned from container {1}: the stand-in host has no licence containers.",
                stTicketId, dongleInfo == null ? "" : dongleInfo.SerialNumber);
        }

        /// <summary>The licences of the container (of the firm codes, all when null); no instance exists to call it on.</summary>
        public CodeMeterLicenseInfo[] GetLicenses(uint[] firmCodes, bool bIncludeModules)
        {
            throw new LicenseNotFoundException("The stand-in host has no licence containers.");
        }

        /// <summary>Lets the container's light blink; no instance exists to call it on.</summary>
        public void Blink()
        {
            throw new LicenseNotFoundException("The stand-in host has no licence containers.");
        }

        /// <summary>Writes the container's context file; no instance exists to call it on.</summary>
        public void CreateContextFile(uint[] firmCodes, string stFileName)
        {
            throw new LicenseNotFoundException("The stand-in host has no licence containers.");
        }

        /// <summary>Installs a licence update file; no instance exists to call it on.</summary>
        public bool InstallUpdateFile(string stFileName)
        {
            throw new LicenseNotFoundException("The stand-in host has no licence containers.");
        }

        /// <summary>Encrypts with the container's secret; there are no containers, so no instance exists to call it on.</summary>
        public byte[] Encrypt(byte[] data)
        {
            throw new LicenseNotFoundException("The stand-in host has no licence containers.");
        }

        /// <summary>Decrypts with the container's secret; there are no containers, so no instance exists to call it on.</summary>
        public byte[] Decrypt(byte[] data)
        {
            throw new LicenseNotFoundException("The stand-in host has no licence containers.");
        }

        public void Dispose()
        {
        }
    }
}
