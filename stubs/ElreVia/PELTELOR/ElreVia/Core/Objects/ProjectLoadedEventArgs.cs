// Stand-in of the host (IDE core) type ProjectLoadedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A project was loaded from its file.</summary>
    public class ProjectLoadedEventArgs : EventArgs
    {
        public ProjectLoadedEventArgs(int projectHandle)
        {
            ProjectHandle = projectHandle;
        }

        public int ProjectHandle { get; }
    }
}
