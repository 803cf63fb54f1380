/*
 * Holds the settings of one network variable list: protocol, list identifier, packing, checksum,
 * acknowledge, and three transmission modes with their interval, minimum gap and event variable.
 * It moves these settings between the object model, an XML form and a readable text form. Protocol
 * parameters live in a two-level table keyed first by protocol name, so every parameter read or
 * write uses the table of whatever ProtocolName holds at call time, and switching protocols keeps
 * the values of the others. Import and Export read and write the same NetvarSettings element, and
 * the True/False text that Export writes is what Import parses back. Import ends by giving the
 * object new task slot GUIDs, which the XML never carries.
 */
using System;
using System.Xml;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.UI.Dlgs;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.GVLObject
{
    #region Net variable properties class

    /// <summary>
    /// Each persisted property carries DefaultSerialization, StorageVersion and DefaultDuplication
    /// attributes, as does the protocol parameter table. Parameter and Enabled carry none of them.
    /// </summary>
    [TypeGuid("{8F15AD89-8DD4-4cde-8CE8-E2F84059ACB3}")]
    [StorageVersion("3.3.0.0")]
    public class NetVarProperties : GenericObject2, INetVarProperties4, ICloneable
    {
        /// <summary>
        /// The three transmit flags together decide Enabled, and ToString shows each mode's detail
        /// value (Interval, MinimumGap, EventVariable) only while that mode's flag is set.
        /// </summary>
        private bool _bChecksum = false;
        private bool _bAcknowledge = false;
        private bool _bTransmitCyclic = false;
        private bool _bTransmitOnChange = false;
        private bool _bTransmitOnEvent = false;

        private string _stProtocol = String.Empty;
        private string _stTaskName = String.Empty;
        /// <summary>
        /// A new object starts with list identifier "1", packing on, and IEC time literals of 50 ms
        /// for the cyclic interval and 20 ms for the minimum gap. Import overwrites only those
        /// settings whose elements the XML contains.
        /// </summary>
        private string _stListIdentifier = "1";
        private bool _bPackVariables = true;
        private string _stInterval = "T#50ms";
        private string _stMinimumGap = "T#20ms";
        private string _stEventVariable = String.Empty;
        /// <summary>
        /// ImportFileName is kept and persisted through its property, but Export does not write it,
        /// Import does not read it and HasEqualSettings does not compare it.
        /// </summary>
        private string _stImportFileName = String.Empty;

        /// <summary>
        /// The task slot GUIDs start empty and get fresh values from CreateGuids or at the end of
        /// Import. Export does not write them, so an imported copy never shares them with its
        /// source.
        /// </summary>
        private Guid _guidTaskStartSlot = Guid.Empty;
        private Guid _guidTaskEndSlot = Guid.Empty;

        /// <summary>
        /// The outer table maps a protocol name to an inner Hashtable of parameter name to value.
        /// Because each protocol has its own inner table, setting another ProtocolName leaves
        /// earlier protocols' parameters in place, and they come back when the name is set back.
        /// </summary>
        [DefaultSerialization("ProtocolParameterValues")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private Hashtable _htProtocolParamValues = new Hashtable();

        /// <summary>
        /// Import and Export share these element and attribute names, so renaming one changes the
        /// XML format in both directions. ToString also passes XML_LISTIDENTIFIER and
        /// XML_CYCLICTRANSMISSION as resource keys.
        /// </summary>
        private const string XML_NETVARSETTINGS = "NetvarSettings";
        private const string XML_PROTOCOLSETTINGS = "ProtocolSettings";
        private const string XML_PROTOCOLSETTING = "ProtocolSetting";
        private const string XML_PROTOCOL = "Protocol";
        private const string XML_LISTIDENTIFIER = "ListIdentifier";
        private const string XML_PACKVARIABLES = "Pack";
        private const string XML_CHECKSUM = "Checksum";
        private const string XML_ACKNOWLEDGE = "Acknowledge";
        private const string XML_CYCLICTRANSMISSION = "CyclicTransmission";
        private const string XML_TRANSMISSIONONCHANGE = "TransmissionOnChange";
        private const string XML_TRANSMISSIONONEVENT = "TransmissionOnEvent";
        private const string XML_INTERVAL = "Interval";
        private const string XML_MINIMUMGAP = "MinGap";
        private const string XML_EVENTVARIABLE = "EventVariable";
        private const string XML_NAME = "Name";
        private const string XML_VALUE = "Value";
        private static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
        private static IParser3 s_parser = APEnvironment.LanguageModelMgr.CreateParser(s_scanner) as IParser3;

        public NetVarProperties()
        {
        }

        #region INetVarProperties members

        /// <summary>
        /// The setter only changes the key used by Parameter, GetParameterValue, SetParameterValue,
        /// Export and ToString; it neither creates nor clears a parameter table.
        /// </summary>
        [DefaultSerialization("ProtocolName")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string ProtocolName
        {
            get { return _stProtocol; }
            set { _stProtocol = value; }
        }

        [DefaultSerialization("TaskName")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string TaskName
        {
            get { return _stTaskName; }
            set { _stTaskName = value; }
        }

        [DefaultSerialization("ListIdentifier")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string ListIdentifier
        {
            get { return _stListIdentifier; }
            set { _stListIdentifier = value; }
        }

        [DefaultSerialization("PackVariables")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool PackVariables
        {
            get { return _bPackVariables; }
            set { _bPackVariables = value; }
        }

        [DefaultSerialization("Checksum")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool Checksum
        {
            get { return _bChecksum; }
            set { _bChecksum = value; }
        }

        [DefaultSerialization("Acknowledge")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool Acknowledge
        {
            get { return _bAcknowledge; }
            set { _bAcknowledge = value; }
        }

        [DefaultSerialization("TransmitCyclic")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool TransmitCyclic
        {
            get { return _bTransmitCyclic; }
            set { _bTransmitCyclic = value; }
        }

        [DefaultSerialization("TransmitOnChange")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool TransmitOnChange
        {
            get { return _bTransmitOnChange; }
            set { _bTransmitOnChange = value; }
        }

        [DefaultSerialization("TransmitOnEvent")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool TransmitOnEvent
        {
            get { return _bTransmitOnEvent; }
            set { _bTransmitOnEvent = value; }
        }

        [DefaultSerialization("Interval")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string Interval
        {
            get { return _stInterval; }
            set { _stInterval = value; }
        }

        [DefaultSerialization("MinimumGap")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string MinimumGap
        {
            get { return _stMinimumGap; }
            set { _stMinimumGap = value; }
        }

        [DefaultSerialization("EventVariable")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string EventVariable
        {
            get { return _stEventVariable; }
            set { _stEventVariable = value; }
        }

        [DefaultSerialization("ImportFileName")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string ImportFileName
        {
            get { return _stImportFileName; }
            set { _stImportFileName = value; }
        }

        [DefaultSerialization("GuidTaskStartSlot")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public Guid guidTaskStartSlot
        {
            get { return _guidTaskStartSlot; }
            set { _guidTaskStartSlot = value; }
        }

        [DefaultSerialization("GuidTaskEndSlot")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public Guid guidTaskEndSlot
        {
            get { return _guidTaskEndSlot; }
            set { _guidTaskEndSlot = value; }
        }

        /// <summary>
        /// This write-only property replaces the whole parameter set of the current protocol, and
        /// the call is ignored when no protocol is set. The existing inner table is cleared and
        /// refilled in place rather than replaced. Hashtable.Add throws on a second parameter with
        /// the same Name, so the names in value must be unique.
        /// </summary>
        public INetVarParameter[] Parameter
        {
            set
            {
                if (_stProtocol != String.Empty)
                {
                    Hashtable htProtocolParamValues = null;
                    if (_htProtocolParamValues.ContainsKey(_stProtocol))
                    {
                        htProtocolParamValues = _htProtocolParamValues[_stProtocol] as Hashtable;
                    }
                    else
                    {
                        htProtocolParamValues = new Hashtable();
                        _htProtocolParamValues.Add(_stProtocol, htProtocolParamValues);
                    }

                    // Clearing first drops any parameter missing from value, unlike
                    // SetParameterValue, which overwrites one entry and keeps the rest.
                    htProtocolParamValues.Clear();
                    foreach (INetVarParameter parameter in value)
                    {
                        htProtocolParamValues.Add(parameter.Name, parameter.Value);
                    }
                }
            }
        }

        /// <summary>
        /// stValue is set to empty first so it has a value when false is returned, which happens
        /// with no protocol, no table for it, or no such name. A stored value that is not a string
        /// comes back as null together with true.
        /// </summary>
        public bool GetParameterValue(string stParameterName, out string stValue)
        {
            stValue = String.Empty;

            if (_stProtocol != String.Empty && _htProtocolParamValues.ContainsKey(_stProtocol))
            {
                Hashtable htProtocolParamValues = _htProtocolParamValues[_stProtocol] as Hashtable;
                if (htProtocolParamValues.Contains(stParameterName))
                {
                    stValue = htProtocolParamValues[stParameterName] as string;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only with a protocol name and at least one transmission mode. For example, a set
        /// protocol with all three transmit flags false gives false, and so does any set flag with
        /// an empty protocol.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _stProtocol != String.Empty && (_bTransmitCyclic || _bTransmitOnChange || _bTransmitOnEvent);
            }
        }

        /// <summary>
        /// Only the NetvarSettings children of xmlRoot are read; other elements, and unknown
        /// children inside NetvarSettings, are skipped. Properties whose element is absent keep
        /// their current values. The method always returns true.
        /// </summary>
        public bool Import(XmlNode xmlRoot)
        {
            foreach (XmlNode xmlNode in xmlRoot.ChildNodes)
            {
                switch (xmlNode.Name)
                {
                    case XML_NETVARSETTINGS:
                        // The Protocol attribute is taken before any child element so that
                        // ProtocolSettings below files its parameters under the imported protocol
                        // name.
                        foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
                        {
                            if (xmlAttribute.Name == XML_PROTOCOL)
                            {
                                ProtocolName = xmlAttribute.Value;
                            }
                        }

                        foreach (XmlNode xmlChildNode in xmlNode.ChildNodes)
                        {
                            switch (xmlChildNode.Name)
                            {
                                case XML_LISTIDENTIFIER:
                                    ListIdentifier = xmlChildNode.InnerText;
                                    break;
                                case XML_PACKVARIABLES:
                                    // Convert.ToBoolean accepts True or False in any letter case,
                                    // which matches what Export writes. Any other text, including
                                    // an empty element, throws FormatException and stops the
                                    // import with the earlier values already set.
                                    PackVariables = Convert.ToBoolean(xmlChildNode.InnerText);
                                    break;
                                case XML_CHECKSUM:
                                    Checksum = Convert.ToBoolean(xmlChildNode.InnerText);
                                    break;
                                case XML_ACKNOWLEDGE:
                                    Acknowledge = Convert.ToBoolean(xmlChildNode.InnerText);
                                    break;
                                case XML_CYCLICTRANSMISSION:
                                    TransmitCyclic = Convert.ToBoolean(xmlChildNode.InnerText);
                                    break;
                                case XML_TRANSMISSIONONCHANGE:
                                    TransmitOnChange = Convert.ToBoolean(xmlChildNode.InnerText);
                                    break;
                                case XML_TRANSMISSIONONEVENT:
                                    TransmitOnEvent = Convert.ToBoolean(xmlChildNode.InnerText);
                                    break;
                                case XML_INTERVAL:
                                    Interval = xmlChildNode.InnerText;
                                    break;
                                case XML_MINIMUMGAP:
                                    MinimumGap = xmlChildNode.InnerText;
                                    break;
                                case XML_EVENTVARIABLE:
                                    EventVariable = xmlChildNode.InnerText;
                                    break;
                                case XML_PROTOCOLSETTINGS:
                                    Hashtable htProtocolParameters = new Hashtable();
                                    // A parameter table the current protocol already has, from a
                                    // second ProtocolSettings element or an earlier Parameter or
                                    // SetParameterValue call, is replaced by the imported one. The
                                    // table is keyed by whatever ProtocolName holds at this point,
                                    // so the Protocol attribute must be read before the child
                                    // elements.
                                    _htProtocolParamValues[_stProtocol] = htProtocolParameters;
                                    foreach (XmlNode xmlProtocolSettingsNode in xmlChildNode.ChildNodes)
                                    {
                                        if (xmlProtocolSettingsNode.Name == XML_PROTOCOLSETTING)
                                        {
                                            string stName = String.Empty;
                                            string stValue = String.Empty;
                                            foreach (XmlAttribute xmlProtocolSettingsAttribute in xmlProtocolSettingsNode.Attributes)
                                            {
                                                if (xmlProtocolSettingsAttribute.Name == XML_NAME)
                                                {
                                                    stName = xmlProtocolSettingsAttribute.Value;
                                                }
                                                if (xmlProtocolSettingsAttribute.Name == XML_VALUE)
                                                {
                                                    stValue = xmlProtocolSettingsAttribute.Value;
                                                }
                                            }

                                            // Within one ProtocolSettings element the first
                                            // ProtocolSetting with a given Name wins and a later
                                            // duplicate is skipped. A missing Name or Value
                                            // attribute leaves that part empty.
                                            if (!htProtocolParameters.Contains(stName))
                                            {
                                                htProtocolParameters[stName] = stValue;
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }

            // Fresh slot GUIDs are issued on every import and replace any already held, even when
            // no NetvarSettings element was found.
            guidTaskStartSlot = Guid.NewGuid();
            guidTaskEndSlot = Guid.NewGuid();

            return true;
        }

        /// <summary>
        /// Writes one NetvarSettings element under xmlNodeParent, with the protocol as an attribute
        /// and one child per scalar setting in a fixed order. TaskName, ImportFileName and the slot
        /// GUIDs are not written. The method always returns true.
        /// </summary>
        public bool Export(XmlDocument xmlDocument, XmlNode xmlNodeParent)
        {
            XmlNode xmlNodeNetvarSettings = xmlDocument.CreateElement(XML_NETVARSETTINGS);
            XmlAttribute xmlAttributeProtocol = xmlDocument.CreateAttribute(XML_PROTOCOL);

            // The Protocol attribute is written even when it is empty, so Import sets ProtocolName
            // back to empty instead of keeping a previous name.
            xmlAttributeProtocol.Value = _stProtocol;
            xmlNodeNetvarSettings.Attributes.Append(xmlAttributeProtocol);
            xmlNodeParent.AppendChild(xmlNodeNetvarSettings);

            XmlNode xmlNode = xmlDocument.CreateElement(XML_LISTIDENTIFIER);
            xmlNode.InnerText = _stListIdentifier;
            xmlNodeNetvarSettings.AppendChild(xmlNode);

            xmlNode = xmlDocument.CreateElement(XML_PACKVARIABLES);
            // bool.ToString gives True or False, which Convert.ToBoolean in Import reads back.
            xmlNode.InnerText = _bPackVariables.ToString();
            xmlNodeNetvarSettings.AppendChild(xmlNode);

            xmlNode = xmlDocument.CreateElement(XML_CHECKSUM);
            xmlNode.InnerText = _bChecksum.ToString();
            xmlNodeNetvarSettings.AppendChild(xmlNode);

            xmlNode = xmlDocument.CreateElement(XML_ACKNOWLEDGE);
            xmlNode.InnerText = _bAcknowledge.ToString();
            xmlNodeNetvarSettings.AppendChild(xmlNode);

            xmlNode = xmlDocument.CreateElement(XML_CYCLICTRANSMISSION);
            xmlNode.InnerText = _bTransmitCyclic.ToString();
            xmlNodeNetvarSettings.AppendChild(xmlNode);

            xmlNode = xmlDocument.CreateElement(XML_TRANSMISSIONONCHANGE);
            xmlNode.InnerText = _bTransmitOnChange.ToString();
            xmlNodeNetvarSettings.AppendChild(xmlNode);

            xmlNode = xmlDocument.CreateElement(XML_TRANSMISSIONONEVENT);
            xmlNode.InnerText = _bTransmitOnEvent.ToString();
            xmlNodeNetvarSettings.AppendChild(xmlNode);

            xmlNode = xmlDocument.CreateElement(XML_INTERVAL);
            xmlNode.InnerText = _stInterval;
            xmlNodeNetvarSettings.AppendChild(xmlNode);

            xmlNode = xmlDocument.CreateElement(XML_MINIMUMGAP);
            xmlNode.InnerText = _stMinimumGap;
            xmlNodeNetvarSettings.AppendChild(xmlNode);

            xmlNode = xmlDocument.CreateElement(XML_EVENTVARIABLE);
            xmlNode.InnerText = _stEventVariable;
            xmlNodeNetvarSettings.AppendChild(xmlNode);

            // ProtocolSettings is written only for a set protocol whose table has at least one
            // entry. An empty table therefore produces no element, and on import the target's
            // existing table for that protocol stays as it was.
            if (!String.IsNullOrEmpty(_stProtocol))
            {
                Hashtable htProtocolSettings = null;
                if (_htProtocolParamValues.ContainsKey(_stProtocol))
                {
                    htProtocolSettings = _htProtocolParamValues[_stProtocol] as Hashtable;
                }

                if (htProtocolSettings != null && htProtocolSettings.Count > 0)
                {
                    XmlNode xmlProtocolSettings = xmlDocument.CreateElement(XML_PROTOCOLSETTINGS);
                    xmlNodeNetvarSettings.AppendChild(xmlProtocolSettings);
                    // Hashtable key order is not defined, so the order of the ProtocolSetting
                    // elements can differ between exports of equal data.
                    foreach (string stSetting in htProtocolSettings.Keys)
                    {
                        xmlNode = xmlDocument.CreateElement(XML_PROTOCOLSETTING);
                        // xmlAttributeProtocol is reused for the Name and Value attributes of each
                        // setting. Each CreateAttribute call yields a new attribute, so the
                        // Protocol attribute already appended is not changed.
                        xmlAttributeProtocol = xmlDocument.CreateAttribute(XML_NAME);
                        xmlAttributeProtocol.Value = stSetting;
                        xmlNode.Attributes.Append(xmlAttributeProtocol);
                        xmlAttributeProtocol = xmlDocument.CreateAttribute(XML_VALUE);
                        xmlAttributeProtocol.Value = htProtocolSettings[stSetting] as string;
                        xmlNode.Attributes.Append(xmlAttributeProtocol);

                        xmlProtocolSettings.AppendChild(xmlNode);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Compares the scalar settings, with strings compared case-insensitively through
        /// ToUpperInvariant (for example T#50ms equals t#50MS) and booleans compared exactly.
        /// Protocol parameters, ImportFileName and the slot GUIDs are not compared, so two objects
        /// that differ only there count as equal.
        /// </summary>
        public bool HasEqualSettings(INetVarProperties nwProps)
        {
            if (_stProtocol.ToUpperInvariant() == nwProps.ProtocolName.ToUpperInvariant()
                && _stTaskName.ToUpperInvariant() == nwProps.TaskName.ToUpperInvariant()
                && _stListIdentifier.ToUpperInvariant() == nwProps.ListIdentifier.ToUpperInvariant()
                && _bPackVariables == nwProps.PackVariables
                && _bChecksum == nwProps.Checksum
                && _bAcknowledge == nwProps.Acknowledge
                && _bTransmitCyclic == nwProps.TransmitCyclic
                && _bTransmitOnChange == nwProps.TransmitOnChange
                && _bTransmitOnEvent == nwProps.TransmitOnEvent
                && _stInterval.ToUpperInvariant() == nwProps.Interval.ToUpperInvariant()
                && _stMinimumGap.ToUpperInvariant() == nwProps.MinimumGap.ToUpperInvariant()
                && _stEventVariable.ToUpperInvariant() == nwProps.EventVariable.ToUpperInvariant()
                )
            {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Performs the same GUID renewal as the end of Import, for callers that need new task
        /// slots without importing.
        /// </summary>
        public void CreateGuids()
        {
            _guidTaskStartSlot = Guid.NewGuid();
            _guidTaskEndSlot = Guid.NewGuid();
        }

        /// <summary>
        /// Builds one line per setting, each starting with a CRLF and //, so the result begins with
        /// a line break. Labels come from I18N. With the defaults and no transmit flags the result
        /// has four lines, the first ending in ": 1". The protocol name itself is not included.
        /// </summary>
        public override string ToString()
        {
            string stNetvarSettings = String.Empty;

            stNetvarSettings += "\r\n//" + I18N(XML_LISTIDENTIFIER) + ": " + ListIdentifier;
            stNetvarSettings += "\r\n//" + I18N("PackVariables") + ": " + PackVariables.ToString();
            stNetvarSettings += "\r\n//" + I18N("TransmitChecksum") + ": " + Checksum.ToString();
            stNetvarSettings += "\r\n//" + I18N("Acknowledgement") + ": " + Acknowledge.ToString();
            // Each transmission mode adds its line only when enabled, showing its own value: the
            // interval for cyclic, the minimum gap for on change and the event variable for on
            // event.
            if (TransmitCyclic)
            {
                stNetvarSettings += "\r\n//" + I18N(XML_CYCLICTRANSMISSION) + ": " + Interval;
            }
            if (TransmitOnChange)
            {
                stNetvarSettings += "\r\n//" + I18N("TransmitOnChange") + ": " + MinimumGap;
            }
            if (TransmitOnEvent)
            {
                stNetvarSettings += "\r\n//" + I18N("TransmitOnEvent") + ": " + EventVariable;
            }

            // The parameter lines come from the current protocol's table in Hashtable key order;
            // when the protocol has no table, none are added. A null value adds nothing after the
            // colon, because string concatenation treats null as empty.
            Hashtable htProtocolSettings = null;
            if (_htProtocolParamValues.ContainsKey(_stProtocol))
            {
                htProtocolSettings = _htProtocolParamValues[_stProtocol] as Hashtable;
            }

            if (htProtocolSettings != null)
            {
                foreach (string stSetting in htProtocolSettings.Keys)
                {
                    stNetvarSettings += "\r\n//" + stSetting + ": " + htProtocolSettings[stSetting];
                }
            }

            return stNetvarSettings;
        }

        /// <summary>
        /// Resolves st as a resource name of the Strings type through the engine's resource manager
        /// and returns that text.
        /// </summary>
        private string I18N(string st)
        {
            return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), st);
        }

        /// <summary>
        /// Sets or overwrites one parameter of the current protocol, creating the protocol's table
        /// on first use, and leaves the other parameters as they are. With no protocol set the call
        /// does nothing.
        /// </summary>
        public void SetParameterValue(string stParameterName, string stValue)
        {
            if (_stProtocol != String.Empty)
            {
                Hashtable htProtocolParamValues = null;
                if (_htProtocolParamValues.ContainsKey(_stProtocol))
                {
                    htProtocolParamValues = _htProtocolParamValues[_stProtocol] as Hashtable;
                }
                else
                {
                    htProtocolParamValues = new Hashtable();
                    _htProtocolParamValues.Add(_stProtocol, htProtocolParamValues);
                }
                htProtocolParamValues[stParameterName] = stValue;
            }
        }
    }

    #endregion
}
