// Stand-in of the host (IDE core) type ObjectRemovingEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object is about to be removed; a handler may cancel.</summary>
    public class ObjectRemovingEventArgs : ObjectCancelEventArgs
    {
        public ObjectRemovingEventArgs(int projectHandle, Guid objectGuid)
            : base(projectHandle, objectGuid)
        {
        }
    }
}
