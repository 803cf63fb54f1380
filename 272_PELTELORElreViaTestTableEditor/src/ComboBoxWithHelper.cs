using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestTableEditor.TableView;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Combo box whose items can carry a description that is drawn right-aligned in the drop-down
    /// list.
    /// </summary>
    internal class ComboBoxWithHelper : ComboBox
    {
        public ComboBoxWithHelper()
        {
            // Owner drawing is needed so OnDrawItem can place descriptions at the right edge.
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        /// <summary>
        /// Call this only once per instance: items are appended, and the description width only
        /// ever grows.
        /// </summary>
        public void UseHelper(IComboBoxHelper helper)
        {
            _itemForKey = helper.ItemForKey;
            Items.AddRange(helper.Items);

            using (CreateGraphics())
            {
                int w;
                int maxWidthAll = 0;
                string description;

                foreach (var item in helper.Items)
                {
                    if (item is ComboBoxItem)
                    {
                        var ci = item as ComboBoxItem;
                        if (!string.IsNullOrWhiteSpace(ci.Description))
                        {
                            w = TextRenderer.MeasureText(ci.Description, Font).Width;
                            _maxWidthDesc = Math.Max(w, _maxWidthDesc);
                            // For measuring only, the item and its description are joined with a
                            // two-character gap, so the drop-down fits both on one line.
                            description = string.Format("{0}__{1}", ci.Item.ToString(), ci.Description);
                        }
                        else
                        {
                            description = ci.Item.ToString();
                        }
                    }
                    else
                    {
                        description = item.ToString();
                    }
                    w = TextRenderer.MeasureText(description, Font).Width;
                    maxWidthAll = Math.Max(w, maxWidthAll);
                }

                maxWidthAll += 4; //Otherwise there is no margin between column and symbol "drop down". 

                // The drop-down is only widened, never narrowed below its default width.
                if (DropDownWidth < maxWidthAll)
                    DropDownWidth = maxWidthAll;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (_itemForKey != null)
            {
                // The helper keeps the previous key and time through refs, so consecutive
                // keystrokes can be combined.
                var key = _itemForKey(e.KeyCode, ref _previousKeyCode, ref _previousKeyTime);
                if (key != null)
                    SelectedItem = AbstractComboBoxHelper.GetItem(Items, key);
            }
            base.OnKeyDown(e);
        }

        #region OnDrawItem
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();

            //e.Index is -1 if there are no entries
            if (e.Index < 0)
                return;

            var currItem = Items[e.Index];

            // The edit area shows only the item text; descriptions appear only in the list.
            if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
            {
                var sampleText = currItem.ToString();
                using (var brush = new SolidBrush(e.ForeColor))
                    e.Graphics.DrawString(sampleText, Font, brush, new Point(e.Bounds.X, e.Bounds.Y));
            }
            else
            {
                var itemString = currItem.ToString();
                string description = null;
                if (currItem is ComboBoxItem)
                {
                    description = (currItem as ComboBoxItem).Description;
                }
                if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
                    e.DrawFocusRectangle();
                using (var brush = new SolidBrush(e.ForeColor))
                {
                    e.Graphics.DrawString(itemString, Font, brush, new Point(e.Bounds.X, e.Bounds.Y));
                    if (!string.IsNullOrWhiteSpace(description))
                    {
                        // Descriptions are aligned 2 pixels from the right edge, using the widest
                        // description, so they line up in one column.
                        e.Graphics.DrawString(description, Font, brush, new Point(e.Bounds.Right - _maxWidthDesc - 2, e.Bounds.Y));
                    }
                }
            }
        }
        #endregion

        #region State
        private GetItemForKey _itemForKey;
        private Keys _previousKeyCode;
        private DateTime _previousKeyTime = DateTime.MinValue;
        private int _maxWidthDesc = 0;
        #endregion
    }
}
