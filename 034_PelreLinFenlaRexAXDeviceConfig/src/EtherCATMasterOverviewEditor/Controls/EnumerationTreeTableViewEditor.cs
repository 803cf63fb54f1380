/*
 * Supplies an in-place drop-down editor for tree table cells holding enum T values. BeginEdit
 * builds a combo box listing each value's description, optionally preceded by an empty entry, and
 * selects the cell's current value. AcceptEdit returns the selected position, shifted down by one
 * when the empty entry exists.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using PelreLin.FenlaRex.ControlLib.Utility;
    using PELTELOR.ElreVia.Controls.Controls;
    using ControlsIf = PELTELOR.ElreVia.Controls.Controls;

    internal class EnumerationTreeTableViewEditor<T> : ControlsIf.ITreeTableViewEditor
        where T : Enum
    {
        private bool AllowEmptyValue { get; }
        private ArrayList Items { get; } = new ArrayList();

        public EnumerationTreeTableViewEditor(bool bAllowEmptyValue)
        {
            // Enum.GetValues orders values by underlying value. This list order sets the combo
            // order and therefore the index that AcceptEdit returns, which is a position in this
            // list.
            this.Items.AddRange(Enum.GetValues(typeof(T)));
            this.AllowEmptyValue = bAllowEmptyValue;
        }

        public Control BeginEdit(
            ControlsIf.TreeTableViewNode node,
            int nColumnIndex,
            char cImmediate,
            ref bool bEditComplete)
        {
            if (null == node)
                throw new ArgumentNullException("node");
            if (null == node.View)
                throw new ArgumentException("The node is not associated with a view.");

            // Cells that do not hold a T get no edit control.
            if (!(node.CellValues[nColumnIndex] is T item))
                return null;

            return this.GenerateComboBox(node, nColumnIndex, item);
        }

        private ComboBox GenerateComboBox(ControlsIf.TreeTableViewNode node, int nColumnIndex, T enm)
        {
            ComboBox comboBox = new ComboBox();
            comboBox.BackColor = node.View.BackColor;
            comboBox.Bounds = node.GetBounds(nColumnIndex, ControlsIf.CellBoundsPortion.Text);
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.Font = node.View.Font;
            comboBox.ForeColor = node.View.ForeColor;
            comboBox.IntegralHeight = true;
            comboBox.Sorted = false;

            int itemStartIndex = 0;
            if (this.AllowEmptyValue)
            {
                comboBox.Items.Add(string.Empty);
                itemStartIndex = 1;
            }

            UpdateComboBoxItems(node, nColumnIndex, comboBox);

            // The lookup is by description text, so when two values share a description the first
            // one is selected. If the value is not found, the selection becomes -1 (none) without
            // the empty entry, or 0 (the empty entry) with it.
            int selectedIndex = comboBox.Items.IndexOf(this.ConvertToString(enm));
            comboBox.SelectedIndex = selectedIndex < 0 ? itemStartIndex - 1 : selectedIndex;

            return comboBox;
        }

        protected virtual void UpdateComboBoxItems(ControlsIf.TreeTableViewNode node, int nColumnIndex, ComboBox comboBox)
        {
            foreach (var enm in this.Items)
            {
                string enmName = this.ConvertToString(enm);
                comboBox.Items.Add(enmName);
            }
        }

        public object AcceptEdit(ControlsIf.TreeTableViewNode node, Control control)
        {
            // With the empty entry at position 0, picking the first enum item (position 1) returns
            // 0 and picking the empty entry returns -1. Without the empty entry, the position is
            // returned as is, and -1 means nothing is selected.
            int index = ((ComboBox) control).SelectedIndex;

            if (this.AllowEmptyValue)
                return index - 1;

            return index;
        }

        public bool OneClickEdit(ControlsIf.TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }

        /// <summary>
        /// Non-enum values show as an empty string. Enum values show the description from
        /// EnumHelper.
        /// </summary>
        protected virtual string ConvertToString(object value)
        {
            if (!(value is Enum enumValue))
                return string.Empty;

            return EnumHelper.GetEnumDescription(enumValue);
        }
    }
}
