// Stand-in of the host (IDE core) type ProjectDirtyState: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// Members of IProject as the parts call them (an extension member, since IProject has implementers in the
    /// repository without it): the projects marked as changed since they were opened, by handle.
    /// </summary>
    public static class ProjectDirtyState
    {
        static readonly HashSet<int> s_dirty = new HashSet<int>();

        /// <summary>Marks the project as changed.</summary>
        extension(IProject project)
        {
            /// <summary>Whether the project was marked as changed since it was opened.</summary>
            public bool Dirty
            {
                get
                {
                    lock (s_dirty)
                    {
                        return s_dirty.Contains(project.Handle);
                    }
                }
            }
        }

        public static void SetDirty(this IProject project)
        {
            lock (s_dirty)
            {
                if (!s_dirty.Add(project.Handle))
                    return;
            }
            (project as PELTELOR.ElreVia.StandIn.Project)?.RaiseDirtyChanged();
        }
    }
}
