using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SecurityAgent
{
    /// <summary>
    /// Implements ITreeTableViewRenderer for the SecuritySettingsTreeTableView.
    /// </summary>
    public class SecuritySettingsIconLabelTreeTableViewRenderer : IconLabelTreeTableViewRenderer
    {
        /// <summary>
        /// Creates a new instance of the SecuritySettingsTreeTableViewRenderer class.
        /// </summary>
        public SecuritySettingsIconLabelTreeTableViewRenderer()
            : base(false)
        {
        }

        /// <summary>
        /// Called by the renderer to find the font style to use for a given cell.
        /// </summary>
        /// <param name="node">The node for which to get the font style.</param>
        /// <param name="nColumnIndex">The column index.</param>
        /// <returns>The font style.</returns>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            TreeTableView ttv = node.View;

            // Only column 0, the name column, turns bold for a changed node. This covers both
            // setting rows and folders that hold a changed setting.
            if (ttv?.GetModelNode(node) is SecuritySettingsNode && ((SecuritySettingsNode)ttv?.GetModelNode(node)).ChangedInIDE && nColumnIndex == 0)
            {
                return FontStyle.Bold;
            }

            return base.GetFontStyle(node, nColumnIndex);
        }
    }

    /// <summary>
    /// Implements ITreeTableViewRenderer for the SecuritySettingsTreeTableView.
    /// </summary>
    public class SecuritySettingsLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Creates a new instance of the SecuritySettingsTreeTableViewRenderer class.
        /// </summary>
        public SecuritySettingsLabelTreeTableViewRenderer()
            : base(false)
        {
        }

        /// <summary>
        /// Called by the renderer to find the font style to use for a given cell.
        /// </summary>
        /// <param name="node">The node for which to get the font style.</param>
        /// <param name="nColumnIndex">The column index.</param>
        /// <returns>The font style.</returns>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            TreeTableView ttv = node.View;

            // Only column 1, the value column, turns bold for a changed node. Every other cell is
            // forced to regular style instead of using the base style.
            if (ttv?.GetModelNode(node) is SecuritySettingsNode && ((SecuritySettingsNode)ttv?.GetModelNode(node)).ChangedInIDE && nColumnIndex == 1)
            {
                return FontStyle.Bold;
            }

            return FontStyle.Regular;
        }
    }
}
