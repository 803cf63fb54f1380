// Stand-in of the host (IDE core) type ProjectStructure: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The structure of one project of the stand-in object manager; tells the changes the manager makes.</summary>
    internal class ProjectStructure : IProjectStructure6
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
