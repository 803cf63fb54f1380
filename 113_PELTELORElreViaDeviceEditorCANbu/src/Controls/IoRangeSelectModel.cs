/*
 * Presents IORange entries as rows of a flat, five-column tree table bound to a given
 * TreeTableView. The constructor defines the columns in the order name, count, datatype, index and
 * force-new-PDO flag. That order must match the column constants that IoRangeSelectNode switches
 * on in GetValue. AddSDONode wraps one IORange in an IoRangeSelectNode and adds it as a root row,
 * so every row sits at top level.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    class IoRangeSelectModel : AbstractTreeTableModel
    {
        /// <summary>
        /// View passed to the constructor; AddSDONode wraps each insert in this view's BeginUpdate
        /// and EndUpdate calls.
        /// </summary>
        private TreeTableView _view;
        #region --- Constructor ---
        public IoRangeSelectModel(TreeTableView view)
            : base()
        {
            this._view = view;
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnRangeName,
                                           HorizontalAlignment.Left,
                                           LabelTreeTableViewRenderer.NormalString,
                                           TextBoxTreeTableViewEditor.TextBox,
                                           false);
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnCount,
                                           HorizontalAlignment.Left,
                                           LabelTreeTableViewRenderer.NormalString,
                                           TextBoxTreeTableViewEditor.TextBox,
                                           false);
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnDatatype,
                                           HorizontalAlignment.Left,
                                           LabelTreeTableViewRenderer.NormalString,
                                           TextBoxTreeTableViewEditor.TextBox,
                                           false);
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnIndex,
                                           HorizontalAlignment.Right,
                                           LabelTreeTableViewRenderer.NormalString,
                                           TextBoxTreeTableViewEditor.TextBox,
                                           false);
            // The flag column uses check box rendering and editing, while every other column shows
            // plain text.
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnForceNewPdo,
                                           HorizontalAlignment.Right,
                                           CheckBoxTreeTableViewRenderer.CheckBox,
                                           CheckBoxTreeTableViewEditor.CheckBox,
                                           false);
        }
        #endregion

        /// <summary>
        /// Wraps the range in a node that keeps a reference to this model and adds it as a root.
        /// EndUpdate sits in finally so the view leaves update mode even if node creation or
        /// insertion throws. In that case the exception propagates and nothing is returned.
        /// </summary>
        public IoRangeSelectNode AddSDONode(IORange item)
        {
            IoRangeSelectNode result = null;
            try
            {
                _view.BeginUpdate();
                result = new IoRangeSelectNode(item, this);
                this.UnderlyingModel.AddRootNode(result);

            }
            finally
            {
                this._view.EndUpdate();
            }
            return result;
        }

        #region Properties

        public TreeTableView View
        {
            get
            {
                return _view;
            }
        }
        #endregion
    }
}
