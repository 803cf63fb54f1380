/*
 * Classifies an owner object by runtime type and POU kind so that transitions, methods, property
 * accessors, actions and functions can be told apart. POU kind checks go through
 * Common.IsKindOfPOU using the owner's project handle and Guid.
 */
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.AppServices;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.NWLObject
{
	internal static class AdIdentifyObject
	{
		public static void GetObjectType(IObject owner, out string stObjectName, out bool bTransition, out bool bPouMethod, out bool bPropertyAccessor, out bool bIsAction)
		{
			stObjectName = null;
			bTransition = false;
			bPouMethod = false;
			bPropertyAccessor = false;
			bIsAction = false;
			if (typeof(IActionObject).IsAssignableFrom(owner.GetType()) || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0))
			{
				stObjectName = owner.MetaObject.Name;
				bIsAction = typeof(IActionObject).IsAssignableFrom(owner.GetType());
			}
			// The three kinds are checked in order and only one is set, so an object implementing
			// several of these interfaces is reported as the first match.
			if (typeof(ITransitionObject).IsAssignableFrom(owner.GetType()))
			{
				bTransition = true;
			}
			else if (typeof(IPOUMethodObject).IsAssignableFrom(owner.GetType()))
			{
				bPouMethod = true;
			}
			else if (typeof(IPropertyAccessorObject).IsAssignableFrom(owner.GetType()))
			{
				bPropertyAccessor = true;
			}
		}

		public static bool IsPOUFunction(IObject owner)
		{
			return typeof(IPOUObject).IsAssignableFrom(owner.GetType()) && Common.IsKindOfPOU(KindOfPOU.Function, owner.MetaObject.ProjectHandle, owner.MetaObject.ObjectGuid);
		}

		public static bool IsMyParentAFunctionBlock(IObject owner)
		{
			IObjectManager objMgr = APEnvironment.ObjectMgr;
			// Looks up the parent's stub by ParentObjectGuid. Only a POU parent of function-block
			// kind gives true.
			IMetaObjectStub metaObjectStub = objMgr.GetMetaObjectStub(owner.MetaObject.ProjectHandle, owner.MetaObject.ParentObjectGuid);
			if (typeof(IPOUObject).IsAssignableFrom(metaObjectStub.ObjectType))
			{
				return Common.IsKindOfPOU(KindOfPOU.FunctionBlock, metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
			}
			return false;
		}
	}
	// namespace PELTELOR.ElreVia.NWLObject
}
