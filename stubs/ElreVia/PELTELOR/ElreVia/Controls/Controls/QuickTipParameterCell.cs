// Stand-in of the host (IDE core) type QuickTipParameterCell: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A cell of a parameter line of a quick tip.</summary>
    public class QuickTipParameterCell
    {
        public QuickTipParameterCell(string stText, FontStyle fontStyle)
        {
            Text = stText;
            FontStyle = fontStyle;
        }

        public string Text { get; }

        public FontStyle FontStyle { get; }
    }
}
