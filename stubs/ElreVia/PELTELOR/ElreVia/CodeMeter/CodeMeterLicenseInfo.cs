// Stand-in of the host (IDE core) type CodeMeterLicenseInfo: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>A licence read from a licence container (the stand-in host has no containers, so it reads none).</summary>
    public class CodeMeterLicenseInfo : ILicenseInfo2
    {
        public CodeMeterLicenseInfo(uint nFirmCode, uint nProductCode, string stName, LicenseState state)
        {
            FirmCode = nFirmCode;
            ProductCode = nProductCode;
            Name = stName;
            State = state;
            FirmCodes = new List<uint> { nFirmCode };
        }

        public string Name { get; }
        public string Description { get; set; }
        public string Company { get; set; }
        public uint FirmCode { get; }
        public uint ProductCode { get; }
        public uint FeatureMap { get; set; }
        public uint UnitCounter { get; set; }
        public uint UsagePeriod { get; set; }
        public DateTime ActivationTime { get; set; }
        public DateTime ExpirationTime { get; set; }
        public string ActivationUrl { get; set; }
        public string ActivationMail { get; set; }
        public bool IsAPLicense { get; set; }
        public LicenseState State { get; }
        public bool AllowNetwork { get; set; }
        public IList<uint> FirmCodes { get; }

        /// <summary>The licence quantity is the feature map; no addition.</summary>
        public bool GetQuantity(out uint nQuantity, out string stAddition)
        {
            nQuantity = FeatureMap;
            stAddition = string.Empty;
            return FeatureMap != 0;
        }
    }
}
