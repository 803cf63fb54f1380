// Stand-in of the host (IDE core) type ILicenseInfo: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>A licence in a container: the product it licenses, its vendor, times and feature map (quantity limit).</summary>
    public interface ILicenseInfo
    {
        string Name { get; }

        string Description { get; }

        string Company { get; }

        uint FirmCode { get; }

        uint ProductCode { get; }

        uint FeatureMap { get; }

        uint UnitCounter { get; }

        uint UsagePeriod { get; }

        DateTime ActivationTime { get; }

        DateTime ExpirationTime { get; }

        string ActivationUrl { get; }

        string ActivationMail { get; }

        bool IsAPLicense { get; }

        LicenseState State { get; }

        bool GetQuantity(out uint nQuantity, out string stAddition);
    }
}
