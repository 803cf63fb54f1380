// Stand-in of the host (IDE core) type DeviceEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Event args of a device object.</summary>
    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }
    
        /// <summary>With the device's identification (219 reads it when a device was updated).</summary>
        public DeviceEventArgs(int nProjectHandle, Guid objectGuid, PELTELOR.ElreVia.Core.Device.IDeviceIdentification devId)
            : this(nProjectHandle, objectGuid)
        {
            DeviceIdentification = devId;
        }

        /// <summary>The identification of the device; null when the event does not tell it.</summary>
        public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }

        public int ProjectHandle { get; }
    
        public Guid ObjectGuid { get; }
    }
}
