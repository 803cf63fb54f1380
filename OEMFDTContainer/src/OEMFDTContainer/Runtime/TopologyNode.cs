// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Collections.Generic;
using System.Linq;

namespace OEMFDTContainer.Runtime
{
    /// <summary>A node of a topology: a DTM (below a channel of its parent) or a channel of the environment.</summary>
    internal abstract class TopologyNode : ITopologyNode
    {
        protected TopologyNode(string nodeId, string channelId)
        {
            NodeID = nodeId;
            ChannelID = channelId;
        }

        /// <summary>A node of a DTM, or (when asked) of a channel of the environment.</summary>
        public static TopologyNode Create(string nodeId, string channelId, bool bChannel)
        {
            if (bChannel)
                return new ChannelTopologyNode(nodeId);
            return new DtmTopologyNode(nodeId, channelId);
        }

        public string NodeID { get; private set; }

        /// <summary>For a DTM: the channel of its parent it sits below; for a channel node: its own id.</summary>
        public string ChannelID { get; private set; }

        public abstract bool IsChannel { get; }

        internal TopologyNode ParentNode { get; set; }

        internal List<TopologyNode> Children { get; } = new List<TopologyNode>();

        public ITopologyNode Parent
        {
            get { return ParentNode; }
        }

        public TopologyNodeCollection ChildNodes
        {
            get { return new TopologyNodeCollection(Children.Cast<ITopologyNode>().ToList()); }
        }
    }
}
