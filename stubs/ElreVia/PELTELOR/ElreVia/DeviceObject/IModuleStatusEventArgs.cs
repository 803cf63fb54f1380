// Stand-in of the host (IDE core) type IModuleStatusEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The runtime status of a device (module) changed.</summary>
    public interface IModuleStatusEventArgs
    {
        /// <summary>The device object (or connector node) whose status changed.</summary>
        Guid ObjectGuid { get; }

        /// <summary>The connector of the device whose status changed (-1: the device itself).</summary>
        int ConnectorId { get; }
    }
}
