// Plain replacement of TD.SandBar's ToolBar (commercial toolbar suite, not served by any registry): not the real library.
using System;
using System.Windows.Forms;

namespace TD.SandBar
{
    /// <summary>
    /// A toolbar docked at the top of its parent, holding button and label items. It shows them on an inner tool strip, left
    /// to right: a button item as a button with its text (or its icon; with neither, its tool tip) and tool tip, pressed while
    /// checked, its click activating the item; any other item as its text, in its colour; a separator before a group. A
    /// change of an item shows at once.
    /// </summary>
    public class ToolBar : Control
    {
        readonly ToolbarItemBaseCollection _items = new ToolbarItemBaseCollection();
        readonly ToolStrip _strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden };

        public ToolBar()
        {
            Dock = DockStyle.Top;
            Height = 25;
            Controls.Add(_strip);
            _items.Changed += (sender, e) => ShowItems();
        }

        /// <summary>Identifies the toolbar in a saved layout.</summary>
        public Guid Guid { get; set; }

        public ToolbarItemBaseCollection Items
        {
            get { return _items; }
        }

        public ToolBarRenderer Renderer { get; set; }

        /// <summary>Puts a separator and a button or text on the strip for each item (the separator shows where a group begins).</summary>
        void ShowItems()
        {
            _strip.Items.Clear();
            foreach (ToolbarItemBase item in _items)
            {
                var button = item as ButtonItem;
                _strip.Items.Add(new ToolStripSeparator());
                _strip.Items.Add(button != null ? new ToolStripButton(null, null, (sender, e) => button.PerformActivate()) : (ToolStripItem)new ToolStripLabel());
                item.Changed -= OnItemChanged;
                item.Changed += OnItemChanged;
                OnItemChanged(item, EventArgs.Empty);
            }
        }

        /// <summary>Shows the item's state on its separator and its button or text.</summary>
        void OnItemChanged(object sender, EventArgs e)
        {
            var item = (ToolbarItemBase)sender;
            int nIndex = _items.IndexOf(item);
            if (nIndex < 0)
                return;
            var button = item as ButtonItem;
            var statusBarItem = item as StatusBarItem;
            ToolStripItem shown = _strip.Items[2 * nIndex + 1];
            _strip.Items[2 * nIndex].Available = item.BeginGroup && item.Visible && nIndex > 0;
            shown.Text = button != null && item.Text.Length == 0 && button.Icon == null ? item.ToolTipText : item.Text;
            shown.Image = button != null && button.Icon != null ? button.Icon.ToBitmap() : null;
            shown.ToolTipText = item.ToolTipText;
            shown.Enabled = item.Enabled;
            shown.Available = item.Visible;
            if (button != null)
                ((ToolStripButton)shown).Checked = button.Checked;
            if (statusBarItem != null)
                shown.ForeColor = statusBarItem.ForeColor;
        }
    }
}
