// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OEMFDTContainer.Runtime
{
    /// <summary>Topology nodes (a snapshot), by position or by node id.</summary>
    public class TopologyNodeCollection : IEnumerable<ITopologyNode>
    {
        readonly List<ITopologyNode> _nodes;

        public TopologyNodeCollection(IList<ITopologyNode> nodes)
        {
            _nodes = new List<ITopologyNode>(nodes);
        }

        public int Count()
        {
            return _nodes.Count;
        }

        public ITopologyNode this[int index]
        {
            get { return _nodes[index]; }
        }

        /// <summary>The node of the id; null when there is none.</summary>
        public ITopologyNode this[string nodeId]
        {
            get { return _nodes.FirstOrDefault(n => n.NodeID == nodeId); }
        }

        public IEnumerator<ITopologyNode> GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
