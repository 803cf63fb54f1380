// Stand-in of the host (IDE core) type IInlineTextBox: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A box drawn inline after a token of the text editor.</summary>
    public interface IInlineTextBox
    {
        int CalculateWidth(Graphics gfx);

        void Paint(Graphics gfx, int x, int y, int height, Color backgroundColor);
    }
}
