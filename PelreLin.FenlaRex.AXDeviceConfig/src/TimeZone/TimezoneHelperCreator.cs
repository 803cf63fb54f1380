// Written for this build: 034's choice of the time zone helper of a controller (not shipped): the Linux controllers have
// one; other controllers' time zone can't be set from the page.
using PELTELOR.ElreVia.Core.Device;

namespace PelreLin.FenlaRex.AXDeviceConfig.TimeZone
{
    internal static class TimezoneHelperCreator
    {
        public static ITimeZoneHelper Create(IDeviceIdentification deviceId)
        {
            return new LinuxTimeZoneHelper();
        }
    }
}
