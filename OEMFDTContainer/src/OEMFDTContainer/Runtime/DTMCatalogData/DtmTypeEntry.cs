// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using Fdt.Dtm;

namespace OEMFDTContainer.Runtime.DTMCatalogData
{
    /// <summary>The kind of a device type in the catalogue's older spelling: "communication", "gateway" or "device".</summary>
    public class DtmTypeEntry
    {
        public DtmTypeEntry(DtmCategory category)
        {
            switch (category)
            {
                case DtmCategory.Communication:
                    Type = "communication";
                    break;
                case DtmCategory.Gateway:
                    Type = "gateway";
                    break;
                default:
                    Type = "device";
                    break;
            }
        }

        public string Type { get; private set; }
    }
}
