// Stand-in of the host (IDE core) type FrameExtensions: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// Calls of the main window that some views make beyond the frame's interface: a context menu
    /// of the window's commands, and the icon of an object (the stand-in has no object icons).
    /// </summary>
    public static class FrameExtensions
    {
        /// <summary>Shows a context menu at the point of the control: the commands of the main window's menus.</summary>
        public static void DisplayContextMenu(this IFrame frame, Guid contextMenuGuid, object target, object selection, Control control, Point pt)
        {
            MenuStrip mainMenu = frame?.Form?.MainMenuStrip;
            if (mainMenu == null || control == null)
                return;
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (ToolStripItem item in mainMenu.Items)
            {
                ToolStripMenuItem category = item as ToolStripMenuItem;
                if (category == null)
                    continue;
                ToolStripMenuItem copy = new ToolStripMenuItem(category.Text);
                foreach (ToolStripItem command in category.DropDownItems)
                {
                    ToolStripItem source = command;
                    copy.DropDownItems.Add(new ToolStripMenuItem(command.Text, null, (s, e) => source.PerformClick()) { Enabled = command.Enabled });
                }
                menu.Items.Add(copy);
            }
            menu.Closed += (s, e) => menu.BeginInvoke(new Action(menu.Dispose));
            menu.Show(control, pt);
        }

        /// <summary>The icon of an object (open or closed); null, the stand-in shows objects without icons.</summary>
        public static Icon GetIconForObject(this IFrame frame, IMetaObjectStub metaObject, bool bOpen)
        {
            return null;
        }

        /// <summary>The icon of the object with its overlays (the stand-in frame has no object icons: null).</summary>
        public static Image GetComplexIconForObject(this IFrame frame, IMetaObjectStub metaObject, bool bLarge)
        {
            return null;
        }

        /// <summary>The picture of an object with its overlays (open or closed); null, the stand-in shows objects without icons.</summary>
        public static Image GetComplexIconForObject(this IFrame2 frame, IMetaObjectStub metaObject, bool bOpen)
        {
            return null;
        }
    }
}
