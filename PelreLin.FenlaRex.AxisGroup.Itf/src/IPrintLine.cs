// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System.Drawing;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>One printed line; returns the height it used.</summary>
    public interface IPrintLine
    {
        int Print(Graphics g, Rectangle pageRect, Font font, Brush brush);
    }
}
