// Stand-in of the host (IDE core) type ObjectManagerUtilitiesService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Helpers over the stand-in's object manager.</summary>
    [TypeGuid("{7F2C9A15-D84E-4B03-96E1-3A5B0C8D2F67}")]
    [SystemInterface("PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities")]
    public class ObjectManagerUtilitiesService : IObjectManagerUtilities
    {
        /// <summary>The names of the application and of its parents, from the top, joined by dots.</summary>
        public string GetFullApplicationName(IMetaObjectStub application)
        {
            if (application == null)
                throw new ArgumentNullException("application");
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            var names = new List<string>();
            for (IMetaObjectStub stub = application; stub != null; stub = stub.ParentObjectGuid == Guid.Empty ? null : objectManager.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid))
                names.Insert(0, stub.Name);
            return string.Join(".", names);
        }

        public IList<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind)
        {
            return GetAllMetaObjectStubs(nProjectHandle, typeToFind, Guid.Empty);
        }

        public IList<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind, Guid guidObjectParent)
        {
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            var result = new List<IMetaObjectStub>();
            foreach (Guid objectGuid in objectManager.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = objectManager.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (!typeToFind.IsAssignableFrom(stub.ObjectType))
                    continue;
                IMetaObjectStub ancestor = stub;
                while (guidObjectParent != Guid.Empty && ancestor != null && ancestor.ParentObjectGuid != guidObjectParent)
                    ancestor = ancestor.ParentObjectGuid == Guid.Empty ? null : objectManager.GetMetaObjectStub(nProjectHandle, ancestor.ParentObjectGuid);
                if (ancestor != null)
                    result.Add(stub);
            }
            return result;
        }

        public List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind)
        {
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            var result = new List<IObject>();
            foreach (IMetaObjectStub stub in GetAllMetaObjectStubs(nProjectHandle, typeToFind, Guid.Empty))
                result.Add(objectManager.GetObjectToRead(nProjectHandle, stub.ObjectGuid).Object);
            return result;
        }

        public IMetaObjectStub FindOwningObject(int nProjectHandle, Guid objectGuid, Type typeToFind)
        {
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            IMetaObjectStub stub = objectManager.GetMetaObjectStub(nProjectHandle, objectGuid);
            while (stub != null && stub.ParentObjectGuid != Guid.Empty)
            {
                stub = objectManager.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);
                if (stub != null && typeToFind.IsAssignableFrom(stub.ObjectType))
                    return stub;
            }
            return null;
        }
    }
}
