// Stand-in of the host (IDE core) type ObjectRemovedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Arguments of the object manager's event raised after an object was removed from a project.</summary>
    public class ObjectRemovedEventArgs : EventArgs
    {
        public ObjectRemovedEventArgs(int projectHandle, Guid objectGuid, IMetaObject metaObject)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            MetaObject = metaObject;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        /// <summary>The removed object as it was (it can no longer be read from the project).</summary>
        public IMetaObject MetaObject { get; }
    }
}
