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

        /// <summary>The font style of the cell's text: that of the view's font.</summary>
        /// <summary>The brush of the cell's text: the view's fore colour.</summary>
        protected virtual Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return new SolidBrush(node?.View != null ? node.View.ForeColor : SystemColors.WindowText);
        }

        protected virtual FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            return node?.View != null ? node.View.Font.Style : FontStyle.Regular;
        }
    }
}
