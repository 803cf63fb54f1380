// Stand-in of the host (IDE core) type IRcsVirtualObjectNode: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RevisionControlHooks
{
    /// <summary>A node of the revision-control view that stands for an object of the project.</summary>
    public interface IRcsVirtualObjectNode : IRcsVirtualProjectNode
    {
        Guid ObjectGuid { get; }
    }
}
