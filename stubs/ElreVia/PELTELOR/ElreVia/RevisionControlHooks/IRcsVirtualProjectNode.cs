// Stand-in of the host (IDE core) type IRcsVirtualProjectNode: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RevisionControlHooks
{
    /// <summary>A node of the revision-control view of a project (the project itself, an object, or one deleted locally), with where it was copied or moved from and to.</summary>
    public interface IRcsVirtualProjectNode
    {
        bool IsDeleted { get; }

        /// <summary>The node of the project itself.</summary>
        IRcsVirtualProjectNode RootNode { get; }

        IRcsVirtualProjectNode CopiedFrom { get; }

        IList<IRcsVirtualProjectNode> CopiedTo { get; }

        IRcsVirtualProjectNode MovedFrom { get; }

        IRcsVirtualProjectNode MovedTo { get; }
    }
}
