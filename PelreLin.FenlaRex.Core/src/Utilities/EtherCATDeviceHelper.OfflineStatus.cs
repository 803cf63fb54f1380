// Written for this build: the part of 044's EtherCATDeviceHelper (a partial class) that was not shipped: the offline
// check of a device's enabled state.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Utilities
{
    public partial class EtherCATDeviceHelper
    {
        /// <summary>
        /// The device's state in the project: null when the object is no device, false when it or a device above it
        /// is disabled or it is excluded from the build, else true.
        /// </summary>
        private bool? DeviceStatusOfflineCheck(IMetaObjectStub metaObjectStub, int projectHandle)
        {
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, metaObjectStub.ObjectGuid);
            if (!(metaObject?.Object is IDeviceObject))
            {
                return null;
            }
            if (IsExcludedFromBuild(metaObject))
            {
                return false;
            }
            for (IMetaObject current = metaObject; current != null; )
            {
                if (current.Object is IDeviceObject device && device.Disable)
                {
                    return false;
                }
                current = current.ParentObjectGuid == System.Guid.Empty
                    ? null
                    : APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, current.ParentObjectGuid);
            }
            return true;
        }
    }
}
