// Written for this build: part of 101's own code that was not shipped (finding the objects an alarm object refers to).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>Finds an object an alarm object refers to (by its guid, else by its name) in a project.</summary>
    internal static class ProjectObjects
    {
        internal static IObjectManager ObjectManager
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IObjectManager>(); }
        }

        /// <summary>The object (to read) of that type, found by its guid, else by its name; null when there is none.</summary>
        internal static T Find<T>(int nProjectHandle, Guid objectGuid, string stName) where T : class
        {
            IObjectManager objectManager = ObjectManager;
            if (!objectManager.ExistsProject(nProjectHandle))
                return null;
            if (objectGuid != Guid.Empty && objectManager.ExistsObject(nProjectHandle, objectGuid))
            {
                T found = objectManager.GetObjectToRead(nProjectHandle, objectGuid).Object as T;
                if (found != null)
                    return found;
            }
            if (string.IsNullOrEmpty(stName))
                return null;
            foreach (Guid guid in objectManager.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = objectManager.GetMetaObjectStub(nProjectHandle, guid);
                if (stub.Name == stName && typeof(T).IsAssignableFrom(stub.ObjectType))
                    return objectManager.GetObjectToRead(nProjectHandle, guid).Object as T;
            }
            return null;
        }
    }
}
