// Stand-in of the host (IDE core) type FindResultsNodeRenderer of the online commands: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.OnlineCommands
{
    /// <summary>Draws the rows of the find results: an icon and the text in one line.</summary>
    public class FindResultsNodeRenderer
    {
        const int ICON_WIDTH = 16;
        const int PADDING = 4;

        public Font Font { get; set; } = SystemFonts.DefaultFont;

        /// <summary>The width the row needs: icon, padding and the text measured with the renderer's font.</summary>
        public int GetPreferredWidth(Graphics graphics, FindResult result)
        {
            int nIcon = ICON_WIDTH;
            int nPadding = PADDING;
            int nIndent = 0;
            float fTextWidth = 0f;
            Font font = Font;
            StringFormat format = StringFormat.GenericTypographic;
            SizeF size = graphics.MeasureString(result.Text, font, -1, format);
            fTextWidth = size.Width;
            return nIndent + nIcon + nPadding + (int)Math.Ceiling(fTextWidth);
        }
    }
}
