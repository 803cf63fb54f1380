// Stand-in of the host (IDE core) type IDeviceManager: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The device manager (a system instance): the devices of the projects' device trees. (Members are added as parts need them.)</summary>
    public interface IDeviceManager
    {
        /// <summary>The controller (topmost device) the object is below; null when the object does not exist.</summary>
        IMetaObjectStub GetPlcDevice(int nProjectHandle, Guid objectGuid);

        IDeviceManagerInfo CreateInfo(int nProjectHandle, Guid objectGuid);

        /// <summary>A buffer that always holds the devices for which the filter is true.</summary>
        IDeviceManagerBuffer CreateDeviceBuffer(DeviceManagerBufferFilter filter);

        /// <summary>Raised before a device is updated (e.g. to another device description); a handler may cancel.</summary>
        event DeviceCancelEventHandler DeviceUpdating;
    }
}
