// Stand-in of the host (IDE core) type NamedStyleColor: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A color of the visualization style by its name; the stand-in has no style: it is its fallback color.</summary>
    [TypeGuid("{E7A25D40-8F31-4B96-A6C2-3D9E0F4B1C87}")]
    public class NamedStyleColor : INamedStyleColor2
    {
        public Color OriginalColor { get; private set; }

        public string CanonicalName { get; private set; }

        public void SetFallbackColor(Color color)
        {
            OriginalColor = color;
        }

        public void SetCanonicalName(string stName)
        {
            CanonicalName = stName;
        }

        public override string ToString()
        {
            return CanonicalName;
        }
    }
}
