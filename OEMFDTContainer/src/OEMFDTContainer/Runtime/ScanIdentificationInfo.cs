// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The identification of a device found by a scan (each value as the device reported it).</summary>
    public class ScanIdentificationInfo
    {
        public ScanIdentificationInfo(string protocolId, string idType, string busAddress)
        {
            ProtocolID = new IdentValue(protocolId);
            IdType = new IdentValue(idType);
            BusAddress = busAddress;
        }

        public IdentValue ProtocolID { get; private set; }

        /// <summary>The device type id the device reported.</summary>
        public IdentValue IdType { get; private set; }

        public string BusAddress { get; private set; }
    }
}
