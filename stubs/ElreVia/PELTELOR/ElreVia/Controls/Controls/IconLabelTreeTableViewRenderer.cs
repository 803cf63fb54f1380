// Stand-in of the host (IDE core) type IconLabelTreeTableViewRenderer: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Shows a cell's value (an <see cref="IconLabelTreeTableViewCellData"/>) as an icon and a text.</summary>
    public class IconLabelTreeTableViewRenderer : ITreeTableViewRenderer
    {
        public static readonly IconLabelTreeTableViewRenderer NormalString = new IconLabelTreeTableViewRenderer(false);

        /// <summary>The flag is a drawing option of the host's renderer; the stand-in draws nothing.</summary>
        public IconLabelTreeTableViewRenderer(bool bOption)
        {
        }

        /// <summary>The flags are drawing options of the host's renderer (path ellipses, read-only look); the stand-in keeps none.</summary>
        public IconLabelTreeTableViewRenderer(bool bOption, bool bConsiderReadOnly)
        {
        }

        /// <summary>The font style of the cell's text: that of the view's font.</summary>
        /// <summary>The brush of the cell's text: the view's fore colour.</summary>
        protected virtual Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return new SolidBrush(node?.View != null ? node.View.ForeColor : SystemColors.WindowText);
        }

        /// <summary>The part of a cell that takes a click to edit: the whole cell.</summary>
        public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return node != null ? node.GetBounds(nColumnIndex, CellBoundsPortion.Bounds) : Rectangle.Empty;
        }

        /// <summary>The text of the cell: its value converted by <see cref="ConvertToString"/>.</summary>
        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            object value = node == null || nColumnIndex < 0 || nColumnIndex >= node.CellValues.Count ? null : node.CellValues[nColumnIndex];
            return ConvertToString(value);
        }

        /// <summary>Draws the cell's text (<see cref="GetStringRepresentation"/>) in its bounds.</summary>
        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node?.View == null || g == null || nColumnIndex < 0 || nColumnIndex >= node.CellValues.Count)
                return;
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Bounds);
            using (Font font = new Font(node.View.Font, GetFontStyle(node, nColumnIndex)))
            using (Brush brush = GetForeColorBrush(node, nColumnIndex))
                g.DrawString(GetStringRepresentation(node, nColumnIndex) ?? string.Empty, font, brush, bounds.Left, bounds.Top);
        }

        /// <summary>The text shown for a cell's value: its ToString, null for null.</summary>
        protected virtual string ConvertToString(object value)
        {
            return value?.ToString();
        }

        /// <summary>The format of a cell's text: one line, cut with an ellipsis.</summary>
        protected StringFormat GetStringFormat(TreeTableView view, int nColumnIndex)
        {
            return new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter };
        }

        /// <summary>The brush of the cell's background: the view's back colour.</summary>
        protected virtual Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return new SolidBrush(node?.View != null ? node.View.BackColor : SystemColors.Window);
        }

        protected virtual FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            return node?.View != null ? node.View.Font.Style : FontStyle.Regular;
        }
    }
}
