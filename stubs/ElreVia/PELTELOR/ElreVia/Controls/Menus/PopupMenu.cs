// Stand-in of the host (IDE core) type PopupMenu: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Menus
{
    /// <summary>A context menu of menu commands, shown at a screen point (a WinForms context menu in the stand-in).</summary>
    public class PopupMenu
    {
        public IList<MenuCommand> MenuCommands { get; } = new List<MenuCommand>();

        /// <summary>Shows the menu at the screen point; choosing an entry runs its handler.</summary>
        public void TrackPopup(Point screenPos)
        {
            var menu = new ContextMenuStrip();
            foreach (MenuCommand command in MenuCommands)
            {
                MenuCommand cmd = command;
                ToolStripItem item = menu.Items.Add(cmd.Text);
                item.Enabled = cmd.Enabled;
                item.Click += (sender, e) => cmd.Click?.Invoke(cmd, EventArgs.Empty);
            }
            menu.Show(screenPos);
        }
    }
}
