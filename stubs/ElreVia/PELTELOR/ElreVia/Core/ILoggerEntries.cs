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

        /// <summary>The raw time stamp in the unit of <see cref="TimeFormat"/>.</summary>
        ulong TimestampTick { get; }

        DateTime TimeStamp { get; }

        string Info { get; }
    }
}
