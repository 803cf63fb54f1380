// Stand-in of the host (IDE core) type ILicensedSoftwareMetrics2: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.DeviceCommunicationEditor;

namespace PELTELOR.ElreVia.LicenseManagement
{
    /// <summary>The licence metrics page, told about the communication settings editor of the device.</summary>
    public interface ILicensedSoftwareMetrics2 : ILicensedSoftwareMetrics
    {
        void Initialize(int iProjectHandle, Guid gdDevice, IDeviceCommunicationEditor devCommEd);
    }
}
