// Stand-in of the host (IDE core) type LogSeverity: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>The severity of a log entry in the log page.</summary>
    public enum LogSeverity
    {
        Info,
        Warning,
        Error,
        Exception,
        Debug,
        Log
    }
}
