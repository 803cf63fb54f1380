/*
 * Icon-and-label renderer for tree-table cells that draws parameter-group rows in bold and limits
 * the editable area of a cell to its text portion; a shared instance is kept in a static field.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    public class PgSignalIconLabelRenderer : IconLabelTreeTableViewRenderer
    {
        public static readonly PgSignalIconLabelRenderer s_IconLabelRenderer = new PgSignalIconLabelRenderer();

        public PgSignalIconLabelRenderer() : base(false, false)
        {
        }

        public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new System.ArgumentNullException(nameof(node));

            return node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            // The check uses the model node behind the row, so only ConfigPGNode rows turn bold
            // and all other rows keep the base font style.
            if (node.View.GetModelNode(node) is ConfigPGNode)
                return FontStyle.Bold;

            return base.GetFontStyle(node, nColumnIndex);
        }
    }
}
