// Missing vendor code (CodeObject), written for this build with only the members that parts 007, 013, 200 and 201 use; not the
// vendor's own library.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeObject
{
    /// <summary>Navigation over the object tree from a stub.</summary>
    public static class MetaObjectStubExtension
    {
        /// <summary>The object of the stub, read, as a <typeparamref name="T"/>; null when it is none (or the stub is null).</summary>
        public static T To<T>(this IMetaObjectStub stub) where T : class
        {
            if (stub == null)
                return null;
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            return objectManager.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object as T;
        }

        /// <summary>The first direct child whose object is a <typeparamref name="T"/> and matches; null when none (or the stub is null).</summary>
        public static IMetaObjectStub GetChild<T>(this IMetaObjectStub stub, Func<IMetaObjectStub, bool> predicate)
        {
            return stub.GetChildren<T>(predicate).FirstOrDefault();
        }

        /// <summary>The direct children, in their order, whose objects are <typeparamref name="T"/> and match.</summary>
        public static IEnumerable<IMetaObjectStub> GetChildren<T>(this IMetaObjectStub stub, Func<IMetaObjectStub, bool> predicate)
        {
            if (stub == null)
                return Enumerable.Empty<IMetaObjectStub>();
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            return stub.SubObjectGuids
                .Select(guid => objectManager.GetMetaObjectStub(stub.ProjectHandle, guid))
                .Where(child => child.ObjectType != null && typeof(T).IsAssignableFrom(child.ObjectType))
                .Where(child => predicate == null || predicate(child))
                .ToList();
        }

        /// <summary>The object the stub stands for, read or opened to modify; null when it is of another type (or the stub is null).</summary>
        public static T To<T>(this IMetaObjectStub stub, bool toModify) where T : class
        {
            if (stub == null)
                return null;
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            IMetaObject metaObject = toModify
                ? objectManager.GetObjectToModify(stub.ProjectHandle, stub.ObjectGuid)
                : objectManager.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
            return metaObject.Object as T;
        }

        /// <summary>True when the stub's object is of type <typeparamref name="T"/>.</summary>
        public static bool IsType<T>(this IMetaObjectStub stub)
        {
            return stub != null && stub.ObjectType != null && typeof(T).IsAssignableFrom(stub.ObjectType);
        }

        /// <summary>The stub of the parent object; null at the top (or for null).</summary>
        public static IMetaObjectStub GetParent(this IMetaObjectStub stub)
        {
            if (stub == null || stub.ParentObjectGuid == Guid.Empty)
                return null;
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            return objectManager.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);
        }

        /// <summary>Whether the stub's object is a <typeparamref name="T1"/> or a <typeparamref name="T2"/>.</summary>
        public static bool IsAnyTypes<T1, T2>(this IMetaObjectStub stub)
        {
            return stub.IsType<T1>() || stub.IsType<T2>();
        }

        /// <summary>Whether the stub's object is one of the three types (written for 213's object-modification guard).</summary>
        public static bool IsAnyTypes<T1, T2, T3>(this IMetaObjectStub stub)
        {
            return stub.IsType<T1>() || stub.IsType<T2>() || stub.IsType<T3>();
        }

        /// <summary>How object names are compared (names of a project differ by more than case).</summary>
        public const StringComparison DefaultNameComparison = StringComparison.OrdinalIgnoreCase;

        /// <summary>The node of the stub's object in its project's structure; null when it has none.</summary>
        public static IPSNode ToPSNode(this IMetaObjectStub stub)
        {
            if (stub == null)
                return null;
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            return objectManager.GetProjectStructure(stub.ProjectHandle)?.FindNode(stub.ObjectGuid, true);
        }
    }
}
