// Stand-in of the host (IDE core) type ObjectTakeOverRequiredEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>An object of a project source that must be taken over (its old state kept) before its source changes it.</summary>
    public class ObjectTakeOverRequiredEventArgs : EventArgs
    {
        public ObjectTakeOverRequiredEventArgs(IProjectSourceNode node)
        {
            Node = node;
        }

        public IProjectSourceNode Node { get; }
    }
}
