// Missing vendor code (CodeObject), written for this build with only the members that parts 200 and 201 use; not the
// vendor's own library.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeObject
{
    /// <summary>Finds objects related to an object of the tree.</summary>
    public static class Finder
    {
        /// <summary>The PLC device the stub is (or lies below); null when there is none.</summary>
        public static IMetaObjectStub GetPlcDeviceFrom(this IMetaObjectStub stub)
        {
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            for (IMetaObjectStub current = stub; current != null;
                 current = current.ParentObjectGuid == System.Guid.Empty ? null : objectManager.GetMetaObjectStub(current.ProjectHandle, current.ParentObjectGuid))
            {
                PELTELOR.ElreVia.Core.Device.IDeviceIdentification identification = current.GetDeviceIdentification();
                if (identification != null && Devicer.IsPlcType(identification.Type))
                    return current;
            }
            return null;
        }
    }
}
