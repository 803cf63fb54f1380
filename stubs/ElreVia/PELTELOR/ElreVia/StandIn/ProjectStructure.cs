// Stand-in of the host (IDE core) type ProjectStructure: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The structure of one project of the stand-in object manager; tells the changes the manager makes.</summary>
    internal class ProjectStructure : IProjectStructure6, IStructuredView
    {
        readonly ObjectManager _manager;
        readonly int _nProjectHandle;

        public ProjectStructure(ObjectManager manager, int nProjectHandle)
        {
            _manager = manager;
            _nProjectHandle = nProjectHandle;
        }

        public event PSChangedEventHandler Changed;

        public IPSNode[] GetNodes()
        {
            return _manager.GetAllObjects(_nProjectHandle)
                .Where(g => _manager.GetMetaObjectStub(_nProjectHandle, g).ParentObjectGuid == Guid.Empty)
                .Select(g => (IPSNode)new PSNode(_manager, _nProjectHandle, g)).ToArray();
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
            Changed?.Invoke(this, new PSChangedEventArgs(new IPSChange[] { new PSChange(action, new PSNode(_manager, _nProjectHandle, objectGuid)) }));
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
