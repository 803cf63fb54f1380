// Stand-in of the host (IDE core) type ILoggerEntries: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>An entry of the log of a device, as read from it.</summary>
    public interface ILoggerEntries
    {
        LogSeverity GetSeverity();

        uint CmpID { get; }

        TimeFormat TimeFormat { get; }

        /// <summary>The raw time stamp in the unit of <see cref="TimeFormat"/> (32 bits, as the device's log holds it).</summary>
        uint TimestampTick { get; }

        DateTime TimeStamp { get; }

        string Info { get; }

        /// <summary>The error id of the entry (its component's own number; 023's logger filter reads it).</summary>
        uint ErrorID { get; }
    }
}
