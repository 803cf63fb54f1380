// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.DTMCatalogData
{
    /// <summary>A device identification a device type answers to (type id, revisions) and its FDT XML type.</summary>
    public class DeviceIdentificationEntry
    {
        public DeviceIdentificationEntry(string deviceTypeId, string softwareRevision, string hardwareRevision, string fdtXmlType)
        {
            DeviceTypeId = new IdentValue(deviceTypeId);
            SoftwareRevision = new IdentValue(softwareRevision);
            HardwareRevision = new IdentValue(hardwareRevision);
            FDTXmlType = fdtXmlType ?? string.Empty;
        }

        public IdentValue DeviceTypeId { get; private set; }

        public IdentValue SoftwareRevision { get; private set; }

        public IdentValue HardwareRevision { get; private set; }

        public string FDTXmlType { get; private set; }
    }
}
