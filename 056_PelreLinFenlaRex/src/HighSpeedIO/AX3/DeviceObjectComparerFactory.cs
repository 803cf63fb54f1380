/*
 * Scores how closely two project objects match when device objects are compared. A pair scores 1
 * when either side is a built-in IO or sub device that is not digital IO, and 0 otherwise,
 * including when either side is not a device object.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.HighSpeedIO.AX3
{
    [TypeGuid("{B6810474-1567-4D0A-A139-14975811B8DF}")]
    class DeviceObjectComparerFactory : IDeviceObjectComparerFactory
    {
        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            return true;
        }

        public int GetMatch(IObject leftObject, IObject rightObject)
        {
            IDeviceObject deviceObject1 = leftObject as IDeviceObject;
            IDeviceObject deviceObject2 = rightObject as IDeviceObject;

            if (deviceObject1 == null || deviceObject2 == null) { return 0; }

            if (IsBuiltInIoOrSubDeviceNotDIO(deviceObject1.DeviceIdentification) || IsBuiltInIoOrSubDeviceNotDIO(deviceObject2.DeviceIdentification))
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Digital IO is checked first, so a device that is both digital IO and built-in IO yields
        /// false.
        /// </summary>
        protected bool IsBuiltInIoOrSubDeviceNotDIO(IDeviceIdentification deviceId)
        {
            if (Utilities.IsDigitalIo(deviceId)) { return false; }

            return Utilities.IsBuiltInIOOrSubDevice(deviceId);
        }
    }
}
