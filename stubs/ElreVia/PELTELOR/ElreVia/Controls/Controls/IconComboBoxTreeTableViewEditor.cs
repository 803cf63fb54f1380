// Stand-in of the host (IDE core) type IconComboBoxTreeTableViewEditor: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits a cell by choosing one of its items in an icon combo box; the value taken is the item's tag.</summary>
    public class IconComboBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public IconComboBoxTreeTableViewEditor(List<IconComboBoxItem> items)
        {
            Items = items == null ? new IconComboBoxItem[0] : items.ToArray();
        }

        public IconComboBoxItem[] Items { get; set; }

        /// <summary>The item to select for the cell's value (-1: none): the item whose tag or text is the value.</summary>
        public virtual int GetIndexToSelect(object value)
        {
            for (int i = 0; Items != null && i < Items.Length; i++)
                if (Equals(Items[i].Tag, value) || (value != null && Items[i].Text == value.ToString()))
                    return i;
            return -1;
        }

        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            IconComboBox comboBox = new IconComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            if (Items != null)
                comboBox.Items.AddRange(Items);
            if (node != null)
            {
                comboBox.SelectedIndex = GetIndexToSelect(nColumnIndex < node.CellValues.Count ? node.CellValues[nColumnIndex] : null);
                if (node.View != null)
                    comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Bounds);
            }
            return comboBox;
        }

        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ComboBox comboBox = control as ComboBox;
            IconComboBoxItem item = comboBox == null ? null : comboBox.SelectedItem as IconComboBoxItem;
            return item == null ? null : item.Tag;
        }
    }
}
