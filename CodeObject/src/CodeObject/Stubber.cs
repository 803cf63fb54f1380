// Missing vendor code (CodeObject), written for this build with only the members that parts 013 and 195 use; not the
// vendor's own library.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeObject
{
    /// <summary>Gets the stubs of objects of the tree.</summary>
    public static class Stubber
    {
        /// <summary>The stub of the object in the project.</summary>
        public static IMetaObjectStub ToStub(int projectHandle, Guid objectGuid)
        {
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            return objectManager.GetMetaObjectStub(projectHandle, objectGuid);
        }

        /// <summary>The stubs of the objects of the project, in their order (written for 213's parameter update).</summary>
        public static System.Collections.Generic.IEnumerable<IMetaObjectStub> ToStubs(int projectHandle, System.Collections.Generic.IEnumerable<Guid> objectGuids)
        {
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(objectGuids, guid => objectManager.GetMetaObjectStub(projectHandle, guid)));
        }

        /// <summary>The stubs of the referenced objects, in their order (written for 213's object-modification guard).</summary>
        public static System.Collections.Generic.IEnumerable<IMetaObjectStub> ToStubs(this System.Collections.Generic.IEnumerable<ObjectRef> objectRefs)
        {
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(objectRefs, ToStub));
        }

        /// <summary>The stub of the object (written for 166's project-constraints verifier); null for null.</summary>
        public static IMetaObjectStub ToStub(IMetaObject metaObject)
        {
            return metaObject == null ? null : ToStub(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        /// <summary>The stub of the referenced object.</summary>
        public static IMetaObjectStub ToStub(ObjectRef objectRef)
        {
            if (objectRef == null)
                throw new ArgumentNullException(nameof(objectRef));
            return ToStub(objectRef.ProjectHandle, objectRef.ObjectGuid);
        }

        /// <summary>The stub of the object of the project; null when the project is null or holds no such object.</summary>
        public static IMetaObjectStub ToStub(PELTELOR.ElreVia.Core.IProject project, Guid objectGuid)
        {
            if (project == null)
                return null;
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            return objectManager.ExistsObject(project.Handle, objectGuid) ? objectManager.GetMetaObjectStub(project.Handle, objectGuid) : null;
        }
    }
}
