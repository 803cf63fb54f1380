// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (questions about the devices of a project).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>Questions about the EtherNet/IP devices of a project.</summary>
    public static class EtherNetIPHelper
    {
        /// <summary>Whether the object is a device of the device type (its description's type, e.g. 101: an EtherNet/IP adapter).</summary>
        public static bool IsDeviceTypeOf(IMetaObjectStub metaObject, int nDeviceType)
        {
            if (metaObject == null || metaObject.ObjectType == null || !typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
                return false;
            IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ObjectGuid).Object as IDeviceObject;
            return device != null && device.DeviceIdentification != null && device.DeviceIdentification.Type == nDeviceType;
        }
    }
}
