// Stand-in of the host (IDE core) type RequiredLicenseInfo: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>A licence that a plug-in needs and that was not found.</summary>
    public class RequiredLicenseInfo : ILicenseInfo2
    {
        public RequiredLicenseInfo(uint nProductCode, uint nVersion, string stTitle, string stDescription, string stCompany,
            string stType, string stDetailed, bool bOptional)
        {
            ProductCode = nProductCode;
            Version = nVersion;
            Title = stTitle;
            Description = stDescription;
            Company = stCompany;
            Type = stType;
            Detailed = stDetailed;
            Optional = bOptional;
        }

        /// <summary>A licence a plug-in or library needs: its firm code(s), product, vendor and where it is activated.</summary>
        public RequiredLicenseInfo(uint nFirmCode, IList<uint> firmCodes, uint nProductCode, string stTitle, string stDescription, string stCompany,
            string stActivationUrl, string stActivationMail, bool bAllowNetwork)
        {
            FirmCode = nFirmCode;
            FirmCodes = firmCodes ?? new List<uint> { nFirmCode };
            ProductCode = nProductCode;
            Title = stTitle;
            Description = stDescription;
            Company = stCompany;
            ActivationUrl = stActivationUrl;
            ActivationMail = stActivationMail;
            AllowNetwork = bAllowNetwork;
        }

        public uint ProductCode { get; }

        public uint FirmCode { get; }

        public IList<uint> FirmCodes { get; }

        public string ActivationUrl { get; }

        public string ActivationMail { get; }

        public bool AllowNetwork { get; }

        /// <summary>The licence's name: the title of what needs it.</summary>
        public string Name => Title;

        public uint FeatureMap => 0;

        public uint UnitCounter => 0;

        public uint UsagePeriod => 0;

        public DateTime ActivationTime => DateTime.MinValue;

        public DateTime ExpirationTime => DateTime.MinValue;

        public bool IsAPLicense => false;

        /// <summary>A required licence is not in a container: it is not valid.</summary>
        public LicenseState State => LicenseState.Invalid;

        public bool GetQuantity(out uint nQuantity, out string stAddition)
        {
            nQuantity = 0;
            stAddition = string.Empty;
            return false;
        }

        public uint Version { get; }

        public string Title { get; }

        public string Description { get; }

        public string Company { get; }

        public string Type { get; }

        public string Detailed { get; }

        public bool Optional { get; }

        public override string ToString()
        {
            return string.Format("Missing licence: {0} ({1}), product code {2}, version {3}: {4}", Title, Company, ProductCode, Version, Description);
        }
    }
}
