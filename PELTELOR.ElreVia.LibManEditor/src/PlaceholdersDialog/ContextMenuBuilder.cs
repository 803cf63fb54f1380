// Missing code of part 141 (library manager editor), written for this build: the context menu of the placeholder dialog.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    /// <summary>
    /// The context menu of a placeholder's row: reset the redirection, redirect to another version of the library shown or
    /// (when none is shown) to a candidate library.
    /// </summary>
    internal class ContextMenuBuilder
    {
        public static readonly ContextMenuBuilder Instance = new ContextMenuBuilder();

        ContextMenuBuilder()
        {
        }

        /// <summary>A right click selects the row under the mouse (alone).</summary>
        public void PrepareShowContextMenu(TreeTableView view, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            TreeTableViewNode node = view.GetNodeAt(e.X, e.Y);
            if (node != null && !node.Selected)
            {
                view.DeselectAll();
                node.Selected = true;
                node.Focus(0);
            }
        }

        /// <summary>After a right click: the menu of the selected row, at the mouse.</summary>
        public void ShowContextMenu(Form owner, TreeTableView view, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || view.SelectedNodes.Count != 1)
                return;
            PlaceholderNode2 node = view.GetModelNode(view.SelectedNodes[0]) as PlaceholderNode2;
            if (node == null)
                return;
            ContextMenuStrip menu = BuildMenu(node);
            if (menu.Items.Count > 0)
                menu.Show(view, e.Location);
        }

        /// <summary>The entries for the node's actions.</summary>
        internal ContextMenuStrip BuildMenu(PlaceholderNode2 node)
        {
            var menu = new ContextMenuStrip();
            PlaceholderNode2Actions actions = node.GetActions();
            if (actions.Reset != null)
                menu.Items.Add(new ToolStripMenuItem(string.Format(Strings.ResetRedirectionTo, actions.Reset), null, (s, a) => node.ResetRedirection()));
            if (actions.OtherVersions != null)
            {
                foreach (Version version in actions.OtherVersions)
                {
                    string stLibrary = string.Format("{0}, {1} ({2})", actions.Title, version, actions.Company);
                    menu.Items.Add(new ToolStripMenuItem(string.Format(Strings.RedirectTo, stLibrary), null, (s, a) => node.SetRedirection(stLibrary)));
                }
            }
            if (actions.Candidates != null)
            {
                foreach (string stCandidate in actions.Candidates)
                {
                    string stLibrary = stCandidate;
                    menu.Items.Add(new ToolStripMenuItem(string.Format(Strings.RedirectTo, stLibrary), null, (s, a) => node.SetRedirection(stLibrary)));
                }
            }
            return menu;
        }
    }
}
