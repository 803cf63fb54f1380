// Stand-in half of the host's device object plug-in (type HiddenDeviceObject): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// A device the user does not see: the device object factory makes one when it is given the hidden flag (e.g. the
    /// redundancy editor's device of the second controller). The structured views, and so the navigators, leave it out.
    /// </summary>
    [TypeGuid("{6B1E4C2A-9D37-4F85-A0C3-8E52D7B91F46}")]
    public class HiddenDeviceObject : DeviceObject, IHiddenObject
    {
        public HiddenDeviceObject()
        {
        }

        public HiddenDeviceObject(IDeviceIdentification deviceIdentification)
            : base(deviceIdentification)
        {
        }
    }
}
