/*
 * Watches tabular declaration editors of the objects the watch list matcher accepts. On
 * ReplaceEvent it finds the tabular editor page and hands it to CommentEditorReplacer, which
 * installs the comment editor with the array comment button.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments.DeclarationEditorWatcher
{
    [TypeGuid("{6E3FFC0C-FE5E-418A-9AF7-C3A8103DCA03}")]
    class TabularDeclarationEditorWatcher : BaseDeclarationEditorWatcher<TabularDeclarationEditorMathcer, CommentEditorReplacer>,
        IEditorOpenWatcher
    {
        protected override string TargetEditorPageName { get { return "TabularDeclarationEditor"; } }

        public override void ReplaceEvent(IView view)
        {
            Control targetPage = null;
            if (!TryGetPage(view.Control.Controls, out targetPage)) return;

            // The page is passed on only when EventReplacer implements IEditorReplacer; otherwise
            // nothing happens.
            var editorReplacer = EventReplacer as IEditorReplacer;
            editorReplacer?.ReplaceEditor(targetPage);
        }
    }

    /// <summary>
    /// Adds nothing of its own, so it applies the watch list matching rules as they are.
    /// </summary>
    class TabularDeclarationEditorMathcer : WatchListViewMathcer
    {
    }
}
