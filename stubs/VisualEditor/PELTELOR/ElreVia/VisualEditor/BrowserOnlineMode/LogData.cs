// Stand-in half of the host's visual editor plug-in (type LogData): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{
    /// <summary>A console call of the browser page, as its developer tools report it (JSON, names as sent).</summary>
    internal class LogData
    {
        /// <summary>The kind of call ("log", "info", "warning", "error", ...).</summary>
        public string type;

        public LogDataArgument[] args;
    }
}
