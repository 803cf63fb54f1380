// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Drawing;
using Fdt.Dtm;

namespace OEMFDTContainer.Runtime.DTMCatalogData
{
    /// <summary>A device type of an installed DTM, as the catalogue describes it.</summary>
    public class DeviceTypeInfoEntry
    {
        public string Name { get; internal set; }

        public DtmCategory DTMType { get; internal set; }

        /// <summary>The kind of the device type in the older spelling (from <see cref="DTMType"/>).</summary>
        public DtmTypeEntry Type
        {
            get { return new DtmTypeEntry(DTMType); }
        }

        public string Version { get; internal set; }

        public VendorEntry Vendor { get; internal set; }

        /// <summary>The DTM the device type belongs to.</summary>
        public DtmInfoEntry DTM { get; internal set; }

        /// <summary>The icon of the device type (null without one).</summary>
        public Icon DeviceIcon { get; internal set; }

        /// <summary>The device type's own FDT XML (its DtmDeviceType element).</summary>
        public string FDTXml { get; internal set; }

        public DeviceIdentificationEntry[] DeviceIdentifications { get; internal set; } = new DeviceIdentificationEntry[0];

        public ProtocolEntry[] SupportedProtocols { get; internal set; } = new ProtocolEntry[0];

        public ProtocolEntry[] RequiredProtocols { get; internal set; } = new ProtocolEntry[0];

        public SupportedDataSetFormatEntry[] SupportedDataSetFormatInfos { get; internal set; } = new SupportedDataSetFormatEntry[0];

        public DatasetFormat CurrentDataSetFormatInfo { get; internal set; }
    }
}
