// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.DTMCatalogData
{
    /// <summary>A data set format a device type can read.</summary>
    public class SupportedDataSetFormatEntry
    {
        public SupportedDataSetFormatEntry(string id)
        {
            ID = id;
        }

        public string ID { get; private set; }
    }
}
