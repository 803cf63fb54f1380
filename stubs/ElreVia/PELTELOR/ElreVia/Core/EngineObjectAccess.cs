// Stand-in of the host (IDE core): IEngine.CheckObjectAccess as an extension member (the interface has implementers in the repository without it).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public static class EngineObjectAccess
    {
        extension(IEngine engine)
        {
            /// <summary>
            /// Why the current user may not access the object in that way, or null when it may. The stand-in host keeps
            /// no object permissions: an object of an open project may be accessed; of another the reason is that it does not exist.
            /// </summary>
            public Exception CheckObjectAccess(int nProjectHandle, Guid objectGuid, ObjectPermissionKind kind)
            {
                IObjectManager objectMgr = SystemInstances.ObjectMgr;
                if (objectMgr == null || !objectMgr.ExistsObject(nProjectHandle, objectGuid))
                    return new ArgumentException("The object " + objectGuid.ToString("B") + " does not exist in project " + nProjectHandle + ".");
                return null;
            }
        }
    }
}
