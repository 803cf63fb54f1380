// Stand-in of the host (IDE core) type MetaObjectCancelEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object of a project is about to be modified; a handler may cancel with a reason.</summary>
    public class MetaObjectCancelEventArgs : ObjectCancelEventArgs
    {
        public MetaObjectCancelEventArgs(int projectHandle, Guid objectGuid)
            : base(projectHandle, objectGuid)
        {
        }
    }
}
