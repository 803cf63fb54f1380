/*
 * One time zone entry: index, name, standard and daylight UTC offsets, and a default name.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.TimeZone
{
    internal interface ITimeZoneInfo
    {
        int Index { get; }
        string TimeZoneNamne { get; }
        string UtcOffset { get; }
        string UtcDstOffset { get; }
        string DefaultTimeZoneName { get; }
    }
}
