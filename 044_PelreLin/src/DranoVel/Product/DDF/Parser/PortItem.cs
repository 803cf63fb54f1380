/*
 * Parses one port item element into typed, mostly nullable settings: interface and protocol enums,
 * default baud rate and format, Modbus and IP modes, addresses, timing limits and a list of
 * supported baud rates. Baud rates and formats are referenced by number rather than stored on the
 * item. The constructor therefore climbs three parents to the element holding the Baudrate and
 * Format sections and finds entries there by element name. Attributes that are absent or do not
 * parse leave their property null instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DDF.Parser;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class PortItem
    {
        private InterfaceType? interFace;
        private IAProtocolType? protocol;
        private int? maxResponseTime;
        private int? rtuMappingNum;
        private int? defBaud;
        private int? defPortNum;
        private int? defStationNum;
        private int? slaveResponseMaxMs;
        private int? rpiMin;
        private int? packetsPerSecond;
        private int? rpiSupport;
        private int? dataExchMaxItem;
        private List<int> supportedBauds;
        private ProtocolFormat defFormat;
        private ModbusType? defMode;
        private IPMode? defIPMode;
        private String defIPNum;
        private String defSubMask;
        private String defGateway;
        private bool dataExchMaster;


        public InterfaceType? Interface
        {
            get { return interFace; }
        }

        public IAProtocolType? Protocol
        {
            get { return protocol; }
        }
        public int? MaxResponseTime
        {
            get { return maxResponseTime; }
        }
        public int? RTUMappingQuantity
        {
            get { return rtuMappingNum; }
        }
        public int? DefaultBaudrate
        {
            get { return defBaud; }
        }
        public int? DataExchangeMaxItem
        {
            get { return dataExchMaxItem; }
        }
        public ProtocolFormat DefaultFormat
        {
            get { return defFormat; }
        }
        public ModbusType? DefaultMode
        {
            get { return defMode; }
        }
        public IPMode? DefaultIPMode
        {
            get { return defIPMode; }
        }
        public String DefaultIPNumber
        {
            get { return defIPNum; }
        }
        public String DefaultSubMask
        {
            get { return defSubMask; }
        }
        public String DefaultGateway
        {
            get { return defGateway; }
        }
        public int? DefaultPortNumber
        {
            get { return defPortNum; }
        }
        public int? DefaultStationNumber
        {
            get { return defStationNum; }
        }

        public bool DataExchangeMaster
        {
            get { return dataExchMaster; }
        }
        public int? SlaveResponseMaxMs
        {
            get { return slaveResponseMaxMs; }
        }

        public int? PacketsPerSecond
        {
            get { return packetsPerSecond; }
        }
        public int? RequestedPacketIntervalMinimnumMs
        {
            get { return rpiMin; }
        }
        public int? SupportedRequestedPacketInterval
        {
            get { return rpiSupport; }
        }
        public List<int> SupportedBaudrates
        {
            get { return supportedBauds; }
        }

        public PortItem(System.Xml.Linq.XElement ItemNode)
        {
            // Hyphens are removed before the case-insensitive enum parse, so "RS-485" becomes
            // "RS485" and matches InterfaceType.Rs485.
            string interfaceType = ItemNode?.Attribute("InterfaceType")?.Value.Replace("-", "");
            string protocolType = ItemNode?.Attribute("ProtocolType")?.Value.Replace("-", "");

            // The out argument writes the field first, and the ternary then keeps that value only
            // when parsing succeeded, otherwise null.
            this.interFace = NullableEnum.TryParse<InterfaceType>(interfaceType, true, out interFace) ? interFace : null;
            this.protocol = NullableEnum.TryParse<IAProtocolType>(protocolType, true, out protocol) ? protocol : null;

            string defBaudName = "Baud-" + ItemNode?.Attribute("DefBaud")?.Value;
            // The item sits under a port, which sits under the Port section, so the third parent
            // is the element holding the Baudrate and Format sections. DefBaud="3" selects the
            // element named Baud-3 and reads its bps value.
            var bauds = ItemNode.Parent.Parent.Parent?.Element("Baudrate")?.Elements().Where(el => el.Name == defBaudName);
            int i = -1;
            // If no matching baud element exists, or its bps is not an integer, defBaud stays
            // null.
            if (bauds != null && bauds.Count() > 0)
                defBaud = int.TryParse(bauds.First().Attribute("bps").Value, out i) ?
                            (int?)i :
                            null;

            string defFormatName = "Format-" + ItemNode?.Attribute("DefFormat")?.Value;
            var formats = ItemNode.Parent.Parent.Parent?.Element("Format")?.Elements().Where(el => el.Name == defFormatName);
            // Without a matching Format element the default format stays null.
            if (formats != null && formats.Count() > 0)
                defFormat = new ProtocolFormat(formats.First());


            // The attribute check keeps defMode null when DefMode is absent, and text that is
            // present but unknown also yields null.
            if(ItemNode?.Attribute("DefMode") != null)
            defMode = NullableEnum.TryParse<ModbusType>(ItemNode?.Attribute("DefMode")?.Value, true, out defMode) ? defMode : null;

            if (ItemNode?.Attribute("DefIPMode") != null)
                defIPMode =
                NullableEnum.TryParse<IPMode>(ItemNode?.Attribute("DefIPMode")?.Value, true, out defIPMode) ? defIPMode : null;


            string ssb = ItemNode?.Attribute("SupportedBauds")?.Value;
            supportedBauds = new List<int>();
            if (ssb != null)
            {
                // SupportedBauds holds either one baud index or an inclusive range. "2" yields the
                // single bps of Baud-2, while "1-3" walks Baud-1, Baud-2 and Baud-3 and collects
                // each bps in that order.
                if (!ssb.Contains("-"))
                {
                    defBaudName = "Baud-" + ssb.Trim();
                    bauds = ItemNode.Parent.Parent.Parent?.Element("Baudrate")?.Elements().Where(el => el.Name == defBaudName); int j = -1;
                    // Single() throws unless exactly one element has the looked-up name, so every
                    // referenced index must appear once in the Baudrate section.
                    if (Int32.TryParse(bauds.Single()?.Attribute("bps")?.Value?.ToString()?.Trim(), out j))
                        this.supportedBauds.Add(j);
                }
                else
                {
                    var range = ssb.Split('-');
                    // A bound that does not parse becomes -1.
                    Int32 begin; begin = Int32.TryParse(range[0], out begin) ? begin : -1;
                    Int32 end; end = Int32.TryParse(range[1], out end) ? end : -1;
                    for (Int32 i0 = begin; i0 <= end; i0++)
                    {
                        defBaudName = "Baud-" + i0.ToString();
                        bauds = ItemNode.Parent.Parent.Parent?.Element("Baudrate")?.Elements().Where(el => el.Name == defBaudName); int j = -1;
                        if (Int32.TryParse(bauds.Single()?.Attribute("bps")?.Value?.ToString()?.Trim(), out j))
                            this.supportedBauds.Add(j);
                    }
                }
            }

            // The address strings are stored as raw text with no format check.
            defIPNum = ItemNode?.Attribute("DefIPNum")?.Value;

            defSubMask = ItemNode?.Attribute("DefSubMask")?.Value;

            defGateway = ItemNode.Attribute("DefGateway")?.Value;

            // The variable i is reused for every integer attribute, and each result is copied into
            // its own nullable field. A missing or non-integer attribute gives null.
            maxResponseTime = int.TryParse(ItemNode?.Attribute("MaxResTime")?.Value, out i) ? i : (int?)null;
            rtuMappingNum = int.TryParse(ItemNode?.Attribute("RTUMapping")?.Value, out i) ? i : (int?)null;
            dataExchMaxItem = int.TryParse(ItemNode?.Attribute("DEMaxItem")?.Value, out i) ? i : (int?)null;

            defPortNum = int.TryParse(ItemNode?.Attribute("DefPortNum")?.Value, out i) ? i : (int?)null;
            defStationNum = int.TryParse(ItemNode?.Attribute("DefStationNum")?.Value, out i) ? i : (int?)null;

            slaveResponseMaxMs = int.TryParse(ItemNode?.Attribute("SlaveRespMaxMs")?.Value, out i) ? i : (int?)null;
            rpiMin = int.TryParse(ItemNode?.Attribute("RPIMin")?.Value, out i) ? i : (int?)null;
            packetsPerSecond = int.TryParse(ItemNode?.Attribute("PPS")?.Value, out i) ? i : (int?)null;
            rpiSupport = int.TryParse(ItemNode?.Attribute("RPISupport")?.Value, out i) ? i : (int?)null;

            int? t; t = int.TryParse(ItemNode?.Attribute("DataExchMaster")?.Value, out i) ? i : (int?)null;
            // Any non-zero integer makes the item a data exchange master; absent or non-numeric
            // text leaves it false.
            if (t != null)
                this.dataExchMaster = Convert.ToBoolean(t);
        }
    }
}
