// Stand-in of the host's application composer (an IDE core plug-in) type ILogger: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Logs the messages of a generation run (to the message store, under the composer's category).</summary>
    public interface ILogger
    {
        void Log(ELogSeverity severity, ILoggerPos position, string stMessage);
    }
}
