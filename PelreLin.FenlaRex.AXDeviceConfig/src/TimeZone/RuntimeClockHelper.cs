// Written for this build: 034's check of the controllers whose runtime clock the system settings page reads and writes
// ("rtc-get", "rtc-set"; not shipped): the Linux controllers of the family.
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.AXDeviceConfig.TimeZone
{
    internal static class RuntimeClockHelper
    {
        public static bool Match(IDeviceIdentification deviceId)
        {
            return LinuxTimeZoneHelper.Match(deviceId);
        }
    }
}
