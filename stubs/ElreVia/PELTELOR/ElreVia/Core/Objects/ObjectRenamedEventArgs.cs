// Stand-in of the host (IDE core) type ObjectRenamedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object of a project was renamed.</summary>
    public class ObjectRenamedEventArgs : EventArgs
    {
        public ObjectRenamedEventArgs(int projectHandle, Guid objectGuid, string oldObjectName)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            OldObjectName = oldObjectName;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public string OldObjectName { get; }

        /// <summary>The name the object had (the same as OldObjectName).</summary>
        public string OldName
        {
            get { return OldObjectName; }
        }

        /// <summary>Creates the arguments with the name the object has now.</summary>
        public ObjectRenamedEventArgs(int projectHandle, Guid objectGuid, string oldObjectName, string newName)
            : this(projectHandle, objectGuid, oldObjectName)
        {
            NewName = newName;
        }

        /// <summary>The name the object has now (null when the raiser did not tell it).</summary>
        public string NewName { get; }
    }
}
