/*
 * Builds read and write shell commands for the time zone, parses replies with a fallback default,
 * and lists zones.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.TimeZone
{
    internal interface ITimeZoneHelper
    {
        string GetReadShellCmd();
        string GetWriteShellCmd(object value);
        bool TryParseResponse(string response, object defaultValue, out object value);
        IList<object> GetTimezones();
        object GetDefaultTimeZone();
    }
}
