/*
 * Matches editors whose object is an ITraceObject; both trace watchers rely on it through
 * GetMatch.
 */
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Trace.EditorWatcher;
using PELTELOR.ElreVia.TraceObject;

namespace PelreLin.FenlaRex.Trace
{
    internal class TraceEditorMatcher : BaseEditorWatcher
    {
        public override bool GetMatch(IObject @object)
        {
            return (@object is ITraceObject);
        }
    }
}
