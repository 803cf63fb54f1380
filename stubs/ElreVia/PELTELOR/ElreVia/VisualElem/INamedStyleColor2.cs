// Stand-in of the host (IDE core) type INamedStyleColor2: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>A color of the visualization style, by its name in the style; the fallback color where the style has none of that name.</summary>
    public interface INamedStyleColor2
    {
        /// <summary>The color it was made of (the fallback).</summary>
        Color OriginalColor { get; }

        void SetFallbackColor(Color color);

        /// <summary>The name of the color in the style (e.g. "(255; 0; 0; 255)" for a color given by its parts).</summary>
        void SetCanonicalName(string stName);
    }
}
