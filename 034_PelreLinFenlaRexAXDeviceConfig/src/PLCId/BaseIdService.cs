/*
 * Decides whether a device takes part in PLC ID handling. A device qualifies only when the device
 * repository knows it as a controller and the configuration matcher also finds it, and the checks
 * run in that order. Both checks are virtual, so a derived service can replace either lookup.
 */
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ConfigData;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId
{
    public class BaseIdService
    {
        /// <summary>
        /// Is it the target device that PLC Id go through with?
        /// </summary>
        /// <param name="deviceId">The device identification.</param>
        /// <returns>True - It is target; false - It is not target.</returns>
        public bool IsTargetDevice(IDeviceIdentification deviceId)
        {
            // The property from the repository is not used here; only the success of the lookup
            // matters. An unknown controller returns false before the configuration match runs.
            IDiaDeviceProperty _;
            if (!IsKnownController(deviceId, out _))
            {
                return false;
            }

            return CanFindDevice(deviceId);
        }

        /// <summary>
        /// To see if the controller is known.
        /// </summary>
        /// <param name="deviceIdentification">The controller identification.</param>
        /// <param name="devProperty">The device property of the controller.</param>
        /// <returns>True - known; False - unknown.</returns>
        protected virtual bool IsKnownController(IDeviceIdentification deviceIdentification, out IDiaDeviceProperty devProperty)
        {
            return APEnvironment.DiaDeviceRepo.GetDeviceProperty(deviceIdentification, out devProperty);
        }

        /// <summary>
        /// To check if the specified version and ID match any AX device.
        /// </summary>
        /// <param name="deviceIdentification">The device identification.</param>
        /// <returns>true - Yes; false - No.</returns>
        public virtual bool CanFindDevice(IDeviceIdentification deviceIdentification)
        {
            // Looks up the identification's ID and version in the shared matcher instance rather
            // than in per-service data.
            return ConfigDataMatcher.Instance.CanFindDevice(deviceIdentification);
        }
    }
}
