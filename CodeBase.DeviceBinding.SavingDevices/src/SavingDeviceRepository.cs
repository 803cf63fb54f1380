// Missing vendor code (CodeBase.DeviceBinding.SavingDevices), written for this build from its callers (013's device adapter and
// variable generator); not the vendor's own file. Compiled into 013_CodeBase.
using System.Collections;
using System.Collections.Generic;

namespace CodeBase.DeviceBinding.SavingDevices
{
    /// <summary>The devices of one save, one <see cref="SavingDevice"/> a device object, in the order first seen.</summary>
    public class SavingDeviceRepository : IEnumerable<SavingDevice>
    {
        private readonly List<SavingDevice> devices = new List<SavingDevice>();

        /// <summary>
        /// The saving device of the binding's device object, made (with its editor) when first asked for; the binding is
        /// counted on it.
        /// </summary>
        public SavingDevice GetSavingDevice(IDeviceBinding deviceBinding, SaveMode saveMode)
        {
            var metaObject = deviceBinding.MetaObject;
            foreach (var device in devices)
            {
                if (device.ProjectHandle == metaObject.ProjectHandle && device.ObjectGuid == metaObject.ObjectGuid)
                {
                    device.AddDeviceBinding(deviceBinding);
                    return device;
                }
            }

            var created = new SavingDevice(metaObject, saveMode);
            devices.Add(created);
            created.AddDeviceBinding(deviceBinding);
            return created;
        }

        public IEnumerator<SavingDevice> GetEnumerator()
        {
            return devices.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
