/*
 * Watches watch list views of the objects WatchListViewMathcer accepts. Each time the base class
 * timer runs for a found page, it hooks that page's tree AfterExpand event through
 * VarsNodeExpandEventReplacer, so expanded array nodes get their element comments.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments.DeclarationEditorWatcher
{
    [TypeGuid("{6A8EFBC7-C9E4-4D76-A085-A22F27597046}")]
    class WatchListViewWatcher : BaseDeclarationEditorWatcher<WatchListViewMathcer, VarsNodeExpandEventReplacer>, IEditorOpenWatcher
    {
        protected override string TargetEditorPageName { get { return "WatchListView"; } }

        protected override void TimerDoWork(TimerState state, Control page)
        {
            EventReplacer.ReplaceEvent(page);
        }
    }
}
