// Stand-in of the host (IDE core) type ICreateDeviceDialog: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The host's dialog that adds a device of the catalogue below a target object.</summary>
    public interface ICreateDeviceDialog
    {
        /// <summary>The object guid of the device added last.</summary>
        Guid CreatedDevice { get; }

        /// <summary>Raised when a device was added.</summary>
        event EventHandler DeviceCreated;

        /// <summary>Adds the next devices below another target.</summary>
        void ChangeTarget(IMetaObject target);
    }
}
