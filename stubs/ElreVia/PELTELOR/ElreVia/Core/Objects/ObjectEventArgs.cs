// Stand-in of the host (IDE core) type ObjectEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object of a project was added or loaded.</summary>
    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(int projectHandle, Guid objectGuid)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
        }

        /// <summary>The object of the project at the position below its parent (-1: not known).</summary>
        public ObjectEventArgs(int projectHandle, Guid objectGuid, int nIndex)
            : this(projectHandle, objectGuid)
        {
            Index = nIndex;
        }

        /// <summary>The position of the object below its parent (-1 when not known).</summary>
        public int Index { get; } = -1;

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }
    }
}
