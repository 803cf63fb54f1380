// Stand-in of the host (IDE core) type ProjectStructure: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The structure of one project of the stand-in object manager; tells the changes the manager makes.</summary>
    internal class ProjectStructure : IProjectStructure9, IProjectStructure4, IStructuredView2
    {
        readonly ObjectManager _manager;
        readonly int _nProjectHandle;

        public ProjectStructure(ObjectManager manager, int nProjectHandle)
        {
            _manager = manager;
            _nProjectHandle = nProjectHandle;
        }

        public event System.EventHandler<PSChangedEventArgs> Changed;

        readonly Dictionary<Guid, StructuredView> _views = new Dictionary<Guid, StructuredView>();

        /// <summary>The project's devices or POUs view (one each, telling the changes of what it shows).</summary>
        internal StructuredView View(Guid structuredViewGuid)
        {
            lock (_views)
            {
                StructuredView view;
                if (!_views.TryGetValue(structuredViewGuid, out view))
                    _views.Add(structuredViewGuid, view = new StructuredView(_manager, this, structuredViewGuid));
                return view;
            }
        }

        StructuredView[] Views
        {
            get { lock (_views) return _views.Values.ToArray(); }
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public IPSNode[] GetNodes()
        {
            return _manager.GetAllObjects(_nProjectHandle)
                .Where(g => _manager.GetMetaObjectStub(_nProjectHandle, g).ParentObjectGuid == Guid.Empty)
                .Select(g => (IPSNode)new PSNode(_manager, _nProjectHandle, g)).ToArray();
        }

        /// <summary>Every object of the project as a node, at any depth.</summary>
        public IPSNode[] GetAllNodes()
        {
            return _manager.GetAllObjects(_nProjectHandle).Select(g => (IPSNode)new PSNode(_manager, _nProjectHandle, g)).ToArray();
        }

        public ISVNode GetNode(Guid objectGuid)
        {
            return _manager.ExistsObject(_nProjectHandle, objectGuid) ? new PSNode(_manager, _nProjectHandle, objectGuid) : null;
        }

        public IPSNode FindNode(Guid objectGuid, bool bRecursive)
        {
            if (!_manager.ExistsObject(_nProjectHandle, objectGuid))
                return null;
            if (!bRecursive && _manager.GetMetaObjectStub(_nProjectHandle, objectGuid).ParentObjectGuid != Guid.Empty)
                return null;
            return new PSNode(_manager, _nProjectHandle, objectGuid);
        }

        public IPSNode AddNode(Guid objectGuid, IObject obj, string stName)
        {
            return new PSNode(_manager, _nProjectHandle, _manager.AddObject(_nProjectHandle, Guid.Empty, objectGuid, obj, stName, -1));
        }

        public string GetUniqueName(Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid)
        {
            return _manager.GetUniqueName(_nProjectHandle, Guid.Empty, namespaceGuid, stBaseName, out conflictingObjectGuid);
        }

        internal void RaiseChanged(PSChangeAction action, Guid objectGuid)
        {
            RaiseChanged(action, objectGuid, null);
        }

        /// <summary>Raises the change; <paramref name="removed"/>: the stub of a removed object (its node still tells its type and name).</summary>
        internal void RaiseChanged(PSChangeAction action, Guid objectGuid, IMetaObjectStub removed)
        {
            // Each change of the stand-in is a transaction of its own.
            DateTime now = DateTime.UtcNow;
            LastChange = now > LastChange ? now : LastChange.AddTicks(1);
            PSNode node = removed == null ? new PSNode(_manager, _nProjectHandle, objectGuid) : new PSNode(_manager, _nProjectHandle, objectGuid, removed);
            PSChangedEventArgs e = new PSChangedEventArgs(new IPSChange[] { new PSChange(action, node) });
            Changed?.Invoke(this, e);
            TransactionCompleted?.Invoke(this, e);
            switch (action)
            {
                case PSChangeAction.Add: NodeAdded?.Invoke(this, new SVNodeEventArgs(node)); break;
                case PSChangeAction.Remove: NodeRemoved?.Invoke(this, new SVNodeEventArgs(node)); break;
                case PSChangeAction.Rename: NodeRenamed?.Invoke(this, new SVNodeRenamedEventArgs(node)); break;
                case PSChangeAction.Move: NodeMoved?.Invoke(this, new SVNodeMovedEventArgs(node)); break;
                case PSChangeAction.Modify: NodeModified?.Invoke(this, new SVNodeModifiedEventArgs(node)); break;
            }
            foreach (StructuredView view in Views)
                view.Raise(action, node, removed);
        }

        /// <summary>When the project last changed (UTC).</summary>
        internal DateTime LastChange { get; private set; } = DateTime.UtcNow;

        public event PSChangedEventHandler TransactionCompleted;

        /// <summary>Each change of the stand-in is a transaction of its own that always completes: never raised.</summary>
        public event PSQueryRollbackEventHandler QueryRollback { add { } remove { } }

        /// <summary>Each change of the stand-in is a transaction of its own that always completes: never raised.</summary>
        public event System.EventHandler<PSAbortEventArgs> TransactionAborted { add { } remove { } }

        public event SVNodeEventHandler NodeAdded;

        public event SVNodeEventHandler NodeRemoved;

        /// <summary>Raised for each object read from the project file when the project is opened.</summary>
        public event SVNodeEventHandler NodeLoaded;

        internal void RaiseNodeLoaded(Guid objectGuid)
        {
            var node = new PSNode(_manager, _nProjectHandle, objectGuid);
            var e = new SVNodeEventArgs(node);
            EventHandlerCalls.Raise(NodeLoaded, "NodeLoaded", handler => handler(this, e));
            foreach (StructuredView view in Views)
                view.RaiseNodeLoaded(node);
        }

        public event SVNodeModifiedEventHandler NodeModified;

        public event SVNodeMovedEventHandler NodeMoved;

        public event SVNodeRenamedEventHandler NodeRenamed;

        public ISVNode[] Children
        {
            get { return GetNodes().Cast<ISVNode>().ToArray(); }
        }

        public void Remove(ISVNode[] nodes)
        {
            foreach (ISVNode node in nodes)
                if (node != null && _manager.ExistsObject(_nProjectHandle, node.ObjectGuid))
                    _manager.RemoveObject(_nProjectHandle, node.ObjectGuid);
        }

        public void RemoveNodes(IPSNode[] nodes)
        {
            foreach (IPSNode node in nodes)
                if (node != null && _manager.ExistsObject(_nProjectHandle, node.ObjectGuid))
                    _manager.RemoveObject(_nProjectHandle, node.ObjectGuid);
        }

        public void CopyToStream(ISVNode[] nodes, Stream stream, bool bRecursive)
        {
            CopyToStream(nodes.Select(n => n == null ? Guid.Empty : n.ObjectGuid), stream, bRecursive);
        }

        public void CopyToStream(IPSNode[] nodes, Stream stream, bool bRecursive)
        {
            CopyToStream(nodes.Select(n => n == null ? Guid.Empty : n.ObjectGuid), stream, bRecursive);
        }

        public void PasteFromStream(ISVNode destinationNode, Stream stream, ISVNode nodeBefore, object hint)
        {
            Paste(stream, destinationNode == null ? Guid.Empty : destinationNode.ObjectGuid, nodeBefore == null ? Guid.Empty : nodeBefore.ObjectGuid, null);
        }

        public void PasteFromStream(ISVNode destinationNode, Stream stream, Guid archiveReaderGuid, ISVNode nodeBefore, object hint, EventHandler<StructuredViewPasteSkipEventArgs> skipped)
        {
            Paste(stream, destinationNode == null ? Guid.Empty : destinationNode.ObjectGuid, nodeBefore == null ? Guid.Empty : nodeBefore.ObjectGuid, skipped);
        }

        public void PasteFromStream(ISVNode destinationNode, Stream stream, Guid archiveReaderGuid, ISVNode nodeBefore, StructuredViewPasteConflictEventHandler conflict, StructuredViewPasteSkipEventHandler skipped)
        {
            Paste(stream, destinationNode == null ? Guid.Empty : destinationNode.ObjectGuid, nodeBefore == null ? Guid.Empty : nodeBefore.ObjectGuid,
                skipped == null ? null : new EventHandler<StructuredViewPasteSkipEventArgs>(skipped),
                conflict: conflict == null ? null : new EventHandler<PSPasteConflictEventArgs>((s, e) => conflict(s, new StructuredViewPasteConflictEventArgs(e.Name, e.ExistingObjectGuid))));
        }

        /// <summary>The stand-in has one view of a project's objects (the host's navigator view).</summary>
        public Guid StructuredViewGuid
        {
            get { return Guid.Empty; }
        }

        public void PasteFromStream(Stream stream, Guid archiveReaderGuid, IPSNode parentNode, IPSNode nodeBefore, EventHandler<StructuredViewPasteSkipEventArgs> skipped)
        {
            Paste(stream, parentNode == null ? Guid.Empty : parentNode.ObjectGuid, nodeBefore == null ? Guid.Empty : nodeBefore.ObjectGuid, skipped);
        }

        /// <summary>
        /// The stand-in's copy format: per object its name, the object (archived by the binary archive; only
        /// archivable objects can be copied) and, when recursive, the objects below it. Entries that name no
        /// existing object are written as empty and skipped on paste.
        /// </summary>
        void CopyToStream(IEnumerable<Guid> objectGuids, Stream stream, bool bRecursive)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            Guid[] guids = objectGuids.ToArray();
            writer.Write(guids.Length);
            foreach (Guid guid in guids)
                WriteObject(writer, guid, bRecursive);
            writer.Flush();
        }

        void WriteObject(BinaryWriter writer, Guid objectGuid, bool bRecursive)
        {
            if (!_manager.ExistsObject(_nProjectHandle, objectGuid))
            {
                writer.Write(false);
                return;
            }
            IMetaObject metaObject = _manager.GetObjectToRead(_nProjectHandle, objectGuid);
            IArchivable obj = metaObject.Object as IArchivable;
            if (obj == null)
                throw new NotSupportedException(string.Format("The object {0} can't be archived; the stand-in copies only archivable objects.", metaObject.Name));
            writer.Write(true);
            writer.Write(objectGuid.ToByteArray());
            writer.Write(metaObject.Name);
            BinaryArchive.WriteValue(writer, obj);
            Guid[] children = bRecursive ? _manager.GetMetaObjectStub(_nProjectHandle, objectGuid).SubObjectGuids : new Guid[0];
            writer.Write(children.Length);
            foreach (Guid child in children)
                WriteObject(writer, child, true);
        }

        /// <summary>Whether the stream, from its position on, holds the stand-in's copy format (the position is kept).</summary>
        public bool CanPasteFromStream(Stream stream)
        {
            if (stream == null || !stream.CanRead || !stream.CanSeek || stream.Length - stream.Position < sizeof(int))
                return false;
            long lPosition = stream.Position;
            try
            {
                BinaryReader reader = new BinaryReader(stream);
                int nCount = reader.ReadInt32();
                if (nCount < 0)
                    return false;
                for (int i = 0; i < nCount; i++)
                    SkipObject(reader);
                return true;
            }
            catch (Exception ex) when (ex is EndOfStreamException || ex is IOException || ex is ArgumentException || ex is InvalidOperationException || ex is NotSupportedException || ex is InvalidCastException)
            {
                return false;
            }
            finally
            {
                stream.Position = lPosition;
            }
        }

        public void PasteFromStream(Stream stream, EventHandler<PSPasteEventArgs> pasted, EventHandler<PSPasteConflictEventArgs> conflict)
        {
            Paste(stream, Guid.Empty, Guid.Empty, null, pasted, conflict);
        }

        void SkipObject(BinaryReader reader)
        {
            if (!reader.ReadBoolean())
                return;
            reader.ReadBytes(16);
            reader.ReadString();
            BinaryArchive.ReadValue(reader);
            int nChildren = reader.ReadInt32();
            if (nChildren < 0)
                throw new InvalidOperationException("Not a stream of copied objects.");
            for (int i = 0; i < nChildren; i++)
                SkipObject(reader);
        }

        internal void Paste(Stream stream, Guid parentGuid, Guid beforeGuid, EventHandler<StructuredViewPasteSkipEventArgs> skipped,
            EventHandler<PSPasteEventArgs> pasted = null, EventHandler<PSPasteConflictEventArgs> conflict = null)
        {
            BinaryReader reader = new BinaryReader(stream);
            int nIndex = -1;
            if (beforeGuid != Guid.Empty && _manager.ExistsObject(_nProjectHandle, beforeGuid))
                nIndex = _manager.GetMetaObjectStub(_nProjectHandle, beforeGuid).Index;
            int nCount = reader.ReadInt32();
            bool bParentExists = parentGuid == Guid.Empty || _manager.ExistsObject(_nProjectHandle, parentGuid);
            for (int i = 0; i < nCount; i++)
                if (ReadObject(reader, bParentExists ? parentGuid : (Guid?)null, nIndex, skipped, pasted, conflict) != Guid.Empty && nIndex >= 0)
                    nIndex++;
        }

        /// <summary>Adds a copy of the object (a new guid; the name made unique below the parent; parent null: skipped). Guid.Empty: skipped.</summary>
        Guid ReadObject(BinaryReader reader, Guid? parentGuid, int nIndex, EventHandler<StructuredViewPasteSkipEventArgs> skipped,
            EventHandler<PSPasteEventArgs> pasted = null, EventHandler<PSPasteConflictEventArgs> conflict = null)
        {
            if (!reader.ReadBoolean())
                return Guid.Empty;
            Guid sourceGuid = new Guid(reader.ReadBytes(16));
            string stName = reader.ReadString();
            IObject obj = BinaryArchive.ReadValue(reader) as IObject;
            Guid newGuid = Guid.Empty;
            if (obj != null && parentGuid.HasValue)
            {
                Guid conflicting;
                string stOriginalName = stName;
                stName = _manager.GetUniqueName(_nProjectHandle, parentGuid.Value, Guid.Empty, stName, out conflicting);
                if (conflicting != Guid.Empty)
                    conflict?.Invoke(this, new PSPasteConflictEventArgs(stOriginalName, conflicting));
                newGuid = _manager.AddObject(_nProjectHandle, parentGuid.Value, Guid.NewGuid(), obj, stName, nIndex);
                pasted?.Invoke(this, new PSPasteEventArgs(newGuid, parentGuid.Value == Guid.Empty ? null : FindNode(parentGuid.Value, true)));
            }
            else
                skipped?.Invoke(this, new StructuredViewPasteSkipEventArgs(sourceGuid));
            int nChildren = reader.ReadInt32();
            for (int i = 0; i < nChildren; i++)
                ReadObject(reader, newGuid == Guid.Empty ? (Guid?)null : newGuid, -1, skipped, pasted, conflict);
            return newGuid;
        }

        class PSChange : IPSChange
        {
            public PSChange(PSChangeAction action, IPSNode node)
            {
                Action = action;
                AffectedNode = node;
            }

            public PSChangeAction Action { get; }

            public IPSNode AffectedNode { get; }
        }
    }
}
