/*
 * Extension methods on IObjectManager that look up project objects by project handle and GUID,
 * wrap them as meta object stubs, filter them by type, name, device identification or category,
 * and walk parent and child links. Most results are lazy LINQ queries or iterators, so the manager
 * is queried only as the caller enumerates. GetAllObjectsAsStub<T> is the common base: the typed
 * object lists, device lookups, name search and GUID-based descendant walk are built on it.
 * Project existence checks and the project structure go through a cast to IObjectManager8.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CodeBase.Extensions
{
	public static class ObjectManagerExtension
	{
		#region IObject, IMetaObject and IMetaObjectStub related

		[Obsolete("Old API. Use CodeObject.MetaObjectStubExtension.To<T>().")]
		public static T GetObject<T>(this IObjectManager om, int projectHandle, Guid objectGuid, bool isToModify = false)
		{
			// isToModify chooses between GetObjectToModify and GetObjectToRead; the cast throws
			// InvalidCastException when the stored object is not a T.
			var metaObj = isToModify ?
				om.GetObjectToModify(projectHandle, objectGuid) :
				om.GetObjectToRead(projectHandle, objectGuid);

			return (T)metaObj.Object;
		}

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static IEnumerable<IMetaObjectStub> GetAllObjectsAsStub(this IObjectManager objectMgr, int projectHandle,
			IEnumerable<Guid> objectsGuids = null)
		{
			// A null GUID list means every object in the project. No existence check is made, so
			// each GUID, stale or not, is passed to GetMetaObjectStub in input order as the result
			// is enumerated.
			objectsGuids = objectsGuids ?? objectMgr.GetAllObjects(projectHandle);
			return objectsGuids
				.Select(objectGuid => new
				{
					stub = objectMgr.GetMetaObjectStub(projectHandle, objectGuid),
				})
				.Select(tmp => tmp.stub);
		}

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static IEnumerable<IMetaObjectStub> GetAllObjectsAsStubOrEmpty(this IObjectManager objectMgr, int projectHandle,
			IEnumerable<Guid> objectsGuids = null)
		{
			// The cast throws if the manager does not implement IObjectManager8; an unknown
			// project handle gives an empty sequence before any object is queried.
			if (!((IObjectManager8)objectMgr).ExistsProject(projectHandle))
			{
				return Enumerable.Empty<IMetaObjectStub>();
			}

			objectsGuids = objectsGuids ?? objectMgr.GetAllObjects(projectHandle);
			// GUIDs whose objects no longer exist are dropped here, so a caller-supplied list with
			// stale entries yields only stubs of existing objects.
			return objectsGuids
				.Where(objectGuid => objectMgr.ExistsObject(projectHandle, objectGuid))
				.Select(objectGuid => new {
					stub = objectMgr.GetMetaObjectStub(projectHandle, objectGuid),
				})
				.Select(tmp => tmp.stub);
		}

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static IEnumerable<IMetaObjectStub> GetAllObjectsAsStub<T>(this IObjectManager om, int projectHandle,
			IEnumerable<Guid> objectsGuids = null) where T : IObject
		{
			var tmp = (IObjectManager8)om;
			// A caller-supplied list is used as given; the project existence check only guards the
			// fallback to all objects, where an unknown project gives no GUIDs.
			var d = objectsGuids ?? 
				(tmp.ExistsProject(projectHandle) ?
					 om.GetAllObjects(projectHandle) :
					 Enumerable.Empty<Guid>()) ;
			
			return d
				.Select(objectGuid => new
				{
					guid = objectGuid,
					mos = om.GetMetaObjectStub(projectHandle, objectGuid),
				})
				.Where(a => typeof(T).IsAssignableFrom(a.mos.ObjectType))
				.Select(a => a.mos)
				;
		}

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static IEnumerable<T> GetAllObjects<T>(this IObjectManager om, int projectHandle)
			where T : IObject
		{
			// Each matching stub is turned into a meta object with ToMetaObject(false) and its
			// Object cast to T, one at a time as the sequence is read.
			return om
				.GetAllObjectsAsStub<T>(projectHandle)
				.Select(stub => new
				{
					stub = stub,
					meta = stub.ToMetaObject(false),
				})
				.Select(a => (T)a.meta.Object);
		}

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static IEnumerable<T> GetAllObjects<T>(this IObjectManager om, int projectHandle, IEnumerable<Guid> objectsUniqueIds = null)
			where T : IObject
		{
			// Same pipeline restricted to the given GUIDs; passing null falls back to every object
			// in the project.
			return om
				.GetAllObjectsAsStub<T>(projectHandle, objectsUniqueIds)
				.Select(stub => new
				{
					stub = stub,
					meta = stub.ToMetaObject(false),
				})
				.Select(a => (T)a.meta.Object);
		}

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static IMetaObjectStub GetStubByNameOrDefault<T>(this IObjectManager objectMgr, string objectName,
			int projectHandle, IEnumerable<Guid> objectsGuids = null) where T : IObject
		{
			// Builds the candidate stubs of type T first, then searches them by name in the
			// stub-list overload.
			return objectMgr.GetStubByNameOrDefault<T>(objectName, objectMgr.GetAllObjectsAsStub<T>(projectHandle, objectsGuids));
		}

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static IMetaObjectStub GetStubByNameOrDefault<T>(this IObjectManager objectMgr, string objectName,
			IEnumerable<IMetaObjectStub> stubs) where T : IObject
		{
			// Names are compared ordinal and case-insensitive, so "Plc" matches "PLC"; the first
			// match in enumeration order is returned, or null when none matches or no stubs are
			// given.
			var strcmp = StringComparer.OrdinalIgnoreCase;
			if (stubs == null)
			{
				return null;
			}
			return stubs.Where((IMetaObjectStub s) => strcmp.Equals(s.Name, objectName)).FirstOrDefault();
		}

		#endregion

		#region DeviceObject related

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static IEnumerable<IMetaObjectStub> GetAllDevicesAsStub(this IObjectManager om, int projectHandle, int type)
		{
			// Selects devices whose identification Type equals the given number.
			return om
				.GetAllDevicesAsStub(projectHandle, (devId) => devId.Type == type)
				.Select(deviceStub => deviceStub);
		}

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static IEnumerable<IMetaObjectStub> GetAllDevicesAsStub(this IObjectManager om, int projectHandle,
			string deviceId, string moduleId = null)
		{
			// Without a module id, only plain device identifications with the same Id match;
			// module identifications are excluded even when their Id matches.
			Func<IDeviceIdentification, bool> deviceIdSelector = (devId) => (devId.Id == deviceId) &&
				!(devId is IModuleIdentification);
			// With a module id, the identification must be a module whose Id and ModuleId both
			// match; the "as" cast gives null for plain devices, which the null check rejects.
			Func<IModuleIdentification, bool> selectModuleById = (modId) => (modId != null) &&
				(modId.Id == deviceId) && (modId.ModuleId == moduleId);
			Func<IDeviceIdentification, bool> moduleIdSelector = (devId) => selectModuleById(devId as IModuleIdentification);
			// An empty or whitespace module id counts as none, so the plain device selector is
			// used.
			var selectPredicate = (string.IsNullOrWhiteSpace(moduleId) ? deviceIdSelector : moduleIdSelector);

			return om
				.GetAllDevicesAsStub(projectHandle, selectPredicate)
				.Select(deviceStub => deviceStub);
		}

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static IEnumerable<IMetaObjectStub> GetAllDevicesAsStub(this IObjectManager om, int projectHandle,
			Func<IDeviceIdentification, bool> predicate = null)
		{
			// A null predicate accepts every device. SelectMany pairs each device stub with each
			// IDeviceProperty it holds, so a stub with two matching device properties appears
			// twice and one with none is dropped.
			var selectPredicate = (predicate ?? ((devId) => true));
			return om
				.GetAllObjectsAsStub<IDeviceObject>(projectHandle)
				.SelectMany(deviceStub => deviceStub.Properties.OfType<IDeviceProperty>(),
					(deviceStub, deviceProperty) => new { deviceStub, deviceProperty })
				.Where(a => selectPredicate(a.deviceProperty.DeviceIdentification))
				.Select(a => a.deviceStub);
		}

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static IEnumerable<IDeviceObject> GetAllDevices(this IObjectManager om, int projectHandle)
		{
			// Resolves every device stub with ToMetaObject(false) and casts its object to
			// IDeviceObject.
			return om
				.GetAllDevicesAsStub(projectHandle)
				.Select(deviceStub => new
				{
					deviceMeta = deviceStub.ToMetaObject(false),
				})
				.Select(a => new
				{
					meta = a,
					deviceObject = (IDeviceObject)a.deviceMeta.Object
				})
				.Select(a => a.deviceObject);
		}

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static IEnumerable<IDeviceObject> GetAllDevices(this IObjectManager om, int projectHandle,
			string deviceId, string moduleId = null)
		{
			return om
				.GetAllDevicesAsStub(projectHandle, deviceId, moduleId)
				.Select(deviceStub => new
				{
					deviceMeta = deviceStub.ToMetaObject(false),
				})
				.Select(a => new
				{
					meta = a,
					deviceObject = (IDeviceObject)a.deviceMeta.Object
				})
				.Select(a => a.deviceObject);
		}

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static IEnumerable<IDeviceObject> GetAllDevices(this IObjectManager om, int projectHandle, int category)
		{
			// Iterator that reads every device object and yields those whose DeviceInfo.Categories
			// holds the category, lazily in project order.
			foreach(var dev in om.GetAllObjects<IDeviceObject>(projectHandle))
			{
				if (dev.DeviceInfo.Categories.Contains(category))
				{
					yield return dev;
				}
			}
		}

		#endregion

		[Obsolete("Old API. Use CodeObject.MetaObjectStubExtension.GetAncestors().")]
		public static IEnumerable<IMetaObjectStub> GetAncestors(this IObjectManager om, int projectHandle,
			Guid objectId, bool includeItSelf = false)
		{
			var stub = om.GetMetaObjectStub(projectHandle, objectId);

			return om.GetAncestors(stub, includeItSelf);
		}

		[Obsolete("Old API. Use CodeObject.MetaObjectStubExtension.GetAncestors().")]
		public static IEnumerable<IMetaObjectStub> GetAncestors(this IObjectManager om, IMetaObjectStub stub, bool includeItSelf = false)
		{
			// A null stub yields nothing. Each level yields itself only if asked, then recurses on
			// the parent with itself included, until ParentObjectGuid is Guid.Empty; for C under B
			// under A, starting at C without itself gives B then A.
			if(stub != null)
			{
				if (includeItSelf)
				{
					yield return stub;
				}
				if (stub.ParentObjectGuid == Guid.Empty)
				{
					yield break;
				}

				var parentStub = AP.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);

				foreach (var ancestor in om.GetAncestors(parentStub, true))
				{
					yield return ancestor;
				}
			}
		}

		[Obsolete("Old API. Use CodeObject.MetaObjectStubExtension.Descendants().")]
		public static IEnumerable<IMetaObjectStub> GetDescendants(this IObjectManager om,
			int projectHandle, Guid objectId, bool includeItSelf = false)
		{
			var stub = om.GetMetaObjectStub(projectHandle, objectId);

			return om.GetDescendants(stub, includeItSelf);
		}

		[Obsolete("Old API. Use CodeObject.MetaObjectStubExtension.Descendants().")]
		public static IEnumerable<IMetaObjectStub> GetDescendants(this IObjectManager om,
			IMetaObjectStub stub, bool includeItSelf = false)
		{
			// Depth-first pre-order: the stub (if asked), then each child in SubObjectGuids order
			// followed by that child's own subtree; for A with children B (child D) and C,
			// including A gives A, B, D, C.
			if(stub != null)
			{
				if (includeItSelf)
				{
					yield return stub;
				}

				foreach (var desc in om.GetDescendants(stub.ProjectHandle, stub.SubObjectGuids, true))
				{
					yield return desc;
				}
			}
		}

		[Obsolete("Old API. Use CodeObject.MetaObjectStubExtension.Descendants().")]
		public static IEnumerable<IMetaObjectStub> GetDescendants(this IObjectManager om,
			int projectHandle, IEnumerable<Guid> objectsGuids, bool includeHeads = false)
		{
			// The supplied GUIDs are turned into stubs without an existence check; the IObject
			// filter keeps stubs of any type assignable to IObject.
			var objectsStubs = om.GetAllObjectsAsStub<IObject>(projectHandle, objectsGuids);

			return om.GetDescendants(objectsStubs, includeHeads);
		}

		[Obsolete("Old API. Use CodeObject.MetaObjectStubExtension.Descendants().")]
		public static IEnumerable<IMetaObjectStub> GetDescendants(this IObjectManager om, IEnumerable<IMetaObjectStub> objectsStubs, bool includeHeads = false)
		{
			// Flattens each head's subtree in input order, with heads included or left out as a
			// group.
			return objectsStubs
				.SelectMany(objectStub => om.GetDescendants(objectStub, includeHeads),
					(objectStub, descendant) => descendant);
		}

		[Obsolete("Old API. Use CodeObject.Finder.GetPlcDeviceFrom().")]
		public static IMetaObjectStub GetTargetDeviceStub(this IObjectManager om, int projectHandle)
		{
			var projectStructure = om.GetProjectStructure(projectHandle);

			// Takes the first node, in GetNodes order, whose object type is a device type; null
			// when the project structure holds none.
			var deviceNode = projectStructure.GetNodes()
				.Where(node => typeof(IDeviceObject).IsAssignableFrom(node.ObjectType))
				.FirstOrDefault();

			if (deviceNode != null)
			{
				return om.GetMetaObjectStub(deviceNode.ProjectHandle, deviceNode.ObjectGuid);
			}
			else
			{
				return null;
			}
		}

		public static IProjectStructure GetProjectStructure(this IObjectManager om, int projectHandle)
		{
			var om8 = om as IObjectManager8;

			return om8.GetProjectStructure(projectHandle);
		}

		[Obsolete("Old API. Use CodeObject.MetaObjectStub.Exists().")]
		public static bool ExistsObject(this IObjectManager om, IMetaObject metaObject)
		{
			// Delegates to the handle and GUID overload using the meta object's own project handle
			// and GUID.
			return om.ExistsObject(metaObject.ProjectHandle, metaObject.ObjectGuid);
		}

		[Obsolete("Old API. Use CodeObject.MetaObjectStub.Exists().")]
		public static bool ExistsObject(this IObjectManager om, IMetaObjectStub metaObjectStub)
		{
			return om.ExistsObject(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
		}

		[Obsolete("Old API. Don't use. Re-evaluate the code.")]
		public static T GetFirstObject<T>(this IObjectManager objectManager, int projectHandle, string name) where T : class
		{
			// Reads the objects that the manager returns for this name one after another and
			// returns the first whose object is a T, or null when none is.
			foreach (var objectGuid in objectManager.GetAllObjects(projectHandle, name))
			{
				var objectToRead = objectManager.GetObjectToRead(projectHandle, objectGuid);

				if (objectToRead.Object is T)
				{
					return objectToRead.Object as T;
				}
			}

			return null;
		}
	}
}
