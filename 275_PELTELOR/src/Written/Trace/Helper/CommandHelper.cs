// Written for this build: the trace commands' helper (is a trace editor in front).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Trace.Helper
{
    internal static class CommandHelper
    {
        /// <summary>
        /// For a context menu: whether the active view is a trace editor (the menu was opened on it). For the main menu
        /// and toolbars: whether a trace editor is the active view, in front of the other views.
        /// </summary>
        internal static bool TraceInFrontOrActiveForContextMenu(bool bContextMenu)
        {
            IView view = SystemInstances.EngineOrNull?.Frame?.ActiveView;
            if (view is ITraceEditor == false)
                return false;
            if (bContextMenu)
                return true;
            var control = view as System.Windows.Forms.Control;
            return control == null || control.Parent == null || control.Parent.Controls.GetChildIndex(control) == 0;
        }
    }
}
