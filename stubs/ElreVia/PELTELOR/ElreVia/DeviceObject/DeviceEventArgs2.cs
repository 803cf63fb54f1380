// Stand-in of the host (IDE core) type DeviceEventArgs2: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Event args of a device object whose device identification changed.</summary>
    public class DeviceEventArgs2 : DeviceEventArgs
    {
        public DeviceEventArgs2(int nProjectHandle, Guid objectGuid, IDeviceIdentification devId, IDeviceIdentification devIdOld)
            : base(nProjectHandle, objectGuid, devId)
        {
            DeviceIdentificationOld = devIdOld;
        }


        public IDeviceIdentification DeviceIdentificationOld { get; }
    }
}
