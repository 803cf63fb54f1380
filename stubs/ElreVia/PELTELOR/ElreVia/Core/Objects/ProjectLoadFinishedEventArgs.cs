// Stand-in of the host (IDE core) type ProjectLoadFinishedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A project is loaded completely (all its modules).</summary>
    public class ProjectLoadFinishedEventArgs : EventArgs
    {
        public ProjectLoadFinishedEventArgs(int nProjectHandle)
        {
            ProjectHandle = nProjectHandle;
        }

        public int ProjectHandle { get; }
    }
}
