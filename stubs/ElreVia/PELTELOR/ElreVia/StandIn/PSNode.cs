// Stand-in of the host (IDE core) type PSNode: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A node of the stand-in's project structure: one object of the object manager (also a navigator node).</summary>
    public class PSNode : IPSNode, ISVNode
    {
        readonly ObjectManager _manager;

        internal PSNode(ObjectManager manager, int nProjectHandle, Guid objectGuid)
        {
            _manager = manager;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        /// <summary>The node of an object that was removed: it still tells what the object was (<paramref name="removed"/>).</summary>
        internal PSNode(ObjectManager manager, int nProjectHandle, Guid objectGuid, IMetaObjectStub removed)
            : this(manager, nProjectHandle, objectGuid)
        {
            _removed = removed;
        }

        readonly IMetaObjectStub _removed;

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public Type ObjectType
        {
            get { return GetMetaObjectStub().ObjectType; }
        }

        /// <summary>The project's structure, the one view of the stand-in.</summary>
        public IStructuredView StructuredView
        {
            get { return (IStructuredView)_manager.GetProjectStructure(ProjectHandle); }
        }

        public IPSNode ParentNode
        {
            get
            {
                Guid parent = GetMetaObjectStub().ParentObjectGuid;
                return parent == Guid.Empty ? null : new PSNode(_manager, ProjectHandle, parent);
            }
        }

        public int Index
        {
            get { return _manager.GetIndex(ProjectHandle, ObjectGuid, GetMetaObjectStub().ParentObjectGuid); }
        }

        public IPSNode[] GetNodes()
        {
            // A removed object has nothing below it any more.
            if (!_manager.ExistsObject(ProjectHandle, ObjectGuid))
                return new IPSNode[0];
            return GetMetaObjectStub().SubObjectGuids.Select(g => (IPSNode)new PSNode(_manager, ProjectHandle, g)).ToArray();
        }

        public string GetName(bool bQualified)
        {
            return GetMetaObjectStub().Name;
        }

        public IObject GetObject(bool bToModify)
        {
            return _manager.GetObjectToRead(ProjectHandle, ObjectGuid).Object;
        }

        public void Rename(string stNewName)
        {
            _manager.RenameObject(ProjectHandle, ObjectGuid, stNewName);
        }

        public IMetaObjectStub GetMetaObjectStub()
        {
            if (_removed != null && !_manager.ExistsObject(ProjectHandle, ObjectGuid))
                return _removed;
            return _manager.GetMetaObjectStub(ProjectHandle, ObjectGuid);
        }

        /// <summary>The node's object is a folder.</summary>
        public bool IsFolder
        {
            get { return typeof(IFolderObject).IsAssignableFrom(ObjectType); }
        }

        public IPSNode AddNode(Guid objectGuid, IObject obj, string stName, int nIndex)
        {
            return new PSNode(_manager, ProjectHandle, _manager.AddObject(ProjectHandle, ObjectGuid, objectGuid, obj, stName, nIndex));
        }

        public string GetUniqueName(Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid)
        {
            return _manager.GetUniqueName(ProjectHandle, ObjectGuid, namespaceGuid, stBaseName, out conflictingObjectGuid);
        }

        public void Move(IPSNode newParent, int nIndex)
        {
            _manager.MoveObject(ProjectHandle, ObjectGuid, newParent == null ? Guid.Empty : newParent.ObjectGuid, nIndex);
        }

        public void Remove()
        {
            _manager.RemoveObject(ProjectHandle, ObjectGuid);
        }

        public bool CanPasteFromStream(System.IO.Stream stream)
        {
            return ((ProjectStructure)_manager.GetProjectStructure(ProjectHandle)).CanPasteFromStream(stream);
        }

        public void PasteFromStream(System.IO.Stream stream, EventHandler<PSPasteEventArgs> pasted, EventHandler<PSPasteConflictEventArgs> conflict)
        {
            ((ProjectStructure)_manager.GetProjectStructure(ProjectHandle)).Paste(stream, ObjectGuid, Guid.Empty, null, pasted, conflict);
        }

        public IMetaObject GetObjectToRead()
        {
            return _manager.GetObjectToRead(ProjectHandle, ObjectGuid);
        }

        public ISVNode Parent
        {
            get { return (PSNode)ParentNode; }
        }

        /// <summary>The nodes below, as a structured view shows them: without hidden objects (their type an IHiddenObject).</summary>
        public ISVNode[] Children
        {
            get { return GetNodes().Cast<ISVNode>().Where(n => !typeof(IHiddenObject).IsAssignableFrom(n.ObjectType)).ToArray(); }
        }

        public string Name
        {
            get { return GetName(false); }
        }

        public bool OrderedSubObjects
        {
            get { return GetMetaObjectStub().OrderedSubObjects; }
        }
    }
}
