// Stand-in of the host (IDE core) type MultilineTextTreeTableViewRenderer: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Shows a cell's value as text of several lines. The stand-in measures the text; it draws what its base draws.</summary>
    public class MultilineTextTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public static readonly MultilineTextTreeTableViewRenderer MultilineString = new MultilineTextTreeTableViewRenderer();

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            base.DrawCell(node, nColumnIndex, g);
        }

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            string text = GetStringForPreferredWidth(node, nColumnIndex);
            if (string.IsNullOrEmpty(text))
                return 2;
            using (Font font = new Font(node.View.Font, GetFontStyle(node, nColumnIndex)))
            {
                return TextRenderer.MeasureText(text, font).Width + 2;
            }
        }

        /// <summary>The longest line of the cell's text.</summary>
        protected override string GetStringForPreferredWidth(TreeTableViewNode node, int nColumnIndex)
        {
            string text = ConvertToString(node.CellValues[nColumnIndex]);
            string longest = string.Empty;
            foreach (string line in text.Split('\n'))
            {
                if (line.TrimEnd('\r').Length > longest.Length)
                    longest = line.TrimEnd('\r');
            }
            return longest;
        }

        protected virtual StringFormat GetStringFormat(TreeTableView view, int nColumnIndex)
        {
            return new StringFormat(StringFormatFlags.NoClip);
        }

        protected virtual Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return new SolidBrush(node?.View != null ? node.View.BackColor : SystemColors.Window);
        }
    }
}
