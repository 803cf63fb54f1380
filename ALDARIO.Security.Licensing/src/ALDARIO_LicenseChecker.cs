// Missing vendor code (ALDARIO.Security.Licensing), written for parts 086 and 107: the licence checker of the ALDARIO plug-ins.
namespace ALDARIO.Security.Licensing
{
    /// <summary>
    /// Tells the customer a licence of the product is issued to. This build has no licence store
    /// and grants no licence (as the licensing of the host stand-in): there is never a licensed customer.
    /// </summary>
    public class ALDARIO_LicenseChecker
    {
        public static readonly ALDARIO_LicenseChecker SINGLETON = new ALDARIO_LicenseChecker();

        ALDARIO_LicenseChecker()
        {
        }

        /// <summary>The customer of the licence of the product (e.g. "CV_FULL"); null, as no licence is granted.</summary>
        public string GetLicensedCustomer(string productCode)
        {
            return null;
        }

        /// <summary>The state of the licence of the feature (e.g. "CV_FULL"): this build has no licence file, so never valid.</summary>
        public LICENSE_STATE CheckLicense(string feature)
        {
            return LICENSE_STATE.INVALID_NO_FILE;
        }

        /// <summary>
        /// The state of a licence file (written for part 091's project archive): this build makes and knows no key, so a file
        /// is never valid (INVALID_NO_FILE when it does not exist, else INVALID_FILE).
        /// </summary>
        public LICENSE_STATE CheckLicenseFile(string filePath)
        {
            return System.IO.File.Exists(filePath) ? LICENSE_STATE.INVALID_FILE : LICENSE_STATE.INVALID_NO_FILE;
        }

        /// <summary>Forgets results of earlier checks; the checks of this build keep none, so there is nothing to forget.</summary>
        public void ClearCache()
        {
        }
    }
}
