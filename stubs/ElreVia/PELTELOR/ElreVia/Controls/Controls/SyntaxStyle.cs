// Stand-in of the host (IDE core) type SyntaxStyle: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Colours and font style of one token id.</summary>
    public class SyntaxStyle
    {
        public SyntaxStyle(Properties properties, Color foregroundColor, Color backgroundColor, FontStyle fontStyle)
        {
            Properties = properties;
            ForegroundColor = foregroundColor;
            BackgroundColor = backgroundColor;
            FontStyle = fontStyle;
        }

        public Properties Properties { get; }

        public Color ForegroundColor { get; }

        public Color BackgroundColor { get; }

        public FontStyle FontStyle { get; }
    }
}
