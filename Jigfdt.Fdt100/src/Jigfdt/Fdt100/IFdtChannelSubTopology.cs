// Missing vendor code (FDT 1.2 interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Jigfdt.Fdt100
{
    /// <summary>The devices below a channel: adding, removing, scanning.</summary>
    public interface IFdtChannelSubTopology
    {
        void OnAddChild(string childsystemTag);

        void OnRemoveChild(string childsystemTag);

        bool ScanRequest(string invokeId);

        bool ValidateAddChild(string childsystemTag);

        bool ValidateRemoveChild(string childsystemTag);
    }
}
