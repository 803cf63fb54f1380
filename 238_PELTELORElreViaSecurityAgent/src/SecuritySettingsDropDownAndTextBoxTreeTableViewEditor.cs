using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SecurityAgent
{
    /// <summary>
    /// Editor for the SecuritySettingsTreeTableView. Handles ComboBox and TextBox.
    /// </summary>
    public class SecuritySettingsDropDownAndTextBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        #region ITreeTableViewCellEditor Members

        /// <summary>
        /// Called by the control when edit acceptance has been requested.
        /// </summary>
        /// <param name="node"><see cref="TreeTableViewNode"/> whose value is being edited.</param>
        /// <param name="control">The editor control.</param>
        /// <returns>The new value of the edited item.</returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // A combo box with no selected item falls through and returns its Text. SetValue then
            // ignores that value for a list setting.
            if (control is ComboBox)
            {
                ComboBox comboBox = (ComboBox)control;
                if (comboBox.SelectedItem is KeyValuePair<string, string>)
                {
                    return (KeyValuePair<string, string>)comboBox.SelectedItem;
                }
            }

            return control.Text;
        }

        /// <summary>
        /// Called by the control to obtain an editor control that has been localized
        /// for editing a given cell.
        /// </summary>
        /// <param name="node"><see cref="TreeTableViewNode"/> whose value will be edited.</param>
        /// <param name="nColumnIndex">The index of the column whose value will be edited.</param>
        /// <param name="cImmediate">The character, if any, that caused edit mode
        /// to come into effect; otherwise, the NUL character ('\0'). This value
        /// can be used to provide an immediate response in the editor control.</param>
        /// <param name="bEditComplete">On exit, set <b>true</b> to indicate that
        /// no edit mode is required, and the edit has been completed by the
        /// ITreeTableViewEditor instance.</param>
        /// <returns>A <see cref="Control"/> that will provide an editor interface
        /// to the user.</returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex,
            char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            TreeTableView ttv = node.View;
            if (ttv == null)
                throw new ArgumentException("The node is not associated with a view.");

            Rectangle rc = node.GetBounds(nColumnIndex, CellBoundsPortion.Bounds);

            // This assumes the model node is a SecuritySettingsNode. Any other node type gives
            // null and throws on the next line.
            SecuritySettingsNode ourNode = ttv.GetModelNode(node) as SecuritySettingsNode;

            if (ourNode.SettingType == SecuritySettingType.ListType)
            {
                object value = node.CellValues[nColumnIndex];

                ComboBox comboBox = new ComboBox();
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                // The cell bounds are enlarged to six rows high so the drop-down list area has
                // room for several entries.
                rc.Height = rc.Height * 6;
                comboBox.Bounds = rc;
                comboBox.Font = ttv.Font;
                comboBox.BackColor = ttv.BackColor;
                comboBox.ForeColor = ttv.ForeColor;

                // We use the tag to determine the editor result:

                comboBox.Tag = (value == null ? null : value.GetType());

                comboBox.ValueMember = "Key";
                comboBox.DisplayMember = "Value";

                int maxWidthControl = rc.Width;

                System.Drawing.Graphics cg = comboBox.CreateGraphics();

                // The combo box is filled only when the current value is one of the loaded
                // entries. Otherwise it stays empty, and editing cannot select a value.
                if (ourNode.Setting.SelectableItemValue != null && ourNode.DictDisplayItems.ContainsKey(ourNode.Setting.SelectableItemValue))
                {
                    foreach (KeyValuePair<string,string> entry in ourNode.DictDisplayItems)
                    {
                        // Calculate item width.
                        SizeF tempSize = cg.MeasureString(entry.Value, ttv.Font);
                        
                        // add all string entries
                        comboBox.Items.Add(entry);
                        if (entry.Key == ourNode.Setting.SelectableItemValue)
                        {
                            comboBox.SelectedItem = entry;
                        }
                        
                        // The drop-down widens to the longest display text but never gets narrower
                        // than the cell.
                        if (maxWidthControl < tempSize.Width)
                        {
                            maxWidthControl = (int)tempSize.Width;
                        }
                    }
                }

                comboBox.DropDownWidth = maxWidthControl;
                return comboBox;
            }
            else
            {
                TextBox tb = new TextBox();

                tb.Bounds = rc;
                tb.Font = ttv.Font;
                tb.BackColor = ttv.BackColor;
                tb.ForeColor = ttv.ForeColor;

                if (ourNode.SettingType == SecuritySettingType.IntegerType)
                {
                    tb.Text = ourNode.Setting.EditableItem.IntegerValue.ToString();
                }
                else
                {
                    tb.Text = ourNode.Setting.EditableItem.Value ?? string.Empty;
                }

                return tb;
            }
        }

        /// <summary>
        /// Called by the control to determine whether or not edit mode for a
        /// particular item is to be activated by a single left-click on an item
        /// that is already selected when the left mouse button is released.
        /// </summary>
        /// <param name="node"><see cref="TreeTableViewNode"/> whose value is being edited.</param>
        /// <param name="nColumnIndex">The index of the edited column.</param>
        /// <returns><b>True</b> if one-click editing is required;
        /// <b>false</b> if two-click editing is required.</returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // One-click editing applies only to the value column of child rows. This matches
            // IsEditable on the node.
            if (nColumnIndex == 1 && (node.Parent != null))
                return true;
            else
                return false;
        }

        #endregion
    }
}
