// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The topology node of a DTM (its id is the DTM's).</summary>
    internal class DtmTopologyNode : TopologyNode, IDTMTopologyNode
    {
        public DtmTopologyNode(string dtmId, string channelId)
            : base(dtmId, channelId)
        {
        }

        public override bool IsChannel
        {
            get { return false; }
        }
    }
}
