// Stand-in of the host (IDE core) type ICellInterior: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>The filling of a header/footer cell.</summary>
    public interface ICellInterior
    {
        bool Draw { get; }

        Color Color { get; }
    }
}
