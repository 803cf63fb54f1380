// Stand-in of the host (IDE core) type ColorHelper: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.ControlsContrib.Common
{
    /// <summary>Colours of the IDE's look: blends and the window/selection colours.</summary>
    public static class ColorHelper
    {
        /// <summary>The blend of the two colours: nAlpha (0..255) parts of the first over the second.</summary>
        public static Color CalculateColor(Color front, Color back, int nAlpha)
        {
            nAlpha = System.Math.Max(0, System.Math.Min(255, nAlpha));
            int Mix(int f, int b) => (f * nAlpha + b * (255 - nAlpha)) / 255;
            return Color.FromArgb(Mix(front.R, back.R), Mix(front.G, back.G), Mix(front.B, back.B));
        }

        /// <summary>The background colour of the IDE's windows.</summary>
        public static Color GetVSNetBackgroundColor()
        {
            return CalculateColor(SystemColors.Control, SystemColors.Window, 42);
        }

        /// <summary>The colour of a selection in the IDE's lists.</summary>
        public static Color GetVSNetSelectionColor()
        {
            return CalculateColor(SystemColors.Highlight, SystemColors.Window, 70);
        }
    }
}
