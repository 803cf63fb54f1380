// Stand-in of the host (IDE core) type DeviceObjectCommunication: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// AllowsDirectCommunication as parts call it on <see cref="IDeviceObject"/> (and IDeviceObject5, which has an implementer in the
    /// repository without it (a test's stub)), so it is an extension member: the programming system talks directly
    /// to a device at the top of the device tree (a controller); a device below another is reached through it.
    /// </summary>
    public static class DeviceObjectCommunication
    {
        extension(IDeviceObject deviceObject)
        {
            public bool AllowsDirectCommunication
            {
                get { return deviceObject.MetaObject != null && deviceObject.MetaObject.ParentObjectGuid == Guid.Empty; }
            }
        }
    }
}
