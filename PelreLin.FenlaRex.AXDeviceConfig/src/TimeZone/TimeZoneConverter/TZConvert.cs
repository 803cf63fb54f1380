// Written for this build: 034's time zone lookup by name (not shipped): the system's time zone of that id (an IANA name on
// Linux, a Windows name on Windows); UTC for a name the system doesn't know.
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.TimeZone.TimeZoneConverter
{
    internal static class TZConvert
    {
        public static TimeZoneInfo GetTimeZoneInfo(string windowsOrIanaTimeZoneId)
        {
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(windowsOrIanaTimeZoneId);
            }
            catch (Exception ex) when (ex is TimeZoneNotFoundException || ex is InvalidTimeZoneException || ex is ArgumentException)
            {
                return TimeZoneInfo.Utc;
            }
        }
    }
}
