// Missing vendor code (CodeObject), written for this build with only the members that parts 200, 201 and 013 use; not the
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

        /// <summary>True when the device is a PLC (false for null).</summary>
        public static bool IsPlcDevice(IDeviceObject device)
        {
            return device != null && device.DeviceIdentification != null && IsPlcType(device.DeviceIdentification.Type);
        }

        /// <summary>True when the stub stands for a PLC device (false for null).</summary>
        public static bool IsPlcDevice(IMetaObjectStub stub)
        {
            IDeviceIdentification identification = stub.GetDeviceIdentification();
            return identification != null && IsPlcType(identification.Type);
        }

        /// <summary>True when the stub stands for a device of the type and id (the id ignoring case).</summary>
        public static bool IsDevice(IMetaObjectStub stub, int type, string id)
        {
            return IsDevice(stub.GetDeviceIdentification(), type, id);
        }

        /// <summary>True when the stub stands for a device of the same type and id as <paramref name="identification"/>.</summary>
        public static bool IsDevice(IDeviceIdentification identification, IMetaObjectStub stub)
        {
            return identification != null && IsDevice(stub, identification.Type, identification.Id);
        }

        /// <summary>True when the identification has the type and id (the id ignoring case); false for null.</summary>
        public static bool IsDevice(IDeviceIdentification identification, int type, string id)
        {
            return identification != null && identification.Type == type && string.Equals(identification.Id, id, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when the identification has the device id (ignoring case) and, for a module, the module id; a module
        /// matches only when a module id is expected, a plain device only when none is.
        /// </summary>
        public static bool IsMatch(IDeviceIdentification identification, string deviceId, string moduleId)
        {
            if (identification == null || !string.Equals(identification.Id, deviceId, System.StringComparison.OrdinalIgnoreCase))
                return false;
            var module = identification as IModuleIdentification;
            if (module == null)
                return string.IsNullOrEmpty(moduleId);
            return !string.IsNullOrEmpty(moduleId) && string.Equals(module.ModuleId, moduleId, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>True when the device type is that of a PLC.</summary>
        public static bool IsPlcType(int type)
        {
            return type == PlcDeviceType;
        }
    }
}
