// Plain replacement of TD.SandBar's MenuBar (commercial toolbar suite, not served by any registry): not the real library.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TD.SandBar
{
    /// <summary>
    /// A menu bar. It can give a control a context menu (SetSandBarMenu): a right click on the control raises the menu's
    /// BeforePopup and shows its entries as a plain context menu; choosing one activates it.
    /// </summary>
    public class MenuBar : Control
    {
        public enum MdiButtonDisplayMode
        {
            MainMenu,
            Never,
            Always
        }

        readonly ToolbarItemBaseCollection _items = new ToolbarItemBaseCollection();
        readonly Dictionary<Control, MenuBarItem> _contextMenus = new Dictionary<Control, MenuBarItem>();

        public MenuBar()
        {
            Dock = DockStyle.Top;
            Height = 0;
        }

        public Guid Guid { get; set; }

        public ToolbarItemBaseCollection Items
        {
            get { return _items; }
        }

        public MdiButtonDisplayMode MdiButtonDisplay { get; set; }

        public Form OwnerForm { get; set; }

        public bool ShowMdiSystemMenu { get; set; }

        /// <summary>The context menu of the control (null: none).</summary>
        public MenuBarItem GetSandBarMenu(Control control)
        {
            MenuBarItem menu;
            return control != null && _contextMenus.TryGetValue(control, out menu) ? menu : null;
        }

        public void SetSandBarMenu(Control control, MenuBarItem menu)
        {
            if (control == null)
                return;
            if (!_contextMenus.ContainsKey(control))
                control.MouseUp += OnControlMouseUp;
            _contextMenus[control] = menu;
        }

        void OnControlMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            var control = (Control)sender;
            MenuBarItem menu = GetSandBarMenu(control);
            if (menu == null)
                return;
            menu.PerformBeforePopup();
            var strip = new ContextMenuStrip();
            foreach (ToolbarItemBase item in menu.Items)
            {
                var entry = item as MenuItemBase;
                if (entry == null)
                    continue;
                if (entry.BeginGroup && strip.Items.Count > 0)
                    strip.Items.Add(new ToolStripSeparator());
                ToolStripItem stripItem = strip.Items.Add(entry.Text, null, (s, a) => entry.PerformActivate());
                stripItem.Enabled = entry.Enabled;
            }
            strip.Show(control, e.Location);
        }
    }
}
