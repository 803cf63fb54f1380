// Missing vendor code (FDT 1.2 interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Jigfdt.Fdt100
{
    /// <summary>A channel's parameters (XML documents by parameter path and protocol).</summary>
    public interface IFdtChannel
    {
        string GetChannelParameters(string parameterPath, string protocolId);

        string GetChannelPath();

        bool SetChannelParameters(string parameterPath, string protocolId, string XmlDocument);
    }
}
