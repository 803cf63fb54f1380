// Missing vendor code (FDT 1.2 interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Jigfdt.Fdt100
{
    /// <summary>A DTM with channels (process or communication channels).</summary>
    public interface IDtmChannel
    {
        IFdtChannelCollection GetChannels();
    }
}
