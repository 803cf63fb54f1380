// Stand-in half of the host's visual editor plug-in (type LogDataArgument): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{
    /// <summary>An argument of a console call: its script type ("string", "number", ...) and value.</summary>
    internal class LogDataArgument
    {
        public string type;

        public object value;
    }
}
