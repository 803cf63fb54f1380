/*
 * Narrows the serial-port choices of the base COM model (port types, data bits and parity) to what
 * the device's adapter supports, and validates entries against those same lists. The constructor
 * fills the support lists from editor config data, and while they stay empty every override falls
 * back to the base behaviour. The list getters build filtered lists once and cache them in base
 * fields. Changing the data bits clears the cached parity list, so parity always follows the
 * data-bits selection. Each selection writes its matching DDF value into the parser, which is
 * created and loaded on first access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System.Globalization;

namespace PelreLin.FenlaRex.ModbusEditor.Com.Model
{
    public class ComConfigModelV2 : ComConfigModel
    {
        /// <summary>
        /// Mirrors the parser's port id; the setter updates both only when the value changes.
        /// </summary>
        private ushort _portId;

        /// <summary>
        /// Stays empty unless the constructor matched an adapter category; empty means port types
        /// and port ids are unrestricted.
        /// </summary>
        internal List<SupportedType> SupportedPortTypes { get; set; } = new List<SupportedType>();

        /// <summary>
        /// Filled only in the first constructor branch; while empty, data bits and parity are
        /// unrestricted.
        /// </summary>
        internal List<DataBits> SupportedDataBits { get; set; } = new List<DataBits>();

        public ComConfigModelV2(IConnectorContext connectorContext)
            : base(connectorContext)
        {
            var device = _connectorContext.GetDevice(false);
            // The checks run in order and the first match wins, so a device passing several checks
            // gets the earlier branch's lists; a device matching none leaves both lists empty.
            if (Utilities.Instance.IsComAdatperUnderAX2(device)) {
              SupportedPortTypes = EditorConfigData.Instance.GetSupportedTypes(_connectorContext.GetDevice(false),CommonConstants.MODBUS_COM_ADAPTER_AXC);
              SupportedDataBits = EditorConfigData.Instance.GetSupportedDataBits(_connectorContext.GetDevice(false),CommonConstants.MODBUS_COM_ADAPTER_AXC);
            }
            else if (Utilities.Instance.IsComAdatperUnderAX332(device)) {
                SupportedPortTypes = EditorConfigData.Instance.GetSupportedTypes(_connectorContext.GetDevice(false),CommonConstants.MODBUS_COM_ADAPTER_AX332);
            }
            else if (Utilities.Instance.IsComAdapterV2ExceptAX332(device)) {
              SupportedPortTypes = EditorConfigData.Instance.GetSupportedTypes(_connectorContext.GetDevice(false),CommonConstants.MODBUS_COM_ADAPTER_V2);
            }
            else if (Utilities.Instance.IsComAdapterUnderAX8Basic(device))
            {
                SupportedPortTypes = EditorConfigData.Instance.GetSupportedTypes(_connectorContext.GetDevice(false),CommonConstants.MODBUS_COM_ADAPTER_AX8_Basic);
            }
        }

        protected override void InitializeData()
        {
            // Data bits are selected before parity because ParityItems reads SelectDataBits to
            // choose which parity list to offer.
            base.InitializeData();

            // Assigned through the setter, which writes back to the parser only if the value
            // differs from the field.
            PortId = Parser.PortId.Value;
            SelectDataBits = GetCollectionSelection(DataBitsItems, ComConfigParser.DataBitsItems, ComConfigParser.DataBits);
            SelectParity = GetCollectionSelection(ParityItems, ComConfigParser.ParityItems, ComConfigParser.Parity);
        }

        public override IList<string> PortTypeItems
        {
            get
            {
                // Without a support list the base items are used unchanged.
                if (!SupportedPortTypes.Any()) { return base.PortTypeItems; }

                if (_portTypeItems == null)
                {
                    var portTypeItems = new List<string>();
                    BuildUpCollection(portTypeItems, ComConfigParser.PortTypeItems);
                    _portTypeItems = new List<string>();

                    // The result keeps SupportedPortTypes order and drops any supported type the
                    // parser does not offer; e.g. supported [A, B] with parser items [B, C] gives
                    // [B].
                    foreach (var type in SupportedPortTypes)
                    {
                        if (portTypeItems.Any(item => item == type.Type))
                        {
                            _portTypeItems.Add(type.Type);
                        }
                    }
                }

                return _portTypeItems;
            }
        }

        public override IList<string> ParityItems
        {
            get
            {
                // Matches the entry whose value text equals the current data-bits selection, e.g.
                // selection "8" finds the entry with Value 8.
                var supportDataBits = SupportedDataBits.FirstOrDefault(item => item.Value.ToString() == SelectDataBits);
                // Falls back to the base list when the selected data bits have no entry or that
                // entry lists no parity.
                if (supportDataBits == null || supportDataBits.SupportedParity == null || !supportDataBits.SupportedParity.Any()) { return base.ParityItems; }

                // Cached per data-bits selection; the SelectDataBits setter nulls this cache so
                // the next read rebuilds it.
                if (_parityItems == null)
                {
                    var parityItems = new List<string>();
                    BuildUpCollection(parityItems, ComConfigParser.ParityItems);
                    _parityItems = new List<string>();

                    foreach (var parity in supportDataBits.SupportedParity)
                    {
                        if (parityItems.Any(item => item == parity))
                        {
                            _parityItems.Add(parity);
                        }
                    }
                }

                return _parityItems;
            }
        }

        public override string SelectPortType
        {
            get { return _selectPortType; }
            set
            {
                // Repeating the current value returns before any parser write.
                if (_selectPortType == value) { return; }

                // Unrestricted adapters keep the base setter's handling.
                if (!SupportedPortTypes.Any())
                {
                    base.SelectPortType = value;
                    return;
                }

                _selectPortType = value;

                // Visible names match case-insensitively under the current culture; when none
                // matches, the field still changes but the parser's port type is left as it was.
                var enumClass = ComConfigParser.PortTypeItems.FirstOrDefault(item => item.VisibleName.Equals(value, StringComparison.CurrentCultureIgnoreCase));
                if(enumClass != null) { ComConfigParser.PortType.Value = enumClass.DDFValue; }
            }
        }

        public override string SelectDataBits
        {
            get { return _selectDataBits; }
            set
            {
                if (_selectDataBits != value)
                {
                    _selectDataBits = value;

                    var enumClass = ComConfigParser.DataBitsItems.FirstOrDefault(item => item.VisibleName.Equals(value, StringComparison.CurrentCultureIgnoreCase));
                    if (enumClass != null) { ComConfigParser.DataBits.Value = enumClass.DDFValue; }

                    // Forces ParityItems to rebuild for the new data bits on its next read.
                    _parityItems = null;
                }
            }
        }

        public override IList<string> DataBitsItems
        {
            get
            {
                // Null as well as empty falls back to the base list.
                if (SupportedDataBits == null || !SupportedDataBits.Any()) { return base.DataBitsItems; }

                if (_dataBitsItems == null)
                {
                    var dataBitsItems = new List<string>();
                    BuildUpCollection(dataBitsItems, ComConfigParser.DataBitsItems);
                    _dataBitsItems = new List<string>();

                    foreach (var dataBit in this.SupportedDataBits)
                    {
                        // Values are formatted with the current culture before comparing with the
                        // parser's visible names; supported values the parser lacks are dropped.
                        if (dataBitsItems.Any(item => item == dataBit.Value.ToString(CultureInfo.CurrentCulture)))
                        {
                            _dataBitsItems.Add(dataBit.Value.ToString(CultureInfo.CurrentCulture));
                        }
                    }
                }

                return _dataBitsItems;
            }
        }

        public override ComConfigParser ComConfigParser
        {
            get
            {
                // Created and loaded once, then reused for every later access.
                if (_comConfigParser == null)
                {
                    _comConfigParser = new ComConfigParserV2(_deviceObjProvider, null);
                    _comConfigParser.LoadConfiguration();
                }

                return _comConfigParser;
            }
        }

        private ComConfigParserV2 Parser
        {
            get { return ComConfigParser as ComConfigParserV2; }
        }

        public ushort PortId
        {
            get { return _portId; }
            set
            {
                if (_portId != value)
                {
                    _portId = value;
                    // Keeps the parser in step so the new id is part of the stored configuration.
                    Parser.PortId.Value = value;
                }
            }
        }

        /// <summary>
        /// Returns the support entry's own id list rather than a copy, or a new empty list when the
        /// port type is not supported.
        /// </summary>
        public IList<ushort> GetSupportedPortIds(string portType)
        {
            var ports = new List<ushort>();

            var supportType = SupportedPortTypes.FirstOrDefault(item => item.Type == portType);
            if (supportType == null) { return ports; }

            ports = supportType.SupportedPortIds;

            return ports;
        }

        /// <summary>
        /// Blank input fails; with no support list any non-blank type passes; otherwise an exact,
        /// case-sensitive match is needed.
        /// </summary>
        public bool TryValidPortType(string portType, out string msg)
        {
            msg = string.Empty;
            if (string.IsNullOrWhiteSpace(portType))
            {
                msg = Resources.MODBUSCOM_COM_INVALID_PORT_TYPE;
                return false;
            }

            if (SupportedPortTypes.Any())
            {
                foreach (var type in SupportedPortTypes)
                {
                    if (type.Type == portType) { return true; }
                }

                var allType = string.Empty;
                // Builds "A, B, " and the trim below strips the trailing separator to give "A, B".
                SupportedPortTypes.ForEach(item => allType = allType + item.Type + ", ");
                allType = allType.TrimEnd(' ', ',');

                msg = string.Format(Resources.MODBUSCOM_COM_INVALID_PORT_TYPE_MSG, allType, CultureInfo.CurrentCulture);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the number against the ids of the currently selected port type, not a passed-in
        /// type; an unsupported selection fails with the generic port-id message.
        /// </summary>
        public bool TryValidPortNumber(ushort portNumber, out string msg)
        {
            msg = string.Empty;
            if (SupportedPortTypes.Any())
            {
                var supportType = SupportedPortTypes.FirstOrDefault(item => item.Type == SelectPortType);
                if (supportType == null)
                {
                    msg = Resources.MODBUSCOM_COM_INVALID_PORT_ID;
                    return false;
                }

                foreach (var id in supportType.SupportedPortIds)
                {
                    if (portNumber == id) { return true; }
                }

                var allId = string.Empty;
                // The listed ids are formatted with the current culture, joined by ", " and
                // trimmed the same way as the port types.
                supportType.SupportedPortIds.ForEach(item=>allId = allId + item.ToString(CultureInfo.CurrentCulture) + ", ");
                allId = allId.TrimEnd(' ', ',');

                msg = string.Format(Resources.MODBUSCOM_COM_INVALID_PORT_ID_MSG, allId, CultureInfo.CurrentCulture);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parity is checked against the list for the currently selected data bits, so call this
        /// after the data bits are set.
        /// </summary>
        public bool TryValidParity(string parity, out string msg)
        {
            msg = string.Empty;
            if (string.IsNullOrWhiteSpace(parity))
            {
                msg = Resources.MODBUSCOM_COM_INVALID_PARITY;
                return false;
            }

            if (!SupportedDataBits.Any()) { return true; }

            var supportDataBits = SupportedDataBits.FirstOrDefault(item => item.Value.ToString() == SelectDataBits);
            // Passes when the selected data bits have no entry or no parity list, since then
            // nothing restricts parity.
            if (supportDataBits == null || supportDataBits.SupportedParity == null || !supportDataBits.SupportedParity.Any()) { return true; }

            foreach (var p in supportDataBits.SupportedParity)
            {
                if (p == parity) { return true; }
            }

            var allType = string.Empty;
            supportDataBits.SupportedParity.ForEach(item => allType = allType + item + ", ");
            allType = allType.TrimEnd(' ', ',');

            msg = string.Format(Resources.MODBUSCOM_COM_INVALID_PARITY_MSG, allType, CultureInfo.CurrentCulture);
            return false;
        }

        /// <summary>
        /// Blank input fails; otherwise, when a support list exists, the text must equal one
        /// entry's value formatted with ToString().
        /// </summary>
        public bool TryValidDataBits(string dataBit, out string msg)
        {
            msg = string.Empty;
            if (string.IsNullOrWhiteSpace(dataBit))
            {
                msg = Resources.MODBUSCOM_COM_INVALID_DATA_BITS;
                return false;
            }

            if (!SupportedDataBits.Any()) { return true; }

            foreach (var d in SupportedDataBits)
            {
                if (d.Value.ToString() == dataBit) { return true; }
            }

            var allType = string.Empty;
            // The error message lists every supported data-bits value, separated by ", ".
            SupportedDataBits.ForEach(item => allType = allType + item.Value.ToString() + ", ");
            allType = allType.TrimEnd(' ', ',');

            msg = string.Format(Resources.MODBUSCOM_COM_INVALID_DATA_BITS_MSG, allType, CultureInfo.CurrentCulture);
            return false;
        }
    }
}
