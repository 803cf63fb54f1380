// Missing vendor code (namespace CodeBase: extension methods on objects, stubs and identifications that 030's files call with only
// `using CodeBase;`), written for this build; not the vendor's own file. Compiled into 013_CodeBase.
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase
{
    /// <summary>Device questions asked of an object or a stub.</summary>
    public static class DeviceStubExtension
    {
        /// <summary>The stub of the PLC device that holds the object (the object itself when it is one); null when none.</summary>
        public static IMetaObjectStub GetPlcDeviceStubFromChild(this IObject childObject)
        {
            return CodeObject.Finder.GetPlcDeviceFrom(CodeObject.ObjectExtension.ToStub(childObject));
        }

        /// <summary>True when the identification has the type and id (the id ignoring case); false for null.</summary>
        public static bool IsDevice(this IDeviceIdentification identification, int type, string id)
        {
            return CodeObject.Devicer.IsDevice(identification, type, id);
        }

        /// <summary>
        /// True when the identification has the device id (ignoring case) and, for a module, the module id; a module
        /// matches only when a module id is expected, a plain device only when none is.
        /// </summary>
        public static bool IsMatch(this IDeviceIdentification identification, string deviceId, string moduleId)
        {
            return CodeObject.Devicer.IsMatch(identification, deviceId, moduleId);
        }

        /// <summary>The identification of the device the stub stands for; null when it is no device (or null).</summary>
        public static IDeviceIdentification GetDeviceIdentification(this IMetaObjectStub stub)
        {
            return CodeObject.Devicer.GetDeviceIdentification(stub);
        }
    }
}
