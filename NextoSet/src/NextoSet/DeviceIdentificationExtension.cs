// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
using System;
using CodeObject;
using PELTELOR.ElreVia.Core.Device;

namespace NextoSet
{
    /// <summary>Questions about device identifications.</summary>
    public static class DeviceIdentificationExtension
    {
        /// <summary>True when the identification is that of a PLC (a controller, the target of a set).</summary>
        public static bool IsPlcDevice(this IDeviceIdentification identification)
        {
            return identification != null && Devicer.IsPlcType(identification.Type);
        }

        /// <summary>True when the identification has the type and, when <paramref name="id"/> is given, that id.</summary>
        public static bool IsDevice(this IDeviceIdentification identification, int type, string id = null)
        {
            return identification != null && identification.Type == type
                && (id == null || string.Equals(identification.Id, id, StringComparison.OrdinalIgnoreCase));
        }
    }
}
