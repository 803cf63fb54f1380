// Stand-in of the host (IDE core) type IVisualElemList: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>The elements of a visualization, in drawing order.</summary>
    public interface IVisualElemList : IList<IVisualElem>
    {
    }
}
