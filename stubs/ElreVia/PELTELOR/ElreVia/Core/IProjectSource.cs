// Stand-in of the host (IDE core) type IProjectSource: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The source a project is made from without a file: its root objects.</summary>
    public interface IProjectSource
    {
        ICollection<IProjectSourceNode> RootObjects { get; }
    }
}
