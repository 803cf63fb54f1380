// Missing vendor code (CodeObject), written for this build with only the members that part 195 uses; not the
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
