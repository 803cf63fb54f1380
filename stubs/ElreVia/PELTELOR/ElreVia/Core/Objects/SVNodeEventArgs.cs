// Stand-in of the host (IDE core) type SVNodeEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The node a structured view event is about.</summary>
    public class SVNodeEventArgs : EventArgs
    {
        public SVNodeEventArgs(ISVNode node)
        {
            Node = node;
        }

        public ISVNode Node { get; private set; }
    }
}
