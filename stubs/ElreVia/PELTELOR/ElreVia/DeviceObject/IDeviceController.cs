// Stand-in of the host (IDE core) type IDeviceController: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Reads the run-time state of a device's modules from the controller.</summary>
    public interface IDeviceController
    {
        IModuleRuntimeInfo[] GetDeviceInfo(int nProjectHandle, Guid objectGuid);

        /// <summary>The status of the device's module on that connector as the controller reported it; false when none was reported.</summary>
        bool GetModuleStatus(int nProjectHandle, Guid objectGuid, int nConnectorId, out ModuleStatus status);

        /// <summary>Raised when the runtime status of a device changes.</summary>
        event ModuleStatusEventHandler ModuleStatusChanged;
    }
}
