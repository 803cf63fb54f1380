// Stand-in of the host (IDE core) type MainForm: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Frame
{
    /// <summary>The host's main form: its caption and the context menus it opens.</summary>
    public class MainForm : Form
    {
        /// <summary>Set while a context menu opened by <see cref="DisplayContextMenu"/> is open.</summary>
        bool _bInDisplayContextMenu;

        /// <summary>The caption: the product name, and the name of the primary project when one is open.</summary>
        public void AdaptCaption()
        {
            IProject project = SystemInstances.EngineOrNull?.Projects.PrimaryProject;
            Text = project == null ? Application.ProductName : Application.ProductName + " - " + System.IO.Path.GetFileNameWithoutExtension(project.Path);
        }

        /// <summary>
        /// Opens the menu at the point of the control, unless a menu opened here is still open.
        /// The stand-in shows the menu as given; <paramref name="commandGuids"/> and
        /// <paramref name="bFocus"/> are not used.
        /// </summary>
        public void DisplayContextMenu(ContextMenuStrip contextMenu, Control control, Point point, Guid[] commandGuids, bool bFocus)
        {
            if (_bInDisplayContextMenu)
                return;
            _bInDisplayContextMenu = true;
            contextMenu.Closed += (sender, e) => _bInDisplayContextMenu = false;
            contextMenu.Show(control, point);
        }
    }
}
