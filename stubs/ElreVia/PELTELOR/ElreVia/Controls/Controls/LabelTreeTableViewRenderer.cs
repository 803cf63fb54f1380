// Stand-in of the host (IDE core) type LabelTreeTableViewRenderer: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Shows a cell's value as text.</summary>
    public class LabelTreeTableViewRenderer : ITreeTableViewRenderer
    {
        /// <summary>Shows the value as plain text.</summary>
        public static readonly LabelTreeTableViewRenderer NormalString = new LabelTreeTableViewRenderer();

        public LabelTreeTableViewRenderer()
        {
        }

        /// <summary>The flag is a drawing option of the host's renderer; the stand-in draws nothing.</summary>
        public LabelTreeTableViewRenderer(bool bOption)
        {
        }

        /// <summary>The first flag is a drawing option of the host's renderer (path ellipses); the second asks for the read-only look of cells that can't be edited.</summary>
        public LabelTreeTableViewRenderer(bool bOption, bool bConsiderReadOnly)
        {
            _bConsiderReadOnly = bConsiderReadOnly;
        }

        /// <summary>True when cells that can't be edited are drawn with <see cref="GetReadOnlyForeColorBrush"/>.</summary>
        protected bool _bConsiderReadOnly;

        /// <summary>The brush of the text of a cell that can't be edited: the grey text colour.</summary>
        protected virtual Brush GetReadOnlyForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return new SolidBrush(SystemColors.GrayText);
        }

        /// <summary>The text of the cell: its value converted by <see cref="ConvertToString"/>.</summary>
        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            object value = node == null || nColumnIndex < 0 || nColumnIndex >= node.CellValues.Count ? null : node.CellValues[nColumnIndex];
            return ConvertToString(value);
        }

        /// <summary>The width the cell's text needs in the view's font.</summary>
        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            string text = GetStringRepresentation(node, nColumnIndex);
            return node?.View == null || string.IsNullOrEmpty(text) ? 0 : System.Windows.Forms.TextRenderer.MeasureText(text, node.View.Font).Width;
        }

        /// <summary>Draws the cell's text in its bounds.</summary>
        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node?.View == null || g == null)
                return;
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Bounds);
            using (Brush back = GetBackColorBrush(node, nColumnIndex))
                g.FillRectangle(back, bounds);
            using (Font font = new Font(node.View.Font, GetFontStyle(node, nColumnIndex)))
            using (Brush brush = GetForeColorBrush(node, nColumnIndex))
                g.DrawString(GetStringRepresentation(node, nColumnIndex) ?? string.Empty, font, brush, bounds.Left, bounds.Top);
        }

        /// <summary>The text shown for a cell's value: its ToString, null for null.</summary>
        /// <summary>The format of a cell's text: one line, cut with an ellipsis.</summary>
        protected StringFormat GetStringFormat(TreeTableView view, int nColumnIndex)
        {
            return new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter };
        }

        /// <summary>The text the preferred width of the cell is measured with: the cell's text.</summary>
        protected virtual string GetStringForPreferredWidth(TreeTableViewNode node, int nColumnIndex)
        {
            return GetStringRepresentation(node, nColumnIndex);
        }

        protected virtual string ConvertToString(object value)
        {
            return value?.ToString();
        }

        /// <summary>The font style of the cell's text: that of the view's font.</summary>
        /// <summary>The brush of the cell's text: the view's fore colour.</summary>
        protected virtual Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return new SolidBrush(node?.View != null ? node.View.ForeColor : SystemColors.WindowText);
        }

        /// <summary>The brush the cell's background is filled with: the view's back colour.</summary>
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
