// Stand-in of the host (IDE core) type ObjectRenamingEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object is about to be renamed; a handler may cancel.</summary>
    public class ObjectRenamingEventArgs : ObjectCancelEventArgs
    {
        public ObjectRenamingEventArgs(int projectHandle, Guid objectGuid, string newName)
            : base(projectHandle, objectGuid)
        {
            NewName = newName;
        }

        public string NewName { get; }
    }
}
