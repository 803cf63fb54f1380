// Stand-in of the host (IDE core) type ColorLabelTreeTableViewRenderer: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Shows a cell's color (a Color value) as a filled square and its name.</summary>
    public class ColorLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public ColorLabelTreeTableViewRenderer(bool bOption)
            : base(bOption)
        {
        }

        /// <summary>The text of the cell as <see cref="DrawCell"/> draws it: the color's name, nothing for another value.</summary>
        public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            object value = node == null || nColumnIndex < 0 || nColumnIndex >= node.CellValues.Count ? null : node.CellValues[nColumnIndex];
            return value is Color ? ((Color)value).Name : null;
        }

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            object value = node == null || nColumnIndex >= node.CellValues.Count ? null : node.CellValues[nColumnIndex];
            return value is Color && node.View != null ? 20 + System.Windows.Forms.TextRenderer.MeasureText(((Color)value).Name, node.View.Font).Width : 0;
        }

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null || g == null || node.View == null || !(node.CellValues[nColumnIndex] is Color))
                return;
            Color color = (Color)node.CellValues[nColumnIndex];
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Bounds);
            using (Brush brush = new SolidBrush(color))
                g.FillRectangle(brush, bounds.Left + 2, bounds.Top + 2, 14, bounds.Height - 4);
            using (Brush brush = GetForeColorBrush(node, nColumnIndex))
                g.DrawString(color.Name, node.View.Font, brush, bounds.Left + 20, bounds.Top);
        }
    }
}
