// Stand-in of the host (IDE core) type IOEMLibraryLicenseProvider: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A plug-in that grants OEM-licensed libraries and keeps their passwords (no part of this build is one).</summary>
    public interface IOEMLibraryLicenseProvider
    {
        /// <summary>Whether the library with the display name is licensed.</summary>
        bool CheckLicense(string stDisplayName);

        /// <summary>Encrypts a library's password; the additional data is stored with it.</summary>
        void EncryptLicensePassword(string stDisplayName, byte[] password, out byte[] encryptedPassword, out IDictionary<string, string> additionalData);

        /// <summary>The library's password from its encrypted form and the stored additional data.</summary>
        byte[] DecryptLicensePassword(string stDisplayName, byte[] encryptedPassword, IDictionary<string, string> additionalData);
    }
}
