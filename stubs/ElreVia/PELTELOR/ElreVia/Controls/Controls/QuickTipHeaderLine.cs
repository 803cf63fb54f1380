// Stand-in of the host (IDE core) type QuickTipHeaderLine: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A line of the head of a quick tip (e.g. the called POU).</summary>
    public class QuickTipHeaderLine
    {
        public QuickTipHeaderLine(string stText, FontStyle fontStyle)
        {
            Text = stText;
            FontStyle = fontStyle;
        }

        public string Text { get; }

        public FontStyle FontStyle { get; }
    }
}
