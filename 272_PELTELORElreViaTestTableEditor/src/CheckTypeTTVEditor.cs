/*
 * Cell editor for check-type columns in the tree table view. BeginEdit places a drop-down-only
 * ComboBoxWithHelper over the value area of the cell, fills it from the CheckTypeHelper given at
 * construction and preselects the cell's current value as a list index. AcceptEdit returns the
 * chosen index, the int form that the node's SetValue casts and saves through the same helper.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestTableEditor.TableView;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// TreeTableViewEditor for check types.
    /// </summary>
    internal class CheckTypeTTVEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CheckTypeTTVEditor(CheckTypeHelper helper)
        {
            // The helper decides which type list is offered, for example the invariant types or
            // all types.
            _helper = helper;
        }

        #region ITreeTableViewEditor Members

        public Control BeginEdit(TreeTableViewNode node, int nModelColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException(Strings.Node);
            var view = node.View;
            if (view == null)
                throw new ArgumentException(Strings.TheNodeIsNotAssociatedWithAView);
            // The cell value is expected to be an int index; the cast below fails for any other
            // value.
            var value = node.CellValues[nModelColumnIndex];
            var comboBox =
                new ComboBoxWithHelper
                    {
                        BackColor = view.BackColor,
                        Bounds = node.GetBounds(nModelColumnIndex, CellBoundsPortion.ValueOnly),
                        DropDownStyle = ComboBoxStyle.DropDownList,
                        Font = view.Font,
                        ForeColor = view.ForeColor,
                        IntegralHeight = true,
                        Sorted = false
                    };
            // Items must be added by UseHelper before SelectedIndex is set, otherwise the index
            // would point into an empty list.
            comboBox.UseHelper(_helper);
            comboBox.SelectedIndex = (int)value;
            return comboBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The selected index itself is the edit result; converting it to a check type is left
            // to the node.
            return ((ComboBox)control).SelectedIndex;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Editing never starts on a single click.
            return false;
        }

        #endregion

        private CheckTypeHelper _helper;
    }
}
