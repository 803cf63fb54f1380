// Stand-in of the host (IDE core) type ObjectPropertyCancelEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A property (by its type guid) of an object about to be added, changed or removed; a handler may cancel.</summary>
    public class ObjectPropertyCancelEventArgs : ObjectCancelEventArgs
    {
        public ObjectPropertyCancelEventArgs(int projectHandle, Guid objectGuid, Guid propertyGuid)
            : base(projectHandle, objectGuid)
        {
            PropertyGuid = propertyGuid;
        }

        public Guid PropertyGuid { get; }
    }
}
