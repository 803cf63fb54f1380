// Stand-in of the host (IDE core) type ObjectModifiedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object of a project was changed.</summary>
    public class ObjectModifiedEventArgs : EventArgs
    {
        public ObjectModifiedEventArgs(int projectHandle, Guid objectGuid)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public ObjectModifiedEventArgs(int projectHandle, Guid objectGuid, object editor)
            : this(projectHandle, objectGuid)
        {
            Editor = editor;
        }

        /// <summary>The editor the change was made in; null when it was made by code.</summary>
        public object Editor { get; }
    }
}
