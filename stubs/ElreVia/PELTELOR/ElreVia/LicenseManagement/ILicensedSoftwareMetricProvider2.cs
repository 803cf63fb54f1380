// Stand-in of the host (IDE core) type ILicensedSoftwareMetricProvider2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>A metric provider whose figure is checked against a licence (product code, limit unit, conversion).</summary>
    public interface ILicensedSoftwareMetricProvider2 : ILicensedSoftwareMetricProvider
    {
        uint ProductCode { get; }

        string UnitLicenseLimit { get; }

        /// <summary>The figure divided by this factor is compared with the licence's limit.</summary>
        double ConversionFactor { get; }

        bool SupportsObjectModified { get; }

        bool ObjectModified(Guid gdObject);

        string GetMetricSizeToolTipText(bool bChildNode);
    }
}
