// Stand-in of the host (IDE core) type ObjectCancelEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object of a project is about to be removed; a handler may cancel it.</summary>
    public class ObjectCancelEventArgs : EventArgs
    {
        public ObjectCancelEventArgs(int projectHandle, Guid objectGuid)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public bool Cancel { get; set; }
    }
}
