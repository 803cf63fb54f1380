// Stand-in of the host (IDE core) type ProjectCreatedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A project was created.</summary>
    public class ProjectCreatedEventArgs : EventArgs
    {
        public ProjectCreatedEventArgs(int projectHandle)
        {
            ProjectHandle = projectHandle;
        }

        public int ProjectHandle { get; }
    }
}
