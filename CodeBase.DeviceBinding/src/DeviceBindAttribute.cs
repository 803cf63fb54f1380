// Missing vendor code (CodeBase.DeviceBinding), written for this build from its callers (013's device adapter, the bindings of
// 071 and 166); not the vendor's own file. Compiled into 013_CodeBase.
using System;
using PELTELOR.ElreVia.Core.Device;

namespace CodeBase.DeviceBinding
{
    /// <summary>
    /// Binds a device binding type to the devices with the id <see cref="DeviceId"/> and, when not empty, to the module
    /// <see cref="ModuleId"/> of such a device (a child module of the same device id, identified by an
    /// <see cref="IModuleIdentification"/>).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class DeviceBindAttribute : Attribute
    {
        public DeviceBindAttribute(string deviceId, string moduleId)
        {
            if (string.IsNullOrEmpty(deviceId))
            {
                throw new ArgumentNullException(nameof(deviceId));
            }

            DeviceId = deviceId;
            ModuleId = moduleId ?? string.Empty;
        }

        public string DeviceId { get; }

        /// <summary>The module of the device this binds to; empty binds to the device and any of its modules.</summary>
        public string ModuleId { get; }

        public bool IsValidDevice(IDeviceIdentification deviceIdentification)
        {
            if (deviceIdentification == null || !string.Equals(deviceIdentification.Id, DeviceId, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return ModuleId.Length == 0
                || (deviceIdentification is IModuleIdentification module && string.Equals(module.ModuleId, ModuleId, StringComparison.OrdinalIgnoreCase));
        }
    }
}
