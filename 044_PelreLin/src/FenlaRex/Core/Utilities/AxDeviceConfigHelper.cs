/*
 * Classifies a device object by controller series: each check asks a device type helper whether
 * the device matches one or two series constants. Callers share one instance through Instance,
 * since the constructor is private. The AX8, AX8 Delta Ethernet, AX2 and AX5 checks return false
 * for a null device. The AX3 and AX332 checks pass the device straight to the helper, so what they
 * do on null rests with IsSameDevice.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface.Constants;

namespace PelreLin.FenlaRex.Core.Utilities
{
    internal class AxDeviceConfigHelper : IAxDeviceConfigHelper, IUtility
    {
        private AxDeviceConfigHelper() { }
        public static IAxDeviceConfigHelper Instance => instance;

        public bool IsAX3Controller(IDeviceObject deviceObj)
        {
            return DeviceTypeHelperInstance.IsSameDevice(deviceObj, DeviceTypeConstants.AX3_DEVICE_SERIES);
        }

        public bool IsAX332Controller(IDeviceObject deviceObj)
        {
            return DeviceTypeHelperInstance.IsSameDevice(deviceObj, DeviceTypeConstants.AX332_DEVICE_SERIES);
        }

        public bool IsAX8Controller(IDeviceObject deviceObj)
        {
            if (deviceObj == null)
            {
                return false;
            }
            return DeviceTypeHelperInstance.IsSameDevice(deviceObj, DeviceTypeConstants.AX8_DEVICE_SERIES);

        }

        public bool IsAX8WithDeltaEthernetController(IDeviceObject deviceObj)
        {
            if (deviceObj == null)
            {
                return false;
            }
            // True if the device belongs to either series; the second lookup runs only when the
            // first fails.
            return DeviceTypeHelperInstance.IsSameDevice(deviceObj, DeviceTypeConstants.AX864_DEVICE_SERIES)
                    || DeviceTypeHelperInstance.IsSameDevice(deviceObj, DeviceTypeConstants.AX8Basic_DEVICE_SERIES);
        }

        public bool IsAX2Controller(IDeviceObject deviceObj)
        {
            if (deviceObj == null)
            {
                return false;
            }
            return DeviceTypeHelperInstance.IsSameDevice(deviceObj, DeviceTypeConstants.AXC_DEVICE_SERIES);


        }

        public bool IsAX5Controller(IDeviceObject deviceObj)
        {
            if (deviceObj == null)
            {
                return false;
            }
            return DeviceTypeHelperInstance.IsSameDevice(deviceObj, DeviceTypeConstants.AX5_DEVICE_SERIES);
        }

        /// <summary>
        /// Virtual, so a derived type can supply another helper; it is read on every check, not
        /// cached.
        /// </summary>
        protected virtual IDeviceTypeHelper DeviceTypeHelperInstance => DeviceTypeHelper.Instance;

        #region attribute

        /// <summary>
        /// Created once when the type is initialized; Instance only returns this object.
        /// </summary>
        private static IAxDeviceConfigHelper instance = new AxDeviceConfigHelper();

        #endregion

    }
}
