// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.DTMCatalogData
{
    /// <summary>The vendor of a DTM or device type.</summary>
    public class VendorEntry
    {
        public VendorEntry(string name)
        {
            Name = name ?? string.Empty;
        }

        public string Name { get; private set; }
    }
}
