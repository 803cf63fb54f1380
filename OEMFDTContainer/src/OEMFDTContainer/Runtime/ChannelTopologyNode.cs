// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The topology node of a channel the environment offers (its id is the channel's).</summary>
    internal class ChannelTopologyNode : TopologyNode, ICommChannelNode
    {
        public ChannelTopologyNode(string channelId)
            : base(channelId, channelId)
        {
        }

        public override bool IsChannel
        {
            get { return true; }
        }
    }
}
