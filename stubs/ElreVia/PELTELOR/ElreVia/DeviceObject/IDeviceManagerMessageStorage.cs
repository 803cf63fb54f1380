// Stand-in of the host (IDE core) type IDeviceManagerMessageStorage: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The device manager's messages of a device's check (per application, host device and object).</summary>
    public interface IDeviceManagerMessageStorage
    {
        void ClearMessages(Guid applicationGuid, Guid hostGuid, Guid objectGuid);
        void AddMessage(Guid applicationGuid, Guid hostGuid, Guid objectGuid, IMessage message);
    }
}
