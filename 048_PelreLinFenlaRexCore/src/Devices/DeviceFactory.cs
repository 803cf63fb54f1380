/*
 * Creates devices from an identification by choosing a concrete type from its DeviceCategory.
 * Drive, Others, Unknown and any category not listed all get a plain DeviceBase. Both public
 * Create overloads end in the same switch, so a device is always built from an identification
 * alone.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.Devices
{
    [TypeGuid("{7FBF0198-F451-47CC-A9D0-E107E979CC61}")]
    public class DeviceFactory : IDeviceFactory2
    {
        private DeviceBase CreateInternal(IDiaDeviceIdentification id)
        {
            // The switch reads id.DeviceCategory directly, so a null id throws here.
            switch (id.DeviceCategory)
            {
                case DeviceCategory.Controller:
                    return new ControllerBase(id);
                case DeviceCategory.SlaveDevice:
                    return new SlaveDevice(id);
                case DeviceCategory.Coupler:
                    return new CouplerBase(id);
                case DeviceCategory.Drive:
                case DeviceCategory.Others:
                    return new DeviceBase(id);
                case DeviceCategory.NIODevice:
                    return new NIODevice(id);
                case DeviceCategory.FunctionCard:
                    return new FunctionCard(id);
                case DeviceCategory.Unknown:
                default:
                    return new DeviceBase(id);
            }
        }

        public IDevice Create(IDiaDeviceIdentification id)
        {
            return CreateInternal(id);
        }

        /// <summary>
        /// Create devices use case: when connect controller, when add device
        /// </summary>
        /// <param name="deviceProperty"></param>
        /// <returns></returns>
        public IDevice Create(IDiaDeviceProperty deviceProperty)
        {
            // Only deviceProperty.Id is passed on; the property object given here is not used to
            // fill in the new device.
            return CreateInternal(deviceProperty.Id);
        }
    }
}
