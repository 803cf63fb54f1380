/*
 * Looks up the meta object stub for a Guid in the given project and reports whether its recorded
 * object type is an application object.
 */
using PELTELOR.ElreVia.ApplicationObject;
using static PELTELOR.ElreVia.Core.SystemInstances;
using System;

namespace PELTELOR.ElreVia.TestDriverProjects
{
    static class ObjectValidators
    {
        public static bool IsApplicationObject(int projectHandle, Guid objGuid)
        {
            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaTest = ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
            // IsAssignableFrom is also true for types that derive from or implement
            // IApplicationObject, not only for that exact type.
            if (typeof(IApplicationObject).IsAssignableFrom(metaTest.ObjectType))
            {
                return true;
            }
            return false;
        }
    }
}
