// Missing code of part 146/180 (not shipped): the licence a dongle-protected library requires, written for this build from its callers.
using System.Collections.Generic;
using PELTELOR.ElreVia.CodeMeter;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// A library licence held in a dongle by firm and product code. The check asks the host's dongle service, which
    /// in this build finds no dongle: the licence is never present (the check stays in force).
    /// </summary>
    internal class CodeMeterLibraryLicenseInfo : ICodeMeterLibraryLicenseInfo2
    {
        internal CodeMeterLibraryLicenseInfo(string stDisplayName, uint firmCode, uint productCode)
            : this(stDisplayName, firmCode, productCode, null, null, null)
        {
        }

        internal CodeMeterLibraryLicenseInfo(string stDisplayName, uint firmCode, uint productCode, string stActivationUrl, string stActivationMail, IEnumerable<uint> alternativeFirmCodes)
        {
            DisplayName = stDisplayName;
            FirmCode = firmCode;
            ProductCode = productCode;
            ActivationUrl = stActivationUrl;
            ActivationMail = stActivationMail;
            AlternativeFirmCodes = alternativeFirmCodes ?? new uint[0];
        }

        public string DisplayName { get; }

        public uint FirmCode { get; }

        public uint ProductCode { get; }

        public string ActivationUrl { get; }

        public string ActivationMail { get; }

        public IEnumerable<uint> AlternativeFirmCodes { get; }

        /// <summary>Whether a dongle holds the licence, under the firm code or one of the alternative ones.</summary>
        public bool CheckLicense()
        {
            foreach (uint firmCode in new List<uint>(AlternativeFirmCodes) { FirmCode })
            {
                try
                {
                    using (CodeMeterDongle dongle = CodeMeterDongle.FindByProductCode(firmCode, ProductCode, false, false))
                    {
                        if (dongle != null)
                            return true;
                    }
                }
                catch (LicenseNotFoundException)
                {
                }
            }
            return false;
        }

        public string DetailsText
        {
            get { return string.Format(Strings.LicenseDetailsDongle, DisplayName, FirmCode, ProductCode); }
        }

        public string NoLicenseText
        {
            get { return string.Format(Strings.LicenseMissingDongle, DisplayName); }
        }
    }
}
