/*
 * Tells whether an object in a project is an ILibManObject. It fetches the object's meta stub and
 * tests whether the stub's object type can be assigned to that interface.
 */
using System;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.TestDriverLibraries
{
  internal static class ObjectValidators
  {
    public static bool IsLibManObject(int projectHandle, System.Guid objGuid)
    {
      PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObjStub = ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
      if (typeof(ILibManObject).IsAssignableFrom(metaObjStub.ObjectType))
      { return true; }
      return false;
    }
  }
}
