/*
 * Tells whether an object in a project is a POU by checking that its meta object type is
 * IPOUObject or implements it.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	static class ObjectValidators
	{
		public static bool IsPOUObject(int projectHandle, Guid objGuid)
		{
			IMetaObjectStub metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
			if (typeof(IPOUObject).IsAssignableFrom(metaObject.ObjectType))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
