// Stand-in of the host (IDE core) structured views of a project (the devices and the POUs view): a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The devices view or the POUs view of a project, over its structure: the devices view shows the devices at the top
    /// of the project (and the folders made for that view) with all below them, the POUs view the other objects at the
    /// top with all below them. Neither shows a hidden object (its type an IHiddenObject) nor what is below it. A view
    /// tells the changes of the objects it shows.
    /// </summary>
    internal class StructuredView : IStructuredView2
    {
        internal static readonly Guid GUID_DEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
        internal static readonly Guid GUID_POUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

        readonly ObjectManager _manager;

        internal StructuredView(ObjectManager manager, ProjectStructure structure, Guid structuredViewGuid)
        {
            _manager = manager;
            Structure = structure;
            StructuredViewGuid = structuredViewGuid;
        }

        internal ProjectStructure Structure { get; }

        public Guid StructuredViewGuid { get; }

        /// <summary>Whether the view shows the object (<paramref name="removed"/>: the stub of an object just removed).</summary>
        internal bool Shows(Guid objectGuid, IMetaObjectStub removed = null)
        {
            int nProjectHandle = Structure.ProjectHandle;
            IMetaObjectStub stub = _manager.ExistsObject(nProjectHandle, objectGuid) ? _manager.GetMetaObjectStub(nProjectHandle, objectGuid) : removed;
            for (; stub != null; stub = _manager.ExistsObject(nProjectHandle, stub.ParentObjectGuid) ? _manager.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid) : null)
            {
                if (typeof(IHiddenObject).IsAssignableFrom(stub.ObjectType))
                    return false;
                if (stub.ParentObjectGuid == Guid.Empty)
                {
                    bool bDevice = typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(stub.ObjectType)
                        || (typeof(IFolderObject).IsAssignableFrom(stub.ObjectType) && (_manager.GetObjectToRead(nProjectHandle, stub.ObjectGuid).Object as IFolderObject)?.StructuredViewGuid == GUID_DEVICES);
                    return bDevice == (StructuredViewGuid == GUID_DEVICES);
                }
            }
            return false;
        }

        public ISVNode GetNode(Guid objectGuid)
        {
            return Shows(objectGuid) ? Structure.GetNode(objectGuid) : null;
        }

        public ISVNode[] Children
        {
            get { return Structure.Children.Where(n => Shows(n.ObjectGuid)).ToArray(); }
        }

        public void CopyToStream(ISVNode[] nodes, Stream stream, bool bRecursive)
        {
            Structure.CopyToStream(nodes, stream, bRecursive);
        }

        public void PasteFromStream(ISVNode destinationNode, Stream stream, ISVNode nodeBefore, object hint)
        {
            Structure.PasteFromStream(destinationNode, stream, nodeBefore, hint);
        }

        public void PasteFromStream(ISVNode destinationNode, Stream stream, Guid archiveReaderGuid, ISVNode nodeBefore, object hint, EventHandler<StructuredViewPasteSkipEventArgs> skipped)
        {
            Structure.PasteFromStream(destinationNode, stream, archiveReaderGuid, nodeBefore, hint, skipped);
        }

        public void PasteFromStream(ISVNode destinationNode, Stream stream, Guid archiveReaderGuid, ISVNode nodeBefore, StructuredViewPasteConflictEventHandler conflict, StructuredViewPasteSkipEventHandler skipped)
        {
            Structure.PasteFromStream(destinationNode, stream, archiveReaderGuid, nodeBefore, conflict, skipped);
        }

        public void Remove(ISVNode[] nodes)
        {
            Structure.Remove(nodes);
        }

        /// <summary>
        /// Tells the change of the project's structure when the view shows the node's object; an object moved to where
        /// the view does not show it is removed from it.
        /// </summary>
        internal void Raise(PSChangeAction action, PSNode node, IMetaObjectStub removed)
        {
            if (!Shows(node.ObjectGuid, removed))
            {
                if (action == PSChangeAction.Move)
                    NodeRemoved?.Invoke(this, new SVNodeEventArgs(node));
                return;
            }
            switch (action)
            {
                case PSChangeAction.Add: NodeAdded?.Invoke(this, new SVNodeEventArgs(node)); break;
                case PSChangeAction.Remove: NodeRemoved?.Invoke(this, new SVNodeEventArgs(node)); break;
                case PSChangeAction.Rename: NodeRenamed?.Invoke(this, new SVNodeRenamedEventArgs(node)); break;
                case PSChangeAction.Move: NodeMoved?.Invoke(this, new SVNodeMovedEventArgs(node)); break;
                case PSChangeAction.Modify: NodeModified?.Invoke(this, new SVNodeModifiedEventArgs(node)); break;
            }
        }

        internal void RaiseNodeLoaded(PSNode node)
        {
            if (Shows(node.ObjectGuid))
                EventHandlerCalls.Raise(NodeLoaded, "NodeLoaded", handler => handler(this, new SVNodeEventArgs(node)));
        }

        public event SVNodeEventHandler NodeAdded;

        public event SVNodeEventHandler NodeRemoved;

        public event SVNodeEventHandler NodeLoaded;

        public event SVNodeModifiedEventHandler NodeModified;

        public event SVNodeMovedEventHandler NodeMoved;

        public event SVNodeRenamedEventHandler NodeRenamed;
    }
}
