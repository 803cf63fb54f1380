// Stand-in of the host (IDE core) type ICellBorder: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>A border line of a header/footer cell.</summary>
    public interface ICellBorder
    {
        bool Draw { get; }

        /// <summary>The thickness in millimetres.</summary>
        float Thickness { get; }

        Color Color { get; }
    }
}
