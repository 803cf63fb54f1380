// Stand-in of the host (IDE core) type ILicensedSoftwareMetrics: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>The licence metrics page of a device editor.</summary>
    public interface ILicensedSoftwareMetrics
    {
        void Initialize(int iProjectHandle, Guid gdDevice);
    }
}
