// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>The format byte in front of the time stamp of a device log entry in a core dump.</summary>
    internal enum TimeStampFormats : byte
    {
        TimestampUs = 0,
        /// <summary>Seconds since 1970-01-01 (UTC).</summary>
        TimestampUTC = 1,
        TimestampNs = 2,
        TimestampMs = 3,
        /// <summary>Milliseconds since 1970-01-01 (UTC), stored in 64 bits.</summary>
        TimestampHighRes = 4
    }
}
