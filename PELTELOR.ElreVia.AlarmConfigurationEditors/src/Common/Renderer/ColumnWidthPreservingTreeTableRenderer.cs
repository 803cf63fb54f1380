// Written for this build: part of 116's own code that was not shipped: the base of the renderers of its tables.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer
{
    /// <summary>Draws a cell as its text; its preferred width is the width kept by the table, else that of the text.</summary>
    public class ColumnWidthPreservingTreeTableRenderer : LabelTreeTableViewRenderer
    {
        public ColumnWidthPreservingTreeTableRenderer(bool bOption)
            : base(bOption)
        {
        }

        /// <summary>Whether the table keeps a width for the column.</summary>
        protected bool IsStoredColumnWidthAvailable(TreeTableViewNode node, int nColumnIndex)
        {
            IColumnWidthPreservingTreeTable table = node == null ? null : node.View as IColumnWidthPreservingTreeTable;
            return table != null && table.GetColumnWidth(nColumnIndex) > 0;
        }

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (IsStoredColumnWidthAvailable(node, nColumnIndex))
                return ((IColumnWidthPreservingTreeTable)node.View).GetColumnWidth(nColumnIndex);
            if (node == null || node.View == null)
                return 0;
            return TextRenderer.MeasureText(GetStringRepresentation(node, nColumnIndex) ?? string.Empty, node.View.Font).Width + 2;
        }

        /// <summary>The text the cell shows.</summary>
        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            return node == null || nColumnIndex >= node.CellValues.Count ? string.Empty : ConvertToString(node.CellValues[nColumnIndex]) ?? string.Empty;
        }

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null || g == null || node.View == null)
                return;
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);
            using (Brush brush = GetForeColorBrush(node, nColumnIndex))
                g.DrawString(GetStringRepresentation(node, nColumnIndex), node.View.Font, brush, bounds, GetStringFormat(node.View, nColumnIndex));
        }

        /// <summary>One line, aligned as the column.</summary>
        protected StringFormat GetStringFormat(TreeTableView view, int nColumnIndex)
        {
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            HorizontalAlignment alignment = view != null && view.Model != null && nColumnIndex < view.Model.ColumnCount ? view.Model.GetColumn(nColumnIndex).Alignment : HorizontalAlignment.Left;
            format.Alignment = alignment == HorizontalAlignment.Center ? StringAlignment.Center : alignment == HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Near;
            format.Trimming = StringTrimming.EllipsisCharacter;
            return format;
        }
    }
}
