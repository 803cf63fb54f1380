// Stand-in of a device type manager (DTM) or fieldbus device, outside this build: a plain replacement; not a real DTM.
using System.Collections.Generic;
using System.Xml;

namespace Dtm.StandIn
{
    /// <summary>A device type of an installed DTM, as its setup file describes it (its DtmDeviceType element).</summary>
    public class DtmDeviceTypeSetup
    {
        public string Name { get; internal set; }

        /// <summary>"device", "communication" or "gateway".</summary>
        public string Category { get; internal set; }

        public string Version { get; internal set; }

        public string Vendor { get; internal set; }

        public string DeviceTypeId { get; internal set; }

        public string SoftwareRevision { get; internal set; }

        public string HardwareRevision { get; internal set; }

        /// <summary>The id of the format of the device type's data set.</summary>
        public string DataSetFormat { get; internal set; }

        /// <summary>The bus address a new DTM of the type starts with.</summary>
        public string BusAddress { get; internal set; }

        public List<DtmProtocol> SupportedProtocols { get; } = new List<DtmProtocol>();

        public List<DtmProtocol> RequiredProtocols { get; } = new List<DtmProtocol>();

        /// <summary>The communication channels (of a communication DTM or gateway): those named, else one per required protocol.</summary>
        public List<DtmChannelSetup> Channels { get; } = new List<DtmChannelSetup>();

        public List<DtmFunctionSetup> Functions { get; } = new List<DtmFunctionSetup>();

        /// <summary>The parameters a new DTM of the type starts with (name and value), in their order.</summary>
        public List<KeyValuePair<string, string>> Parameters { get; } = new List<KeyValuePair<string, string>>();

        /// <summary>The DtmDeviceType element (its XML).</summary>
        public string Xml { get; internal set; }

        internal XmlElement Element { get; set; }
    }
}
