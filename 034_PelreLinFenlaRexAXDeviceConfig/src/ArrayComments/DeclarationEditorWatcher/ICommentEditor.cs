/*
 * Declares a tree-table cell editor that also exposes a CommentEditor object and can be attached
 * to a parent control.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments.DeclarationEditorWatcher
{
    internal interface ICommentEditor: ITreeTableViewEditor
    {
        object CommentEditor { get; }

        void SetParent(Control control);
    }
}
