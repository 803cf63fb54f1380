// Stand-in of the host (IDE core) type IVirtualPSNode: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A node of a project structure that need not be in a project (e.g. of a project source).</summary>
    public interface IVirtualPSNode
    {
        IEnumerable<IVirtualPSNode> ChildNodes { get; }
    }
}
