// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>A topology node of a channel that the environment offers (its node id is the channel id).</summary>
    public interface ICommChannelNode : ITopologyNode
    {
        string ChannelID { get; }
    }
}
