// Missing vendor code (FDT 1.2 interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Jigfdt.Fdt100
{
    /// <summary>A sub-topology that also sets the bus addresses of the devices below the channel.</summary>
    public interface IFdtChannelSubTopology2 : IFdtChannelSubTopology
    {
        string SetChildrenAdresses(string dtmDeviceList);
    }
}
