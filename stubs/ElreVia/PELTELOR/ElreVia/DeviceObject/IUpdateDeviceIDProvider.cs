// Stand-in of the host (IDE core) type IUpdateDeviceIDProvider: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A plug-in asked which device description a device is updated to; null leaves the choice to others.</summary>
    public interface IUpdateDeviceIDProvider
    {
        IDeviceIdentification GetTargetDeviceID(int projectHandle, Guid objectGuid, IDeviceIdentification defaultID);
    }
}
