// Stand-in of the host (IDE core) type IDescriptionTree: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>The description of a visual element type: the types of its interface.</summary>
    public interface IDescriptionTree
    {
        IEnumerable<ITypeNode> TypeNodes { get; }
    }
}
