/*
 * Behaves like AX3PLCIPSettingsHelper in every respect except that GetIpModes offers DHCP
 * alongside static addressing, each mode mapped to its resource label.
 */
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.DDFWrapper;
using PelreLin.FenlaRex.AXDeviceConfig.SystemSettings;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers
{
    internal class AX332PLCIPSettingsHelper : AX3PLCIPSettingsHelper
    {
        internal AX332PLCIPSettingsHelper(IDeviceObject devObject) : base(devObject)
        {
        }

        /// <summary>
        /// Replaces the AX3 list, which holds STATIC alone.
        /// </summary>
        protected override Dictionary<IPSettingMode, string> GetIpModes()
        {
            return new Dictionary<IPSettingMode, string>()
            {
                { IPSettingMode.STATIC, Resource.IPSETTINGS_STATIC },
                { IPSettingMode.DHCP, Resource.IPSETTINGS_DHCP },
            };
        }
    }
}
