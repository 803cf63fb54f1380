/*
 * Builds a read-only view of a device's communication capabilities from an XML node. Its
 * OrigVersion child supplies the firmware version, ports, baud rates, formats and protocol modes.
 * Each Port child becomes a Port, which builds PortItem objects that look back up the tree for the
 * Baudrate and Format sections, so the node must keep that nesting. Ports are also indexed by
 * numeric Id for GetPortById. All state is filled once in the constructor and is only read
 * afterwards, and any parse failure inside it propagates to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class CommunicationInfo
    {
        private String fwVersion;
        public String FWVersion
        {
            get { return fwVersion; }
        }
        private List<Port> ports;
        public List<Port> Ports
        {
            get { return ports; }
        }
        public Port DefaultPCCommunicationPort { get; private set; }
        /// <summary>
        /// Scans every port and returns the default item of the last port whose default item is
        /// Ethernet and which has an Ethernet item. It returns null when no port qualifies.
        /// </summary>
        public PortItem DefaultEthernetPortItem
        {
            get
            {
                PortItem p = null;
                foreach (Port i in ports)
                {
                    if (i.HasEthernetPortItem() && (i.DefaultPortItem.Interface == InterfaceType.Ethernet))
                            p = i.DefaultPortItem;
                }

                return p;
            }
        }

        private List<int> supportedBaudrates;
        public List<int> SupportedBaudrates
        {
            get { return supportedBaudrates; }
        }

        private List<ProtocolFormat> supportedFormats;
        public List<ProtocolFormat> SupportedFormats
        {
            get { return supportedFormats; }
        }

        private List<ModbusType> supportedProtocolModes;
        public List<ModbusType> SupportedProtocolModes
        {
            get { return supportedProtocolModes; }
        }

        /// <summary>
        /// Maps each distinct parsed port Id to the first Port carrying it, and ids mirrors the
        /// keys so duplicates can be detected.
        /// </summary>
        private Dictionary<Int32, Port> idPortDictionary;
        private List<Int32> ids;
        public CommunicationInfo(System.Xml.Linq.XElement communicationNode)
        {
            ports = new List<Port>();
            supportedBaudrates = new List<int>();
            supportedFormats = new List<ProtocolFormat>();
            supportedProtocolModes = new List<ModbusType>();
            idPortDictionary = new Dictionary<int, Port>();
            ids = new List<Int32>();
            try
            {
                this.fwVersion = communicationNode.Element(DDFDefine.ORIGINAL_VERSION)?.Attribute("CurrentFWVer")?.Value;

                // Each section lookup uses null-conditional access, so a missing OrigVersion or
                // section yields null, the matching loop below is skipped and that list stays
                // empty.
                IEnumerable<XElement> portNodes = communicationNode.Element(DDFDefine.ORIGINAL_VERSION)?.Element("Port")?.Elements();
                IEnumerable<XElement> baudrateNodes = communicationNode.Element(DDFDefine.ORIGINAL_VERSION)?.Element("Baudrate")?.Elements();
                IEnumerable<XElement> formatNodes = communicationNode.Element(DDFDefine.ORIGINAL_VERSION)?.Element("Format")?.Elements();
                IEnumerable<XElement> protocolModeNodes = communicationNode.Element(DDFDefine.ORIGINAL_VERSION)?.Element("ProtocolMode")?.Elements();

                string defaultPcCommunicationPortString = communicationNode.Element(DDFDefine.ORIGINAL_VERSION)?.Element("Port")?.Attribute("DefPCCommPortId")?.Value;
                if (portNodes != null)
                {
                    foreach (XElement portNode in portNodes)
                    {
                        // Every port is kept in the list even when its Id is missing, unparseable
                        // or repeated; only the lookup dictionary skips those.
                        Port p = new Port(portNode);
                        this.ports.Add(p);
                        int id;
                        if (Int32.TryParse(portNode?.Attribute("Id")?.Value, out id))
                        {
                            if (!this.ids.Exists(x => x == id))
                            {
                                this.ids.Add(id);
                                this.idPortDictionary.Add(id, p);
                            }

                            // Matching is done on text, so Id "1" parses to 1 and matches
                            // DefPCCommPortId "1" but not "01". With repeated Ids the later port
                            // wins here, unlike in the dictionary.
                            if (defaultPcCommunicationPortString == id.ToString())
                                DefaultPCCommunicationPort = p;
                        }

                    }
                }

                if (baudrateNodes != null)
                {
                    foreach (XElement node in baudrateNodes)
                    {
                        int i;
                        // Entries whose bps is missing or not an integer are skipped silently.
                        if (int.TryParse(node?.Attribute("bps")?.Value, out i))
                            supportedBaudrates.Add(i);
                    }
                }

                if (formatNodes != null)
                {
                    foreach (XElement node in formatNodes)
                    {
                        ProtocolFormat pf = new ProtocolFormat(node);
                        this.supportedFormats.Add(pf);
                    }
                }

                if (protocolModeNodes != null)
                {
                    foreach (XElement node in protocolModeNodes)
                    {
                        // Enum.Parse ignores case here but throws on a missing or unknown Mode,
                        // which aborts the whole constructor.
                        ModbusType m = (ModbusType)Enum.Parse(typeof(ModbusType), node?.Attribute("Mode")?.Value, true);
                        supportedProtocolModes.Add(m);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public Port GetPortById(Int32 portId)
        {
            // Unknown Ids return null rather than throwing, and this includes ports whose Id did
            // not parse.
            if (idPortDictionary.ContainsKey(portId))
                return idPortDictionary[portId];
            else
                return null;
        }

        public bool IsProtocolFormatSupported(ProtocolFormat format)
        {
            // List.Contains uses ProtocolFormat's IEquatable implementation, so a format matches
            // by data bits, parity and stop bits rather than by reference.
            return SupportedFormats.Contains(format);
        }

        public bool IsModbusTypeSupported(ModbusType type)
        {
            return SupportedProtocolModes.Contains(type);
        }
    }
}
