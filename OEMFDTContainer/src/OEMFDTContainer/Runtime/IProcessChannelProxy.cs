// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>A process channel of a DTM (its parameters as FDT XML of a protocol).</summary>
    public interface IProcessChannelProxy
    {
        string ChannelID { get; }

        string GetFDTXmlParameters(string protocolId);

        void SetFDTXMLParameters(string protocolId, string xml);
    }
}
