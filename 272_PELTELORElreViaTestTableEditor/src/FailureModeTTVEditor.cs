/*
 * Cell editor for failure-mode columns in the tree table view. It always uses the short
 * failure-mode list, shown in a drop-down-only ComboBoxWithHelper sized to the cell's value area.
 * It works with list indices in both directions: the cell value is preselected as an index, and
 * AcceptEdit returns the chosen index for the node to convert to a stored failure mode.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestTableEditor.TableView;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// TreeTableViewEditor for failure modes.
    /// </summary>
    internal class FailureModeTTVEditor : ITreeTableViewEditor
    {
        #region ITreeTableViewEditor Members

        public Control BeginEdit(TreeTableViewNode node, int nModelColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException(Strings.Node);
            var view = node.View;
            if (view == null)
                throw new ArgumentException(Strings.TheNodeIsNotAssociatedWithAView);
            // The cell holds the failure mode as an index into FailureModeHelper.Short, as check
            // nodes supply it.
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
            // Filling the list first lets the index assignment on the next line select an existing
            // item.
            comboBox.UseHelper(FailureModeHelper.Short);
            comboBox.SelectedIndex = (int)value;
            return comboBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // Returns the selected index as an object; the check node's SetValue casts it to int.
            return ((ComboBox)control).SelectedIndex;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // A single click does not open this editor.
            return false;
        }

        #endregion
    }
}
