// Stand-in of the host (IDE core) type IFdtIntegration4: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>The FDT integration asked whether a feature may be used on a device, and about device updates.</summary>
    public interface IFdtIntegration4 : IFdtIntegration3
    {
        /// <summary>An empty text when the feature may be used; otherwise why not.</summary>
        string CheckFdtFeatureSupport(FdtFeature feature, Guid objectGuid, bool bShowError, string[] arguments);

        void CheckFdtUpdateDeviceConstraints(IDeviceObject oldDeviceObject, IDeviceDescription newDeviceDescription);
    }
}
