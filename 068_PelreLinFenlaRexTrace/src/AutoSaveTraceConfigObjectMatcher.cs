/*
 * Editor watcher that matches only objects implementing IAutoSaveTraceConfigObject, so watching
 * applies just to auto-save trace configurations.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Trace.EditorWatcher;
using PelreLin.FenlaRex.Trace.Itf;

namespace PelreLin.FenlaRex.Trace
{
    class AutoSaveTraceConfigObjectMatcher : BaseEditorWatcher
    {
        public override bool GetMatch(IObject @object)
        {
            return @object is IAutoSaveTraceConfigObject;
        }
    }
}
