// Stand-in of the host (IDE core) type ProjectDirtyChangedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A project got or lost unsaved changes.</summary>
    public class ProjectDirtyChangedEventArgs : EventArgs
    {
        public ProjectDirtyChangedEventArgs(int projectHandle, bool dirty)
        {
            ProjectHandle = projectHandle;
            Dirty = dirty;
        }

        public int ProjectHandle { get; }

        public bool Dirty { get; }
    }
}
