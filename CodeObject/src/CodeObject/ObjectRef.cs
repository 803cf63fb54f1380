// Missing vendor code (CodeObject), written for this build with only the members that parts 007, 013 and 120 use; not the
// vendor's own library.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeObject
{
    /// <summary>Names one object of a project by project handle and object guid; two references to the same object are equal.</summary>
    public sealed class ObjectRef : IEquatable<ObjectRef>
    {
        public ObjectRef(int projectHandle, Guid objectGuid)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public static ObjectRef ToObjectRef(IMetaObjectStub stub)
        {
            if (stub == null)
                throw new ArgumentNullException(nameof(stub));
            return new ObjectRef(stub.ProjectHandle, stub.ObjectGuid);
        }

        /// <summary>The object of the project-structure node.</summary>
        public static ObjectRef ToObjectRef(IPSNode node)
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));
            return new ObjectRef(node.ProjectHandle, node.ObjectGuid);
        }

        /// <summary>The object the editor shows.</summary>
        public static ObjectRef ToObjectRef(IEditor editor)
        {
            if (editor == null)
                throw new ArgumentNullException(nameof(editor));
            return new ObjectRef(editor.ProjectHandle, editor.ObjectGuid);
        }

        /// <summary>The stub of the object (written for 213's object-modification guard).</summary>
        public IMetaObjectStub ToStub()
        {
            return Stubber.ToStub(this);
        }

        /// <summary>The object, read, as a <typeparamref name="T"/>; null when it is none.</summary>
        public T To<T>() where T : class
        {
            return ToStub().To<T>();
        }

        /// <summary>True while the project is open and holds the object.</summary>
        public bool Exists()
        {
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            return objectManager.ExistsProject(ProjectHandle) && objectManager.ExistsObject(ProjectHandle, ObjectGuid);
        }

        public bool Equals(ObjectRef other)
        {
            return other != null && ProjectHandle == other.ProjectHandle && ObjectGuid == other.ObjectGuid;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ObjectRef);
        }

        public override int GetHashCode()
        {
            return ProjectHandle * 397 ^ ObjectGuid.GetHashCode();
        }

        public override string ToString()
        {
            return ProjectHandle + ":" + ObjectGuid.ToString("B");
        }
    }
}
