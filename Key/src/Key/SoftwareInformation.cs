// Missing vendor code (Key), written for this build with only the members that parts 190, 194, 196 and 230 use; not the
// vendor's own library. The vendor's key check is not known here: no key is ever accepted.
using System;
using System.Diagnostics;
using System.Reflection;

namespace Key
{
    /// <summary>The program's product name, version and installed licence.</summary>
    public class SoftwareInformation
    {
        static readonly SoftwareInformation s_instance = new SoftwareInformation();

        LicenseKey _license;

        SoftwareInformation()
        {
        }

        public static SoftwareInformation Instance
        {
            get { return s_instance; }
        }

        public static string ProductName { get; set; }

        /// <summary>The program file whose version is the software's version (set by 194 at start; the entry assembly when unset).</summary>
        public static string ProductPath { get; private set; }

        /// <summary>Names the program file of the product (added for 194).</summary>
        public static void Setup(string productPath)
        {
            ProductPath = productPath;
        }

        public static string CompanyName { get; set; }

        /// <summary>The version of the program (the file version of the entry assembly).</summary>
        public static SoftwareVersion CurrentVersion
        {
            get
            {
                Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(SoftwareInformation).Assembly;
                Version version;
                if (!Version.TryParse(FileVersionInfo.GetVersionInfo(ProductPath ?? assembly.Location).FileVersion ?? string.Empty, out version))
                    version = assembly.GetName().Version;
                return new SoftwareVersion(version);
            }
        }

        /// <summary>
        /// Checks the key; throws <see cref="VeltebexInvalidLicenseKeyException"/> when it is refused.
        /// The vendor's key check is not known here, so every key is refused.
        /// </summary>
        public static void ValidateKey(LicenseKey key)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            throw new VeltebexInvalidLicenseKeyException("The software key is not valid.");
        }

        /// <summary>
        /// The installed licence (an empty key when none is installed). Setting null reads it again;
        /// installing a key that is not valid throws InvalidOperationException.
        /// </summary>
        public LicenseKey License
        {
            get { return _license ?? (_license = new LicenseKey()); }
            set
            {
                if (value != null && !value.IsValid)
                    throw new InvalidOperationException("A licence key that is not valid cannot be installed.");
                _license = value;
            }
        }

        internal void ClearStoredLicense()
        {
            _license = new LicenseKey();
        }
    }
}
