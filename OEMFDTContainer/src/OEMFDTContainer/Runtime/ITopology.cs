// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The topology of a frame project: communication DTMs and channels at the root, devices below channels.</summary>
    public interface ITopology
    {
        TopologyNodeCollection RootNodes { get; }

        TopologyNodeCollection AllNodes { get; }

        TopologyEvents Events { get; }

        /// <summary>Adds a DTM at the root (a communication DTM).</summary>
        ITopologyNode AddDTM(string dtmId, string parentDtmId, string channelId, bool bRoot);

        /// <summary>Adds a DTM below the channel of its parent (a DTM or a registered channel).</summary>
        ITopologyNode AddDTM(string dtmId, string parentDtmId, string channelId, DTMAddActionEnum action);

        void RemoveDTM(string dtmId, string parentDtmId, bool bValidate);

        /// <summary>A channel that the environment offers (not a DTM's), at the root; its node.</summary>
        ICommChannelNode RegisterCommChannel(string channelId);

        void UnregisterCommChannel(string channelId);
    }
}
