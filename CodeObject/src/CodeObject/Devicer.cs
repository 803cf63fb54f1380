// Missing vendor code (CodeObject), written for this build with only the members that parts 200 and 201 use; not the
// vendor's own library.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeObject
{
    /// <summary>Questions about devices of the object tree and their identifications.</summary>
    public static class Devicer
    {
        /// <summary>The device type of programmable controllers (PLCs).</summary>
        public const int PlcDeviceType = 4096;

        /// <summary>The identification of the device the stub stands for; null when it is no device (or null).</summary>
        public static IDeviceIdentification GetDeviceIdentification(this IMetaObjectStub stub)
        {
            if (stub == null || stub.ObjectType == null || !typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                return null;
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            var device = objectManager.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object as IDeviceObject;
            return device?.DeviceIdentification;
        }

        /// <summary>True when the device type is that of a PLC.</summary>
        public static bool IsPlcType(int type)
        {
            return type == PlcDeviceType;
        }
    }
}
