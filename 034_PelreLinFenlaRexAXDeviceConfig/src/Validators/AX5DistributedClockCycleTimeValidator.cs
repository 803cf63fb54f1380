/*
 * Narrows the distributed clock cycle time check to AX5 controllers. It keeps every limit and
 * task-interval rule of the base validator and replaces only the device match.
 */
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.Core.Interface.Constants;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    class AX5DistributedClockCycleTimeValidator : DistributedClockCycleTimeValidator
    {
        public AX5DistributedClockCycleTimeValidator(IDeviceObject16 devObj) : base(devObj)
        {

        }

        /// <summary>
        /// A null controller never matches. That happens when the root controller is not an
        /// IDeviceObject5, and Validate then returns true.
        /// </summary>
        internal override bool IsMatchedDevice(IDeviceObject5 deviceObject)  //for AX5
        {
            if (deviceObject == null)
            {
                return false;
            }

            return APEnvironment.DeviceTypeHelper.IsSameDevice(deviceObject.DeviceIdentificationNoSimulation,
                DeviceTypeConstants.AX5_DEVICE_SERIES);
        }
    }
}
