// Stand-in of the host (IDE core) type ProjectClosingEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A project is about to be closed.</summary>
    public class ProjectClosingEventArgs : EventArgs
    {
        public ProjectClosingEventArgs(int projectHandle)
        {
            ProjectHandle = projectHandle;
        }

        public int ProjectHandle { get; }

        /// <summary>Why the closing failed or was refused (null when it goes on).</summary>
        public Exception Exception { get; set; }
    }
}
