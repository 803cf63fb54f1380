// Stand-in of the host (IDE core) type VisualElemList: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>A list of visual elements.</summary>
    public class VisualElemList : List<IVisualElem>, IVisualElemList
    {
    }
}
