// Stand-in of the host (IDE core) type TimeFormat: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>The unit of the time stamp of a device log entry.</summary>
    public enum TimeFormat
    {
        Hundreds,
        Seconds,
        MilliSeconds,
        NanoSeconds,
        Ticks
    }
}
