// Stand-in of the host (IDE core) type LogSeverity: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>The severity of a device log entry.</summary>
    public enum LogSeverity
    {
        UNKNOWN,
        INFORMATION,
        WARNING,
        ERROR,
        EXCEPTION,
        FATAL_EXCEPTION,
        ELDebug,
        SystemDebug
    }
}
