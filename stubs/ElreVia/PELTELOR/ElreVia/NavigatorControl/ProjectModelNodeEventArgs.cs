// Stand-in of the host (IDE core) type ProjectModelNodeEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>The node a project model event is about.</summary>
    public class ProjectModelNodeEventArgs : EventArgs
    {
        public ProjectModelNodeEventArgs(IProjectModelNode node)
        {
            Node = node;
        }

        public IProjectModelNode Node { get; private set; }
    }
}
