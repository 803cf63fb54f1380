// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The communication channels the environment (the frame application) offers to the DTMs.</summary>
    public interface IEnvironmentCommChannels
    {
        /// <summary>The channel of that id, made when there is none yet.</summary>
        object GetChannelReference(string channelID);

        void ReleaseChannelReference(string channelID);

        string ChannelID { get; set; }

        string ChannelCaption { get; set; }
    }
}
