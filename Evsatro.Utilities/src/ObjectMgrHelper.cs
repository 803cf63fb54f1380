// Missing family code (Evsatro.Utilities), written for this build: the object of a type in a project, as 166 calls it.
using System;
using PELTELOR.ElreVia.Core;

namespace Evsatro.Utilities
{
    /// <summary>Looks objects up through the host's object manager.</summary>
    public static class ObjectMgrHelper
    {
        /// <summary>The first object of the project that is a <typeparamref name="T"/> and passes the predicate (none: any); null when none.</summary>
        public static T FindObject<T>(int projectHandle, Func<T, bool> predicate) where T : class
        {
            foreach (var guid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                var obj = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, guid)?.Object as T;
                if (obj != null && (predicate == null || predicate(obj)))
                    return obj;
            }

            return null;
        }
    }
}
