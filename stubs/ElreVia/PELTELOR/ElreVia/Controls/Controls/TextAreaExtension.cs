// Stand-in of the host (IDE core) type TextAreaExtension: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Paints into the text area or the margin of a text editor, line by line, after the editor has
    /// painted the line; may offer a tool tip for a point.
    /// </summary>
    public class TextAreaExtension
    {
        /// <summary>
        /// Paints over a line: <paramref name="nStart"/>..<paramref name="nEnd"/> is the horizontal
        /// extent of the area, <paramref name="y"/> the top of the line.
        /// </summary>
        public virtual void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
        {
        }

        /// <summary>The tool tip for a point of the area, null when none.</summary>
        public virtual string GetToolTipText(int x, int y)
        {
            return null;
        }
    }
}
