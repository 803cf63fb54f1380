// Written for this build: the part of 044's DeviceUnifiedNameHelper (a partial class) that was not shipped: the
// default name of a device.
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Utilities
{
    internal partial class DeviceUnifiedNameHelper
    {
        /// <summary>
        /// The default instance name of the device as the family's device repository describes it (its own default
        /// name, else the name of its device description); false when the repository does not know the device or
        /// names it with an empty text.
        /// </summary>
        private bool TryGetDefaultName(IDeviceIdentification deviceIdentification, out string defaultName)
        {
            defaultName = string.Empty;
            if (deviceIdentification == null
                || !APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceIdentification, out IDiaDeviceProperty property)
                || property == null
                || string.IsNullOrEmpty(property.DefaultInstanceName))
            {
                return false;
            }
            defaultName = property.DefaultInstanceName;
            return true;
        }
    }
}
