// Stand-in of the host (IDE core) type ObjectMovingEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object about to move below another parent; a handler may cancel.</summary>
    public class ObjectMovingEventArgs : ObjectCancelEventArgs
    {
        public ObjectMovingEventArgs(int projectHandle, Guid objectGuid, Guid newParentObjectGuid)
            : base(projectHandle, objectGuid)
        {
            NewParentObjectGuid = newParentObjectGuid;
        }

        public Guid NewParentObjectGuid { get; }
    }
}
