// Missing code of part 146 (not shipped): searches for objects of a project by their kind and place, written for this build from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Finds the library managers and other objects of a project.</summary>
    internal static class MetaObjectSearchingService
    {
        /// <summary>
        /// The library manager objects of the project; in a library project only the top-level one (the libraries'
        /// own references), elsewhere every one (of the project and of each application).
        /// </summary>
        internal static IList<Guid> GetAllLibManObjects(int nProjectHandle)
        {
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            bool bIsLibraryProject = project != null && project.HasAttribute(ProjectAttributes.Library);
            var result = new LList<Guid>();
            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (stub != null && typeof(ILibManObject).IsAssignableFrom(stub.ObjectType)
                    && (!bIsLibraryProject || stub.ParentObjectGuid == Guid.Empty))
                    result.Add(objectGuid);
            }
            return result;
        }

        /// <summary>The objects of the project whose object is a <typeparamref name="T"/>.</summary>
        internal static IEnumerable<Guid> GetAllObjectGuids<T>(int nProjectHandle)
        {
            return APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle)
                .Where(guid => typeof(T).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid).ObjectType))
                .ToArray();
        }

        /// <summary>The topmost device above the object (the object itself when it is that device); Guid.Empty when no device is above it.</summary>
        internal static Guid GetParentPlcGuid(int nProjectHandle, Guid objectGuid)
        {
            Guid plcGuid = Guid.Empty;
            for (Guid current = objectGuid; current != Guid.Empty;)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, current);
                if (stub == null)
                    break;
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                    plcGuid = current;
                current = stub.ParentObjectGuid;
            }
            return plcGuid;
        }

        /// <summary>The library manager objects below the device (at any depth).</summary>
        internal static IEnumerable<Guid> GetAllLibMansOfDevice(int nProjectHandle, Guid deviceGuid)
        {
            var result = new LList<Guid>();
            if (deviceGuid == Guid.Empty)
                return result;
            var pending = new Stack<Guid>(new[] { deviceGuid });
            while (pending.Count > 0)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, pending.Pop());
                if (stub == null)
                    continue;
                foreach (Guid childGuid in stub.SubObjectGuids)
                {
                    IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, childGuid);
                    if (child != null && typeof(ILibManObject).IsAssignableFrom(child.ObjectType))
                        result.Add(childGuid);
                    pending.Push(childGuid);
                }
            }
            return result;
        }
    }
}
