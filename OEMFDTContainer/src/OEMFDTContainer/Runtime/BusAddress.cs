// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>A bus address of a DTM: its bus information XML (e.g. a MasterSlaveBus element) and the address as text.</summary>
    public class BusAddress
    {
        public BusAddress(string busInformationXml)
        {
            BusInformationXml = busInformationXml;
        }

        public string BusInformationXml { get; private set; }

        public string BusAddressString { get; set; }
    }
}
