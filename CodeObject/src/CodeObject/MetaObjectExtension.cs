// Missing vendor code (CodeObject), written for this build with only the members that 013's device adapter and helpers use; not the
// vendor's own library.
using PELTELOR.ElreVia.Core.Objects;

namespace CodeObject
{
    public static class MetaObjectExtension
    {
        /// <summary>The stub of the meta object's object; null for null.</summary>
        public static IMetaObjectStub ToStub(this IMetaObject metaObject)
        {
            return metaObject == null ? null : Stubber.ToStub(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        /// <summary>The stub of the node's object; null for null.</summary>
        public static IMetaObjectStub ToStub(this IPSNode node)
        {
            return node == null ? null : Stubber.ToStub(node.ProjectHandle, node.ObjectGuid);
        }

        /// <summary>Saves (and commits) the meta object when it is open for modifying.</summary>
        public static void Save(this IMetaObject metaObject)
        {
            if (metaObject != null && metaObject.IsToModify)
                PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<IObjectManager>().SetObject(metaObject, true, null);
        }
    }
}
