// Stand-in of the host (IDE core) type ProjectSavedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A project was saved to its file.</summary>
    public class ProjectSavedEventArgs : EventArgs
    {
        public ProjectSavedEventArgs(int projectHandle)
        {
            ProjectHandle = projectHandle;
        }

        public int ProjectHandle { get; }
    }
}
