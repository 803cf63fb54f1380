// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;

namespace OEMFDTContainer.Runtime.DTMCatalogData
{
    /// <summary>An installed DTM, as the catalogue describes it: its program id, version, vendor and device types.</summary>
    public class DtmInfoEntry
    {
        public string Name { get; internal set; }

        public string ProgId { get; internal set; }

        public string Version { get; internal set; }

        public FDTVersion FdtVersion { get; internal set; }

        public VendorEntry Vendor { get; internal set; }

        public DeviceTypeInfoEntry[] DeviceTypes { get; internal set; } = new DeviceTypeInfoEntry[0];

        /// <summary>The DTM's FDT XML (the content of its DtmInfo element: the DtmDeviceTypes element).</summary>
        public string FdtXml { get; internal set; }
    }
}
