/*
 * Picks the IP-settings helper that fits a controller's device series and exposes shared
 * configuration data. GetPLCIPSettingsHelper tests the device against the series in a fixed order
 * and builds a new helper bound to it for the first match. GetEIPSettingsHelper builds an
 * Ethernet-adapter helper for any non-null device without a series check. Config data and adapter
 * info both come from the static ConfigData on PLCIPSettingsHelper, and one factory is created
 * lazily through Instance.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers;
using PelreLin.FenlaRex.Core.Interface.Constants;
using DeviceType = PelreLin.FenlaRex.Core.Interface.Constants.DeviceTypeConstants;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    [TypeGuid("5AA72052-0943-45F5-9561-DC2D84C8098B")]
    public class PLCIPSettingsHelperFactory : IPLCIPSettingsHelperFactory
    {
        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        private static IPLCIPSettingsHelperFactory _instance = null;
        internal static IPLCIPSettingsHelperFactory Instance
        {
            get
            {
                // The first read creates the factory; every later read returns that same object.
                if (_instance == null)
                {
                    _instance = new PLCIPSettingsHelperFactory();
                }

                return _instance;
            }
        }

        public IPLCIPSettingsConfigData GetPLCIPSettingsConfigData()
        {
            return PLCIPSettings.PLCIPSettingsHelpers.PLCIPSettingsHelper.ConfigData;
        }

        public IDeviceObjectInfo GetEthernetAdapterInfo()
        {
            // Yields null instead of throwing when ConfigData is not set.
            return PLCIPSettings.PLCIPSettingsHelpers.PLCIPSettingsHelper.ConfigData?.EthernetAdapterInfo;
        }

        public IPLCIPSettingsHelper GetPLCIPSettingsHelper(IDeviceObject devObject)
        {
            // A null device gives a null helper, so callers must check the result.
            if (devObject == null)
            {
                return null;
            }



            // Return the helper based on the device type
            if (AxDeviceConfigHelper.IsCompatibleController(devObject, false,
                DeviceType.AXC_DEVICE_SERIES) || AxDeviceConfigHelper.IsCompatibleController(devObject, false,
                DeviceType.AX332_DEVICE_SERIES))
            {
                // AXC and AX332 series devices both get the AX332 helper.
                return new AX332PLCIPSettingsHelper(devObject);
            }
            else
            {
                // Reached only when neither AXC nor AX332 matched; the series below are tried in
                // turn, and the first compatible one decides the helper.
                if (AxDeviceConfigHelper.IsCompatibleController(devObject, false, DeviceType.AX3_DEVICE_SERIES))
                {
                    return new AX3PLCIPSettingsHelper(devObject);
                }
                else if (AxDeviceConfigHelper.IsCompatibleController(devObject, false, DeviceType.AX8Basic_DEVICE_SERIES))
                {
                    return new AX8BasicPLCIPSettingsHelper(devObject);
                }
                else if (AxDeviceConfigHelper.IsCompatibleController(devObject, false, DeviceType.AX8_DEVICE_SERIES))
                {
                    return new AX8PLCIPSettingsHelper(devObject);
                }
                else if (AxDeviceConfigHelper.IsCompatibleController(devObject, false, DeviceType.AX5_DEVICE_SERIES))
                {
                    return new AX5PLCIPSettingsHelper(devObject);
                }
            }

            // A device of none of the listed series gets null.
            return null;
        }

        public IEIPSettingsHelper GetEIPSettingsHelper(IDeviceObject devObject)
        {
            if (devObject == null)
            {
                return null;
            }

            return new EthernetAdapterIPSettingsHelper(devObject);
        }
    }
}
