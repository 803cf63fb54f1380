// Stand-in of the host (IDE core) type IconLabelTreeTableViewCellData: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The value of a cell shown as an icon followed by a text.</summary>
    public class IconLabelTreeTableViewCellData
    {
        public IconLabelTreeTableViewCellData(Image image, string stText)
        {
            Image = image;
            Text = stText;
        }

        public Image Image { get; }

        public string Text { get; }

        /// <summary>The text (another name of <see cref="Text"/>).</summary>
        public string Label
        {
            get { return Text; }
        }

        public override string ToString()
        {
            return Text ?? string.Empty;
        }
    }
}
