// Stand-in of the host (IDE core) type ILibManNode: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A node of the hierarchy of referenced libraries (implemented by part 180's LibManNode).</summary>
    public interface ILibManNode
    {
        ILibManNode ParentNode { get; }

        IEnumerable<ILibManNode> ChildNodes { get; }

        /// <summary>The ancestor that references the same library, when the reference is recursive; else null.</summary>
        ILibManNode RecursionNode { get; }

        /// <summary>The id of the reference.</summary>
        long Id { get; }

        IManagedLibrary ManagedLibrary { get; }
    }
}
