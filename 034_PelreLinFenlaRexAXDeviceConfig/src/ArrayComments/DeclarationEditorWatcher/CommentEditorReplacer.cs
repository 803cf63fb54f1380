/*
 * Installs a comment column editor with an array comment button on a declaration table found
 * inside a given control. ReplaceEditor finds the table in two ways: by reading a private field of
 * the control, or else by searching its child controls by name. It then puts a new
 * CommentEditorWithSetArrCmtBtn into the comment column, unless an editor of that type with a
 * non-null inner editor is already there. Exceptions raised while installing are logged, not
 * rethrown.
 */
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher;
using PelreLin.FenlaRex.CommonUtilities;
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments.DeclarationEditorWatcher
{
    class CommentEditorReplacer : IEditorReplacer
    {
        /// <summary>
        /// Name passed to the child-control search that GetSourceControl falls back on when the
        /// private field does not yield a Control.
        /// </summary>
        private string SourceControlName { get { return "_declarationTable"; } }

        public void Initialize()
        {
        }

        public void ReplaceEvent(Control control)
        {
        }

        public void ReplaceEditor(Control control)
        {
            var sourceControl = GetSourceControl(control, SourceControlName);
            if (sourceControl == null) return;

            ReplaceEditor(sourceControl, new CommentEditorWithSetArrCmtBtn());
        }

        private void ReplaceEditor(Control control, ICommentEditor commentEditor)
        {
            if (control == null) return;

            var treeTableView = control as TreeTableView;
            if (treeTableView == null) return;

            try
            {
                // Leaves an already installed button editor in place, so repeated calls don't
                // replace or stack editors.
                if (treeTableView.GetColumnEditor(Utility.COMMENT_COLUMN_INDEX) is CommentEditorWithSetArrCmtBtn buttonCommentEditor && buttonCommentEditor.CommentEditor != null)
                {
                    return;
                }

                // An editor whose inner CommentEditor is null is not installed, and the column
                // keeps its current editor.
                if (commentEditor.CommentEditor == null) return;

                // The table's private list view becomes the editor's parent when that field reads
                // as a Control; otherwise the editor is installed without a parent.
                var parentControl = Reflection.GetPrivateFieldValue(treeTableView, "_listView") as Control;
                if (parentControl != null)
                {
                    commentEditor.SetParent(parentControl);
                }

                // The cast throws if the editor does not implement ITreeTableViewEditor, and the
                // catch below logs that.
                treeTableView.SetColumnEditor(Utility.COMMENT_COLUMN_INDEX, (ITreeTableViewEditor)commentEditor);
            }
            catch (Exception exception)
            {
                APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), exception.Message);
            }
        }

        private Control GetSourceControl(Control control, string controlName)
        {
            // The control's private field is tried first; the child search by controlName runs
            // only when the field is null or not a Control.
            var result = Reflection.GetPrivateFieldValue(control, "_declarationTable");

            if (result != null)
            {
                var targetControl = result as Control;
                if (targetControl != null) return targetControl;
            }

            Control targetControlResult;
            var success = AXDeviceConfig.EditorWatcher.Utilities.TryGetTargetControl(control.Controls, controlName, out targetControlResult);
            if (!success) return null;

            return targetControlResult;
        }
    }
}
