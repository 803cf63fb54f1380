// Stand-in of the host (IDE core) type ImageTooltip: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A tool tip with a picture below its text (the stand-in keeps the picture; it shows the text).</summary>
    public class ImageTooltip : ToolTip
    {
        public string ToolTipText { get; set; }

        public Bitmap Bitmap { get; set; }
    }
}
