// Written for this build: part of 116's own code that was not shipped: the base of the views of its editors.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// The view of an alarm object editor in the main window: it hands the user's focus and selection to its
    /// controller, tells it when it is gone, and offers the context menu on its tables.
    /// </summary>
    public abstract class AlarmObjectEditorView : UserControl, IView, IAlarmObjectEditorModelListener
    {
        internal static readonly Color DISABLED_TABLE_BACKGROUND_COLOR = SystemColors.Control;

        IAlarmObjectEditorViewListener _listener;

        internal IAlarmObjectEditorViewListener AlarmObjectEditorViewListener
        {
            get { return _listener; }
            set { _listener = value; }
        }

        /// <summary>The place the editor selected last (e.g. for a message) and its length.</summary>
        public long SelectionPosition { get; private set; }

        public int SelectionLength { get; private set; }

        /// <summary>Selects a place of the editor (as a message names it).</summary>
        protected abstract void Select(long nPosition, int nLength, long lPositionId, short sPositionOffset);

        /// <summary>Selects the place the editor position names (its lowest byte the place inside it).</summary>
        public void Select(long nPosition, int nLength)
        {
            Select(nPosition, nLength, nPosition, 0);
        }

        #region IAlarmObjectEditorModelListener

        public void SetEnabled(bool bEnabled)
        {
            Enabled = bEnabled;
        }

        public virtual void FocusLost(Control control, AbstractTreeTableModel treeTableModel)
        {
        }

        public virtual void FocusGot(Control control, AbstractTreeTableModel treeTableModel, int iCaretPosition)
        {
        }

        public void SetSelection(long nPosition, int nLength)
        {
            SelectionPosition = nPosition;
            SelectionLength = nLength;
        }

        #endregion

        /// <summary>A right click on the table shows the context menu of the main window's commands.</summary>
        protected void ActivateTreeTableViewContextMenu(TreeTableView table)
        {
            table.MouseUp += (sender, e) =>
            {
                if (e.Button == MouseButtons.Right && APEnvironment.Engine.Frame != null)
                    APEnvironment.Engine.Frame.DisplayContextMenu(System.Guid.Empty, this, table.SelectedNodes, table, e.Location);
            };
        }

        /// <summary>Focuses the one-line editor and selects the characters.</summary>
        protected void SetFocus(SingleLineIECTextEditorControl control, short sPositionOffset, int iLength)
        {
            control.Focus();
            control.Select(sPositionOffset, iLength);
        }

        /// <summary>Focuses the cell of the table (null or a row out of range: nothing); with bEdit the characters are where an edit starts.</summary>
        protected void FocusCell(TreeTableView table, int nRow, int nColumn, short sPositionOffset, int iLength, bool bEdit)
        {
            if (table == null || nRow < 0 || nRow >= table.Nodes.Count)
                return;
            TreeTableViewNode node = table.Nodes[nRow];
            table.Focus();
            node.Selected = true;
            node.Focus(nColumn);
            ColumnWidthPreservingTreeTable preserving = table as ColumnWidthPreservingTreeTable;
            if (bEdit && preserving != null)
                preserving.SetEditPositionOffset(node, sPositionOffset, iLength, false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _listener != null)
            {
                _listener.PresentationLayerDisposed();
                _listener = null;
            }
            base.Dispose(disposing);
        }
    }
}
