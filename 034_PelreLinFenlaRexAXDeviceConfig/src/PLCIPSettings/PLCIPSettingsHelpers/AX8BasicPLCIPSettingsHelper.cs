/*
 * Behaves like AX8PLCIPSettingsHelper except that it builds interface names from a different
 * format resource.
 */
using PELTELOR.ElreVia.DeviceObject;
using System.Globalization;
using PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.DDFWrapper;
using PelreLin.FenlaRex.AXDeviceConfig.SystemSettings;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers
{
    internal class AX8BasicPLCIPSettingsHelper : AX8PLCIPSettingsHelper
    {
        internal AX8BasicPLCIPSettingsHelper(IDeviceObject devObject) : base(devObject)
        {
        }

        public override bool GetInterfaceName(int portIndex, out string interfaceName)
        {
            interfaceName = string.Empty;
            if (null == this.DevObject)
                return false;

            // The name comes from the port index, not from the device, so it succeeds for any
            // index once a device object exists. AX8's TryGetIPAddress compares against this name.
            interfaceName = string.Format(CultureInfo.InvariantCulture, Resource.IPSETTINGS_ETHERNETX_INTERFACE_NAME, portIndex);
            return true;
        }
    }
}
