// Stand-in half of the host's device object plug-in (type DeviceAttributesCollection): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The attributes of a device by name: those the device's description in the program's device repository gives
    /// (its functional attributes), read when asked.
    /// </summary>
    internal class DeviceAttributesCollection : IDeviceAttributesCollection
    {
        readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();

        /// <summary>The identification of the device whose description is read; set by the device object.</summary>
        internal IDeviceIdentification Identification { get; set; }

        public string this[string stName]
        {
            get
            {
                string stValue;
                if (_attributes.TryGetValue(stName, out stValue))
                    return stValue;
                if (Identification == null)
                    return null;
                IDeviceRepository repository = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>();
                IDeviceDescription3 description = repository == null ? null : repository.GetDevice(Identification) as IDeviceDescription3;
                return description == null ? null : description.GetFunctionalAttribute(stName);
            }
            set { _attributes[stName] = value; }
        }

        public IEnumerator GetEnumerator()
        {
            return _attributes.GetEnumerator();
        }
    }
}
