/*
 * Wraps each device object passed to Create in a new ALDARIODeviceObjectInfo, so every call
 * returns a distinct instance.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace ALDARIO.Combivis.Utilities.Utilities
{
    [TypeGuid("{60F05CE6-6E6F-431B-A580-FF64A136641D}")]
    internal class ALDARIODeviceObjectInfoFactory : IKEBDeviceObjectInfoFactory
    {
        public IKEBDeviceObjectInfo Create(IDeviceObject aldarioDevice)
        {
            return new ALDARIODeviceObjectInfo(aldarioDevice);
        }
    }
}
