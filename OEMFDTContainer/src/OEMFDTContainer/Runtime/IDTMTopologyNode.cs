// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>A topology node of a DTM (its node id is the DTM id); it sits below a channel of its parent.</summary>
    public interface IDTMTopologyNode : ITopologyNode
    {
        /// <summary>The channel of the parent the DTM is connected to (empty at the root).</summary>
        string ChannelID { get; }
    }
}
