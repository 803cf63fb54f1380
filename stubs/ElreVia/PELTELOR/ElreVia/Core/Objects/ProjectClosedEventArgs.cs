// Stand-in of the host (IDE core) type ProjectClosedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A project was closed.</summary>
    public class ProjectClosedEventArgs : EventArgs
    {
        public ProjectClosedEventArgs(int projectHandle)
        {
            ProjectHandle = projectHandle;
        }

        public int ProjectHandle { get; }
    }
}
