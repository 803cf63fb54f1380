// Stand-in of the host (IDE core) type IRcsVirtualProject: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.RevisionControlHooks
{
    /// <summary>The revision-control view of a project.</summary>
    public interface IRcsVirtualProject
    {
        IRcsVirtualProjectNode RootNode { get; }
    }
}
