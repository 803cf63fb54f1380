/*
 * Keeps every behavior of AX3PLCIPSettingsHelper unchanged.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.SystemSettings;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCIPSettings.PLCIPSettingsHelpers
{
    internal class AX5PLCIPSettingsHelper : AX3PLCIPSettingsHelper
    {
        internal AX5PLCIPSettingsHelper(IDeviceObject devObject) : base(devObject)
        {
        }
    }
}
