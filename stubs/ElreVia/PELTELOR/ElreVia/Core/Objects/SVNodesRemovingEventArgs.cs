// Stand-in of the host (IDE core) type SVNodesRemovingEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Structured-view nodes are about to be removed.</summary>
    public class SVNodesRemovingEventArgs : EventArgs
    {
        public SVNodesRemovingEventArgs(ISVNode[] nodesToDelete)
        {
            SVNodesToDelete = nodesToDelete;
        }

        public ISVNode[] SVNodesToDelete { get; private set; }
    }
}
