/*
 * Reads an IEC 61850 SCL file and builds a WinForms TreeView from it. The tree holds servers,
 * logical devices, logical nodes, data objects and data attributes, plus datasets, report blocks,
 * GOOSE blocks and communication settings. ReadSCLFile loads the XML and hands each top-level
 * element to Node_Communication, Node_IED or Node_DataTypeTemplates in document order. Because of
 * that order, Communication must come before the IEDs that look up their addresses, and the IEDs
 * must come before DataTypeTemplates, whose last step expands the logical nodes those IEDs
 * registered. The template lists exist only for one ReadSCLFile call, while the logical-node
 * references stay and drive SetAttributesInitValues, which copies DOI Val texts into attribute
 * properties once the tree is complete.
 */
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Reporting;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE
{
    /// <summary>
    /// ProjectTree must be assigned before ReadSCLFile is called, because the import clears it and
    /// fills it directly. One instance can import again and again, since every call replaces its
    /// lists at the start.
    /// </summary>
    internal class CGoooseBlockImport
    {
        #region sub class
        /// <summary>
        /// Ties a logical node that was placed in the tree to its logical device and to the LN or
        /// LN0 XML element it came from. SetLogicalNode uses it to expand the node from the type
        /// templates, and SetAttributesInitValues uses it to return to the element's DOI children.
        /// </summary>
        private class CLNReference
        {
            #region properties
            public ClogicalDevice LogicalDevice { get; set; }
            public ClogicalNode LogicalNode { get; set; }
            public XmlNode XMLNode { get; set; }
            #endregion

            public CLNReference(ClogicalDevice cLogicalDevice, ClogicalNode cLogicalNode, XmlNode cXMLNode)
            {
                this.LogicalDevice = cLogicalDevice;
                this.LogicalNode = cLogicalNode;
                this.XMLNode = cXMLNode;
            }
        }

        /// <summary>
        /// describe a LNode Type
        /// </summary>
        private class CLNodeType
        {
            #region properties
            /// <summary>
            /// Compared with ClogicalNode.sType, which holds the lnType attribute, in
            /// SetLogicalNode. List.Find returns the first template with a matching id, so a later
            /// duplicate id is never used.
            /// </summary>
            public String Id { get; set; }
            public String Description { get; set; }
            public String IedType { get; set; }
            public String LnClass { get; set; }
            /// <summary>
            /// Kept in the same order as the DO children of the LNodeType element, and
            /// SetLogicalNode adds data objects to the tree in that order.
            /// </summary>
            public List<CDO> DOList { get; set; }
            #endregion

            public CLNodeType()
            {
                this.DOList = new List<CDO>();
            }
        }

        /// <summary>
        /// describe a DO
        /// </summary>
        private class CDO
        {
            #region properties
            /// <summary>
            /// Becomes both sName and Text of the CdataObject that SetLogicalNode creates, so later
            /// lookups by Text or by sName find the same node.
            /// </summary>
            public String Name { get; set; }
            /// <summary>
            /// The DOType id looked up in _ListOfDO to fill the data object with attributes.
            /// </summary>
            public String Type { get; set; }
            public String AccessControl { get; set; }
            public String Transient { get; set; }
            #endregion
        }

        /// <summary>
        /// describe a DO Type
        /// </summary>
        private class CDOType
        {
            #region properties
            public String CDC { get; set; }
            /// <summary>
            /// Compared with CDO.Type for the DOs of a logical node and with CDA.type for nested
            /// SDOs.
            /// </summary>
            public String ID { get; set; }
            public String IEDType { get; set; }
            public List<CDA> DAList { get; set; }
            #endregion

            public CDOType()
            {
                this.DAList = new List<CDA>();
            }
        }

        /// <summary>
        ///  DA bzw. SDA eines Typs 
        /// </summary>
        private class CDA
        {
            #region properties
            public String Name { get; set; }
            /// <summary>
            /// Set only for DA elements. For an SDO, FC and bType stay null, and that null bType is
            /// what sends SetNewDA into its "(type)  name" labelling branch.
            /// </summary>
            public String FC { get; set; }
            public String bType { get; set; }
            /// <summary>
            /// Node_DOType writes qchg, dchg and dupd all into this one field, so it holds the text
            /// of whichever of them came last in the element's attribute order.
            /// </summary>
            public String TrgOpt { get; set; }
            public String sAddr { get; set; }
            public String valKind { get; set; }
            /// <summary>
            /// For a struct or enum DA, and for every SDO, this is the id that SetNewDA looks up in
            /// the DOType and DAType lists.
            /// </summary>
            public String type { get; set; }
            public String count { get; set; }

            #endregion
        }

        /// <summary>
        /// describe a DA Type which have only basic Types or enum types
        /// </summary>
        private class CDAType
        {
            #region properties
            /// <summary>
            /// Compared with CDA.type and CBDA.type when SetNewDA recurses into structured
            /// attributes.
            /// </summary>
            public String ID { get; set; }
            public List<CBDA> BDAList { get; set; }
            #endregion

            public CDAType()
            {
                this.BDAList = new List<CBDA>();
            }
        }

        /// <summary>
        ///  available bzw. Basic DA
        /// </summary>
        private class CBDA
        {
            #region properties
            public String desc { get; set; }
            public String name { get; set; }
            public String sAddr { get; set; }
            /// <summary>
            /// Used in the label for basic types. A value of "Struct", compared case-insensitively,
            /// makes SetNewDA label the attribute with type instead.
            /// </summary>
            public String bType { get; set; }
            public String type { get; set; }
            public String count { get; set; }
            public String valKind { get; set; }
            #endregion
        }

        /// <summary>
        /// includes communication profiles
        /// </summary>
        private class CCommunication
        {
            #region properties
            /// <summary>
            /// IedName and ApName together are the key that Node_IED uses to match a ConnectedAP to
            /// an IED's AccessPoint.
            /// </summary>
            public String IedName { get; set; }
            public String ApName { get; set; }
            /// <summary>
            /// Holds one entry per Address child of the ConnectedAP, but Node_IED copies only the
            /// first entry into the server properties.
            /// </summary>
            public List<CIPProfile> IPList { get; set; }
            /// <summary>
            /// One entry per GSE child. Each entry becomes a communication profile on the server,
            /// which the GOOSE blocks of that server receive when they load.
            /// </summary>
            public List<CGSEProfile> GSEList { get; set; }
            #endregion

            public CCommunication()
            {
                this.IPList = new List<CIPProfile>();
                this.GSEList = new List<CGSEProfile>();
            }
        }

        /// <summary>
        /// Represent a IP Profile
        /// </summary>
       public class CIPProfile
        {
            public string sIP = "";
            public string sSubNet = "";
            public string sGateway = "";
        }

        /// <summary>
        /// Represent a GSE Profile
        /// </summary>
        public class CGSEProfile
        {
            /// <summary>
            /// Set to true only when the GSE address holds a VLAN-ID element. A VLAN priority alone
            /// does not switch it on.
            /// </summary>
            public bool xEnableVLAN = false;
            public string sCBName = "";
            public string sInstID = "";
            public string sMAC = "";
            public string sVLAN_ID = "";
            public string sVLAN_Prio = "";
            public string sAPPL_ID = "";
        }

        #endregion

        #region Properties
        /// <summary>
        /// Written by Node_IED with the name attribute of each IED, so after an import it holds the
        /// name of the last IED read.
        /// </summary>
        private String _sServerName;
        public TreeView ProjectTree { get; set; }
        /// <summary>
        /// Returns string.Empty instead of null before any IED has been read, and stores that value
        /// in the backing field.
        /// </summary>
        public String ServerName
        {
            get
            {
                if (string.IsNullOrEmpty(_sServerName))
                {
                    _sServerName = string.Empty;
                }

                return _sServerName;
            }
        }

        #endregion Properties

        #region members

        /// <summary>
        /// Filled by LNDescription while IEDs are read, and then read by SetLogicalNode and
        /// SetAttributesInitValues. Unlike the template lists, it is not cleared at the end of
        /// ReadSCLFile.
        /// </summary>
        private List<CLNReference> _sServerNodeRefList = new List<CLNReference>();

        /// <summary>
        /// These template and communication lists hold data only during one ReadSCLFile call: they
        /// are replaced at its start and cleared at its end.
        /// </summary>
        private List<CLNodeType> _ListOfLN = new List<CLNodeType>();
        private List<CDOType> _ListOfDO = new List<CDOType>();
        private List<CDAType> _ListOfDA = new List<CDAType>();
        private List<CCommunication> _ListCommunication = new List<CCommunication>();

        #endregion members

        /// <summary>
        /// open a SCL File
        /// </summary>
        /// <param name="sPath">Path and file name of SCL file</param>
        public void ReadSCLFile(string sPath)
        {
            // Starts every import from empty state, so templates or addresses from an earlier file
            // cannot match nodes of this one.
            _ListOfDO = new List<CDOType>();
            _ListOfDA = new List<CDAType>();
            _ListOfLN = new List<CLNodeType>();
            _ListCommunication = new List<CCommunication>();
            // The tree is cleared before the try block, so a file that fails to load leaves the
            // tree empty or partly filled, never holding the old project.
            ProjectTree.Nodes.Clear();
            this._sServerNodeRefList = new List<CLNReference>();
            try
            {
                // Errors from a missing file or malformed XML are thrown here or by Load and end
                // up in the catch block below.
                XmlReader xmlrdr = XmlReader.Create(sPath);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlrdr);
                // XmlDocument.ChildNodes also yields the XML declaration and any top-level
                // comments. Their ChildNodes lists are empty, so only the children of the root
                // element reach the switch.
                foreach (XmlNode MainNodeSCL in xmlDoc.ChildNodes)
                {
                    #region IED nodes
                    foreach (XmlNode MainNode in MainNodeSCL.ChildNodes)
                    {
                        switch (MainNode.Name)
                        {
                            // Elements are handled in the order they appear in the file. Each
                            // handler relies on data the earlier ones stored, so the order of
                            // sections in the file decides what is linked together.
                            case "Communication":
                                Node_Communication(MainNode);
                                break;
                            case "IED":
                                Node_IED(MainNode);
                                break;
                            // Node_DataTypeTemplates ends with SetLogicalNode, which expands only
                            // the logical nodes registered by IED elements that came earlier in
                            // the file.
                            case "DataTypeTemplates":
                                Node_DataTypeTemplates(MainNode);
                                break;

                        }
                    }
                    #endregion

                }

                // Runs after all sections are parsed, because it writes into attribute nodes that
                // exist only once the templates have expanded the logical nodes.
                SetAttributesInitValues();
                SortDOI_InitValues();
                // The casts hold because, after the clear above, only Node_IED adds top-level
                // nodes (CServer) and their children (ClogicalDevice).
                foreach (CServer cServer in ProjectTree.Nodes)
                {
                    foreach (ClogicalDevice cLDevice in cServer.Nodes)
                    {
                        // A server is expanded when at least one of its logical devices owns a
                        // GOOSE control block, so the devices that carry GOOSE data are visible
                        // right after import.
                        if (cLDevice.ListGooseBlock.Count > 0)
                        {
                            cServer.Expand();
                        }
                    }

                }
                xmlrdr.Close();

            }
            catch
            {
                // Any exception, including a FormatException from a non-numeric LN inst, lands
                // here. The import stops at the failing element and keeps whatever was added to
                // the tree up to that point.
                MessageBox.Show("Error, while reading SCL file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Runs whether or not parsing succeeded, releasing the template and address data that
            // only this import needed.
            this._ListOfDO.Clear();
            this._ListOfDA.Clear();
            this._ListOfLN.Clear();
            this._ListCommunication.Clear();
        }

        /// <summary>
        /// Read the Communication infromation of all IED
        /// </summary>
        /// <param name="MainNode"></param>
        private void Node_Communication(XmlNode MainNode)
        {
            // Walks two levels below Communication and picks out the ConnectedAP elements at the
            // second level. Other elements at that level are ignored.
            foreach (XmlNode LDNode in MainNode.ChildNodes)
            {
                foreach (XmlNode ServerNode in LDNode.ChildNodes)
                {
                    if (ServerNode.Name == "ConnectedAP")
                    {
                        // One CCommunication is created per ConnectedAP. Its iedName and apName
                        // attributes become the key that Node_IED uses later.
                        CCommunication cCom = new CCommunication();
                        foreach (System.Xml.XmlAttribute chAtrib in ServerNode.Attributes)
                        {
                            if (chAtrib.Name == "iedName")
                            {
                                cCom.IedName = chAtrib.InnerText;
                            }
                            else if (chAtrib.Name == "apName")
                            {
                                cCom.ApName = chAtrib.InnerText;
                            }
                        }


                        foreach (XmlNode ANode in ServerNode.ChildNodes)
                        {
                            switch (ANode.Name)
                            {
                                // Each Address element adds exactly one CIPProfile, even if none
                                // of its children carries an IP type. In that case the fields keep
                                // their empty defaults.
                                case "Address":
                                    CIPProfile _cIP = new CIPProfile();
                                    foreach (XmlNode _ANode in ANode.ChildNodes)
                                    {
                                        foreach (System.Xml.XmlAttribute status in _ANode.Attributes)
                                        {
                                            // For example, a child with type="IP-SUBNET" writes
                                            // its inner text into sSubNet. A second child of the
                                            // same type overwrites the first.
                                            if (status.Name == "type" & status.Value == "IP")
                                            {
                                                _cIP.sIP = _ANode.InnerText;

                                            }
                                            else if (status.Name == "type" & status.Value == "IP-SUBNET")
                                            {
                                                _cIP.sSubNet = _ANode.InnerText;

                                            }
                                            else if (status.Name == "type" & status.Value == "IP-GATEWAY")
                                            {
                                                _cIP.sGateway = _ANode.InnerText;
                                            }
                                        }
                                    }
                                    cCom.IPList.Add(_cIP);
                                    break;

                                // ldInst and cbName are kept so that the GOOSE control block with
                                // the same name in that logical device can find this profile.
                                case "GSE":
                                    CGSEProfile _cGSE = new CGSEProfile();

                                    foreach (System.Xml.XmlAttribute atrib in ANode.Attributes)
                                    {
                                        if (atrib.Name == "ldInst")
                                        {
                                            _cGSE.sInstID = atrib.Value;
                                        }
                                        else if (atrib.Name == "cbName")
                                        {
                                            _cGSE.sCBName = atrib.Value;
                                        }
                                    }

                                    // A fresh CgooseBlock supplies the default APPID, MAC and VLAN
                                    // values. Any of them that the GSE Address does not list keeps
                                    // that default.
                                    CgooseBlock cGoose = new CgooseBlock();
                                    _cGSE.sAPPL_ID = cGoose.sAppl_ID;
                                    _cGSE.sMAC = cGoose.sMAC;
                                    _cGSE.sVLAN_ID = cGoose.sVLAN_ID;
                                    _cGSE.sVLAN_Prio = cGoose.sVLAN_Prio;

                                    foreach (XmlNode _ANode in ANode.ChildNodes)
                                    {
                                        if (_ANode.Name == "Address")
                                        {
                                            foreach (XmlNode _Node in _ANode.ChildNodes)
                                            {
                                                foreach (System.Xml.XmlAttribute _atrib in _Node.Attributes)
                                                {
                                                    // Finding a VLAN-ID turns VLAN on. A VLAN-PRIORITY
                                                    // without a VLAN-ID changes the priority but leaves
                                                    // xEnableVLAN false.
                                                    if (_atrib.Name == "type" & _atrib.Value == "VLAN-ID")
                                                    {
                                                        _cGSE.sVLAN_ID = _Node.InnerText;
                                                        _cGSE.xEnableVLAN = true;
                                                    }
                                                    else if (_atrib.Name == "type" & _atrib.Value == "VLAN-PRIORITY")
                                                    {
                                                        _cGSE.sVLAN_Prio = _Node.InnerText;
                                                    }
                                                    else if (_atrib.Name == "type" & _atrib.Value == "MAC-Address")
                                                    {
                                                        _cGSE.sMAC = _Node.InnerText;
                                                    }
                                                    else if (_atrib.Name == "type" & _atrib.Value == "APPID")
                                                    {
                                                        _cGSE.sAPPL_ID = _Node.InnerText;
                                                    }
                                                }
                                            }
                                            // Leaves the loop after the first Address child, so
                                            // any further Address elements under the same GSE are
                                            // not read.
                                            break;
                                        }
                                    }

                                    cCom.GSEList.Add(_cGSE);
                                    break;
                            }
                        }

                        // Stored even when the ConnectedAP has no Address or GSE children. The
                        // lookup in Node_IED then finds it with empty lists.
                        this._ListCommunication.Add(cCom);

                    }

                }

            }
        }

        /// <summary>
        /// Read all release 2 nodes of SCL file
        /// </summary>
        private void Node_IED(XmlNode MainNode)
        {

            #region SERVER NODE LEVEL
            // One CServer per IED element. It reaches the tree only if at least one LDevice was
            // found (see the end of this method).
            CServer cNewServer = new CServer();

            foreach (System.Xml.XmlAttribute chAtrib in MainNode.Attributes)
            {
                // The IED name fills the tree label, sName, the sServerName property and the
                // class-wide _sServerName.
                if (chAtrib.Name == "name")
                {
                    cNewServer.Text = chAtrib.Value;
                    cNewServer.sName = chAtrib.Value;

                    // A property is found by its XML save name. If the server has no property with
                    // that name, the value is not stored anywhere.
                    CiecClassProperty cProp = cNewServer.lProperties.Find(x => (x.gtyXMLSave.sName == "sServerName"));
                    if (cProp != null)
                    {
                        cProp.gtyValue.sValue = chAtrib.Value;
                    }
                    this._sServerName = chAtrib.Value;
                }
            }

            #region AccessPoint Nodes
            foreach (XmlNode ApNode in MainNode.ChildNodes)
            {
                // Reset for every child so that one AccessPoint's name cannot carry over to the
                // next. An AccessPoint without a name attribute looks up its address with an empty
                // ApName.
                String sAp = "";
                switch (ApNode.Name)
                {
                    case "Services":
                        break;
                    case "AccessPoint":
                        foreach (System.Xml.XmlAttribute chAtrib in ApNode.Attributes)
                        {
                            // The attribute name is compared case-insensitively here, unlike most
                            // other attribute checks in this file.
                            if (chAtrib.Name.ToLower() == "name")
                            {
                                sAp = chAtrib.InnerText;
                            }
                        }

                        #region assigne IP profile
                        // Works only if the Communication section was read before this IED. Both
                        // the IED name and the AccessPoint name must match, and with several
                        // matches the first ConnectedAP read wins.
                        CCommunication cCom = this._ListCommunication.Find(x => (x.ApName == sAp & x.IedName == cNewServer.sName));
                        if (cCom != null)
                        {
                            // Only the first Address of the ConnectedAP fills the server's IP,
                            // subnet mask and gateway properties.
                            if (cCom.IPList.Count > 0)
                            {
                                CiecClassProperty cProp1 = cNewServer.lProperties.Find(x => (x.gtyXMLSave.sName == "sIP"));
                                if (cProp1 != null)
                                {
                                    cProp1.gtyValue.sValue = cCom.IPList[0].sIP;
                                }
                                cProp1 = cNewServer.lProperties.Find(x => (x.gtyXMLSave.sName == "sSubnetmask"));
                                if (cProp1 != null)
                                {
                                    cProp1.gtyValue.sValue = cCom.IPList[0].sSubNet;
                                }
                                // The property name "sGateyway" is matched exactly as written, so
                                // the gateway is stored only if the server's property list uses
                                // that spelling.
                                cProp1 = cNewServer.lProperties.Find(x => (x.gtyXMLSave.sName == "sGateyway"));
                                if (cProp1 != null)
                                {
                                    cProp1.gtyValue.sValue = cCom.IPList[0].sGateway;
                                }

                            }
                            // Each GSE profile is copied into a CGlobal.cCommunicationProfile on
                            // the server. This happens before the Server child of the same
                            // AccessPoint is parsed, so the GOOSE blocks loaded in LNDescription
                            // already see these profiles.
                            if (cCom.GSEList.Count > 0)
                            {
                                foreach (CGSEProfile cGSE in cCom.GSEList)
                                {
                                    CGlobal.cCommunicationProfile cNewCom = new CGlobal.cCommunicationProfile();
                                    cNewCom.sCBName = cGSE.sCBName;
                                    cNewCom.sInstID = cGSE.sInstID;
                                    cNewCom.sMAC = cGSE.sMAC;
                                    cNewCom.sVLAN_ID = cGSE.sVLAN_ID;
                                    cNewCom.sVLAN_Prio = cGSE.sVLAN_Prio;
                                    cNewCom.sAPPL_ID = cGSE.sAPPL_ID;
                                    cNewCom.xEnableVLAN = cGSE.xEnableVLAN;
                                    cNewServer.lCommunicationProfile.Add(cNewCom);
                                }
                            }

                        }
                        #endregion

                        // Only Server children of the AccessPoint are parsed; other children are
                        // skipped.
                        foreach (XmlNode ServerNode in ApNode.ChildNodes)
                        {
                            if (ServerNode.Name == "Server")
                            {
                                foreach (XmlNode ANode in ServerNode.ChildNodes)
                                {
                                    switch (ANode.Name)
                                    {
                                        #region LOGIC DEVICE NODES
                                        // Each LDevice becomes a ClogicalDevice. It is added to
                                        // the server before its logical nodes are read, so
                                        // LNDescription can attach data sets and control blocks to
                                        // it.
                                        case "LDevice":
                                            ClogicalDevice cLDev = new ClogicalDevice();
                                            foreach (System.Xml.XmlAttribute chAtrib in ANode.Attributes)
                                            {
                                                // The inst attribute names the device. It becomes
                                                // the device label, its sName and its sDeviceName
                                                // property.
                                                if (chAtrib.Name.ToLower() == "inst")
                                                {
                                                    cLDev.Text = chAtrib.Value;
                                                    cLDev.sName = chAtrib.Value;
                                                }
                                            }

                                            CiecClassProperty cProps = cLDev.lProperties.Find(x => (x.gtyXMLSave.sName == "sDeviceName"));
                                            if (cProps != null)
                                            {
                                                // This uses the inst attribute of the LDevice
                                                // element.
                                                cProps.gtyValue.sValue = cLDev.sName;
                                            }
                                            cNewServer.Nodes.Add(cLDev);

                                            // LN0 and LN elements are compared case-insensitively.
                                            // Other children of the LDevice are ignored.
                                            foreach (XmlNode LNode in ANode.ChildNodes)
                                            {
                                                if (LNode.Name.ToLower() == "LN0".ToLower() || LNode.Name.ToLower() == "LN".ToLower())
                                                {
                                                    LNDescription(LNode, cLDev.Text, cNewServer, cLDev);
                                                }
                                            }
                                            // The current server is added to the tree only at the
                                            // end of this method, so this branch runs only when an
                                            // earlier IED has already been added during this
                                            // import. The server's sMaxClients is then set to
                                            // CGlobal.gnMaxClients and passed to ChangeMaxClients.
                                            if (ProjectTree.Nodes.Count >= 1)
                                            {
                                                CiecClassProperty cProps2 = cNewServer.lProperties.Find(x => (x.gtyXMLSave.sName == "sMaxClients"));
                                                if (cProps2 != null)
                                                {
                                                    cProps2.gtyValue.sValue = CGlobal.gnMaxClients.ToString();
                                                    cNewServer.ChangeMaxClients(cProps2);
                                                }
                                            }
                                            break;
                                        #endregion

                                        case "Authentication":
                                            break;
                                    }
                                }

                            }
                        }
                        break;
                }
            }
            #endregion

            // An IED without any LDevice never reaches the tree. Its name still replaces
            // _sServerName.
            if (cNewServer.Nodes.Count > 0)
            {
                this.ProjectTree.Nodes.Add(cNewServer);
            }
            #endregion

        }

        /// <summary>
        /// Builds one logical node from an LN or LN0 element and hangs it under the given logical
        /// device. It registers the node for later template expansion and reads its DataSet,
        /// ReportControl and GSEControl children. sLDName is passed in but not read here.
        /// </summary>
        private void LNDescription(XmlNode MainNode, String sLDName, CServer cServer, ClogicalDevice cLDRef)
        {
            #region NODES IN LOGICAL NODES
            ClogicalNode cLN = new ClogicalNode();
            String sNames = "";
            foreach (System.Xml.XmlAttribute chAtrib in MainNode.Attributes)
            {
                // lnClass becomes sName, and the check below compares that value with "LLN0".
                if (chAtrib.Name == "lnClass")
                {
                    cLN.sName = chAtrib.InnerText;
                }
                else if (chAtrib.Name == "prefix")
                {
                    // The prefix goes into the label, sPraefix and the sLNPraefix property. The
                    // null check on lProperties guards the property lookup.
                    sNames = chAtrib.InnerText;
                    cLN.sPraefix = chAtrib.InnerText;
                    if (cLN.lProperties != null)
                    {
                        CiecClassProperty cProp = cLN.lProperties.Find(x => (x.gtyXMLSave.sName == "sLNPraefix"));
                        if (cProp != null)
                        {
                            cProp.gtyValue.sValue = chAtrib.InnerText;
                        }
                    }
                }
                else if (chAtrib.Name == "inst")
                {
                    // An empty inst attribute leaves nInstanz unchanged. A non-numeric value makes
                    // Convert.ToInt32 throw a FormatException, which stops the whole import in
                    // ReadSCLFile's catch.
                    if (chAtrib.Value != "")
                    {
                        cLN.nInstanz = Convert.ToInt32(chAtrib.Value);
                    }
                }
                else if (chAtrib.Name == "lnType")
                {
                    cLN.sType = chAtrib.InnerText;
                }
            }
            // The label is prefix + lnClass + instance. For example, prefix "Q0", lnClass "XCBR"
            // and inst "1" give "Q0XCBR1". DataSetEntry_LoadDataFromSCL builds dataset references
            // in the same order.
            cLN.Text = sNames + cLN.sName;
            // LLN0 gets no instance number in its label, and its property list is set to null,
            // dropping the sLNPraefix value set above.
            if (cLN.sName != "LLN0")
            {
                cLN.Text += Convert.ToString(cLN.nInstanz);
            }
            else
            {
                cLN.lProperties = null;
            }
            cLDRef.Nodes.Add(cLN);

            // Stores the XML element together with the tree nodes, because type expansion and init
            // values are applied only after the whole file has been read.
            this._sServerNodeRefList.Add(new CLNReference(cLDRef, cLN, MainNode));

            foreach (XmlNode aNode in MainNode.ChildNodes)
            {
                switch (aNode.Name)
                {
                    #region READ DATASET
                    case "DataSet":
                        // The data set starts with a name counted from CGlobal.glDataSet and is
                        // then renamed to the name attribute. If that attribute is missing, Rename
                        // receives an empty string.
                        CdataSet cDS = new CdataSet("DataSet_" + CGlobal.glDataSet.Count.ToString());
                        string sName = string.Empty;

                        foreach (System.Xml.XmlAttribute chAtrib in aNode.Attributes)
                        {
                            if (chAtrib.Name.ToLower() == "name")
                            {
                                sName = chAtrib.InnerText;
                            }
                        }
                        cDS.Rename(sName);

                        // Fills the data set's entries from the FCDA children before the set is
                        // added to the device.
                        DataSet_LoadDataFromSCL(cDS, aNode);
                        cLDRef.ListDataSet.Add(cDS);
                        break;
                    #endregion DATASET

                    #region READ REPORTCONTROL
                    // CreportBlock reads its own settings from the ReportControl element. Each
                    // report block also sets the server's sMaxClients property to
                    // CGlobal.gnMaxClients, without the ChangeMaxClients call used in Node_IED.
                    case "ReportControl":
                        CreportBlock cRP = new CreportBlock("RCB");
                        cRP.LoadDataFromSCL(aNode);
                        CiecClassProperty cProp1 = cServer.lProperties.Find(x => (x.gtyXMLSave.sName == "sMaxClients"));
                        if (cProp1 != null)
                        {
                            cProp1.gtyValue.sValue = CGlobal.gnMaxClients.ToString();
                        }

                        cLDRef.ListReportBlock.Add(cRP);

                        break;
                    #endregion

                    #region READ GOOSE
                    // Passing the server's communication profiles lets the GOOSE block pick up the
                    // address data read in Node_Communication and attached in Node_IED.
                    case "GSEControl":
                        CgooseBlock cGoose = new CgooseBlock();

                        cGoose.LoadDataFromSCL(aNode, cServer.lCommunicationProfile, cLDRef);

                        cLDRef.ListGooseBlock.Add(cGoose);
                        // Sets the device label back to its sName (the LDevice inst) after the
                        // GOOSE block has been loaded.
                        cLDRef.Text = cLDRef.sName;

                        break;
                    #endregion
                }
            }
            #endregion

        }

        /// <summary>
        /// Read all data type templantes of SCL file
        /// </summary>
        private void Node_DataTypeTemplates(XmlNode MainNode)
        {
            #region subnodes
            // Reads every LNodeType, DOType and DAType into the template lists before any
            // expansion, so types can refer to each other in any order within DataTypeTemplates.
            // EnumType elements go to SetEnumType, which stores nothing.
            foreach (XmlNode _MainNode in MainNode.ChildNodes)
            {
                switch (_MainNode.Name)
                {
                    case "LNodeType":
                        Node_LNodeType(_MainNode);
                        break;
                    case "DOType":
                        Node_DOType(_MainNode);
                        break;
                    case "DAType":
                        Node_DAType(_MainNode);
                        break;
                    case "EnumType":
                        SetEnumType(_MainNode);
                        break;
                }
            }
            #endregion

            #region sort of attributes
            // Expansion runs once, after all templates are read, and only for logical nodes
            // already registered by earlier IED elements.
            SetLogicalNode();

            #endregion

        }


        /// <summary>
        /// Pass all logical nodes to "ProjectTree"  
        /// </summary>
        private void SetLogicalNode()
        {
            // Every reference made in LNDescription holds a ClogicalNode, so this filter keeps all
            // of them.
            foreach (CLNReference cNode in this._sServerNodeRefList.FindAll(x => (x.LogicalNode != null)))
            {
                // A logical node whose lnType matches no LNodeType id stays in the tree without
                // data objects.
                CLNodeType LogicalNodeType = _ListOfLN.Find(x => (x.Id == cNode.LogicalNode.sType));
                if (LogicalNodeType != null)
                {
                    foreach (CDO obj in LogicalNodeType.DOList)
                    {
                        CdataObject cDataObject = new CdataObject();
                        cDataObject.sName = obj.Name;
                        cDataObject.Text = obj.Name;
                        // The data object is added even when its DOType is missing, in which case
                        // it has no attribute children.
                        CDOType cDoType = _ListOfDO.Find(x => (x.ID == obj.Type));
                        if (cDoType != null)
                        {
                            SetNewDA(cDataObject, cDoType);
                        }
                        cNode.LogicalNode.Nodes.Add(cDataObject);
                    }
                }

            }

        }

        /// <summary>
        /// Creats an new treviewNode 
        /// </summary>
        private void SetNewDA(TreeNode tnMainNode, object cType)
        {
            String sTemp = " | ";
            // Dispatches on the exact runtime type: a CDOType adds DA and SDO children, and a
            // CDAType adds BDA children. Any other object adds nothing. The recursion goes as deep
            // as the type templates nest.
            if (cType.GetType() == typeof(CDOType))
            {
                #region Data Object
                foreach (CDA obj in ((CDOType)(cType)).DAList)
                {
                    CdataAttribute cDataAtrib = new CdataAttribute();
                    cDataAtrib.sName = obj.Name;
                    cDataAtrib.sType = obj.bType;
                    cDataAtrib.sFC = obj.FC;
                    // bType is null only for SDO entries, since a DA element normally carries it.
                    // That null value picks the label branch below.
                    if (obj.bType != null)
                    {
                        #region bType is imported
                        // Example: DA "stVal", fc "ST", bType "BOOLEAN" gives "(ST | BOOLEAN)
                        // stVal". A Struct DA "mag", fc "MX", type "AV" gives "(MX | AV)  mag",
                        // showing the type id instead of the word Struct.
                        if (obj.bType.ToLower() == "struct")
                        {
                            cDataAtrib.Text = "(" + obj.FC + sTemp + obj.type + ")  " + obj.Name;
                        }
                        else
                        {
                            cDataAtrib.Text = "(" + obj.FC + sTemp + obj.bType + ")  " + obj.Name;
                        }
                        #endregion
                    }
                    else
                    {
                        // SDO case: the label holds only the type id, for example "(DPS_1)  Pos".
                        // sType is taken from that id, so the nested DOType lookup below can run.
                        cDataAtrib.Text = "(" + obj.type + ")  " + obj.Name;
                        cDataAtrib.sType = obj.type;
                    }

                    // If bType and type are both absent, sType is null here and the DOType lookup
                    // is skipped.
                    if (cDataAtrib.sType != null && cDataAtrib.sType.ToLower() != "enum")
                    {
                        // A nested DOType, for example the type of an SDO, is expanded under this
                        // attribute, and the attribute gets image index 5 in both states.
                        CDOType cDoType = _ListOfDO.Find(x => (x.ID == obj.type));
                        if (cDoType != null)
                        {
                            cDataAtrib.ImageIndex = 5;
                            cDataAtrib.SelectedImageIndex = 5;
                            SetNewDA(cDataAtrib, cDoType);
                        }
                    }
                    // A struct's DAType is expanded here. SetEnumType stores nothing, so an enum's
                    // type id matches no entry and that attribute stays a leaf.
                    CDAType cDaType = _ListOfDA.Find(x => (x.ID == obj.type));
                    if (cDaType != null)
                    {
                        SetNewDA(cDataAtrib, cDaType);
                    }
                    tnMainNode.Nodes.Add(cDataAtrib);
                }
                #endregion
            }
            else if (cType.GetType() == typeof(CDAType))
            {
                // BDA elements carry no fc, so the FC of the enclosing data attribute is passed
                // down. For a parent that is not a CdataAttribute, sFC2 stays empty and the label
                // starts with "( | ".
                String sFC2 = "";
                if (tnMainNode.GetType() == typeof(CdataAttribute))
                {
                    sFC2 = ((CdataAttribute)(tnMainNode)).sFC;
                }
                #region DataAttribute
                // Example: under "(MX | AV)  mag", a BDA "f" with bType "FLOAT32" gives "(MX |
                // FLOAT32)  f", and its sFC is "MX".
                foreach (CBDA objA in ((CDAType)(cType)).BDAList)
                {
                    CdataAttribute cDataAtrib = new CdataAttribute();
                    cDataAtrib.sName = objA.name;
                    if (objA.bType.ToLower() == "struct")
                    {
                        cDataAtrib.Text = "(" + sFC2 + sTemp + objA.type + ")  " + objA.name;
                    }
                    else
                    {
                        cDataAtrib.Text = "(" + sFC2 + sTemp + objA.bType + ")  " + objA.name;
                    }
                    cDataAtrib.sFC = sFC2;
                    // sType prefers the type id, which is set for struct and enum members, and
                    // falls back to bType for basic members.
                    if (objA.type == null)
                    {
                        cDataAtrib.sType = objA.bType;
                    }
                    else
                    {
                        cDataAtrib.sType = objA.type;
                    }
                    // A nested struct is expanded the same way. Its members inherit the FC of this
                    // attribute, which itself was inherited.
                    CDAType cDaType = this._ListOfDA.Find(x => (x.ID == objA.type));
                    if (cDaType != null)
                    {
                        SetNewDA(cDataAtrib, cDaType);
                    }

                    tnMainNode.Nodes.Add(cDataAtrib);
                }
                #endregion
            }
        }

        /// <summary>
        /// read LNodeTypes of SCL FILE
        /// </summary>
        private void Node_LNodeType(XmlNode MainNode)
        {
            // Collects one LNodeType template. Only its id is used later, in the lookup in
            // SetLogicalNode. desc, iedType and lnClass are stored but not read in this file.
            CLNodeType iLNodeType = new CLNodeType();

            #region main attributes
            foreach (System.Xml.XmlAttribute status in MainNode.Attributes)
            {
                switch (status.Name)
                {
                    case "id":
                        iLNodeType.Id = status.InnerText;
                        break;
                    case "desc":
                        iLNodeType.Description = status.InnerText;
                        break;
                    case "iedType":
                        iLNodeType.IedType = status.InnerText;
                        break;
                    case "lnClass":
                        iLNodeType.LnClass = status.InnerText;
                        break;
                }
            }
            #endregion

            #region DataObject
            // The DO children are kept in document order, each with its name and its DOType id.
            foreach (XmlNode AttNode in MainNode.ChildNodes)
            {
                CDO cDO = new CDO();
                if (AttNode.Name == "DO")
                {
                    foreach (System.Xml.XmlAttribute subatt in AttNode.Attributes)
                    {
                        switch (subatt.Name)
                        {
                            case "name":
                                cDO.Name = subatt.InnerText;
                                break;
                            case "type":
                                cDO.Type = subatt.InnerText;
                                break;
                            case "accessControl":
                                cDO.AccessControl = subatt.InnerText;
                                break;
                            case "transient":
                                cDO.Transient = subatt.InnerText;
                                break;
                        }
                    }
                }
                iLNodeType.DOList.Add(cDO);
            }
            #endregion

            this._ListOfLN.Add(iLNodeType);
        }

        /// <summary>
        /// read DOType of SCL FILE
        /// </summary>
        private void Node_DOType(XmlNode MainNode)
        {
            // Collects one DOType template whose DA and SDO children become CDA entries.
            CDOType cNewDOType = new CDOType();

            #region main attributes
            foreach (System.Xml.XmlAttribute status in MainNode.Attributes)
            {
                switch (status.Name)
                {
                    case "cdc":
                        cNewDOType.CDC = status.InnerText;
                        break;
                    case "id":
                        cNewDOType.ID = status.InnerText;
                        break;
                    case "iedType":
                        cNewDOType.IEDType = status.InnerText;
                        break;
                }
            }
            #endregion

            #region DA Attributes
            foreach (XmlNode DANode in MainNode.ChildNodes)
            {
                CDA cDO = new CDA();
                // An SDO records only its name and type, so FC and bType stay null. SetNewDA
                // treats such an entry as a nested DOType reference.
                if (DANode.Name == "SDO")
                {
                    //structure
                    foreach (System.Xml.XmlAttribute status in DANode.Attributes)
                    {
                        switch (status.Name)
                        {
                            case "name":
                                cDO.Name = status.InnerText;
                                break;
                            case "type":
                                cDO.type = status.InnerText;
                                break;
                        }
                    }
                }
                //basic type
                else if (DANode.Name == "DA")
                {
                    foreach (System.Xml.XmlAttribute status in DANode.Attributes)
                    {
                        switch (status.Name)
                        {
                            case "name":
                                cDO.Name = status.InnerText;
                                break;
                            case "fc":
                                cDO.FC = status.InnerText;
                                break;
                            case "bType":
                                cDO.bType = status.InnerText;
                                break;
                            // qchg, dchg and dupd are all written to TrgOpt, so only the last of
                            // them in attribute order is kept.
                            case "qchg":
                                cDO.TrgOpt = status.InnerText;
                                break;
                            case "dchg":
                                cDO.TrgOpt = status.InnerText;
                                break;
                            case "dupd":
                                cDO.TrgOpt = status.InnerText;
                                break;
                            case "sAddr":
                                cDO.sAddr = status.InnerText;
                                break;
                            case "valKind":
                                cDO.valKind = status.InnerText;
                                break;
                            case "type":
                                cDO.type = status.InnerText;
                                break;
                            case "count":
                                cDO.count = status.InnerText;
                                break;
                        }
                    }
                }

                cNewDOType.DAList.Add(cDO);
            }

            #endregion
            // Every DOType is kept, even one with no children. In that case the data objects that
            // use it get no attributes.
            this._ListOfDO.Add(cNewDOType);
            
        }

        /// <summary>
        /// read DAType of SCL FILE
        /// </summary>
        private void Node_DAType(XmlNode MainNode)
        {
            CDAType cNewDAType = new CDAType();
            // Only the id is kept from the DAType element, since lookups match on it. The cdc case
            // is read and discarded.
            foreach (System.Xml.XmlAttribute status in MainNode.Attributes)
            {
                switch (status.Name)
                {
                    case "id":
                        cNewDAType.ID = status.InnerText;
                        break;
                    case "cdc":
                        break;
                }
            }

            // read dadtatypes, which include only other types
            foreach (XmlNode AtriNode in MainNode.ChildNodes)
            {
                CBDA cNewBDA = new CBDA();
                // Only BDA elements become entries, so other child nodes such as comments or text
                // are not added.
                if (AtriNode.Name == "BDA")
                {
                    foreach (System.Xml.XmlAttribute status in AtriNode.Attributes)
                    {
                        switch (status.Name)
                        {
                            case "desc":
                                cNewBDA.desc = status.InnerText;
                                break;
                            case "name":
                                cNewBDA.name = status.InnerText;
                                break;
                            case "sAddr":
                                cNewBDA.sAddr = status.InnerText;
                                break;
                            case "bType":
                                cNewBDA.bType = status.InnerText;
                                break;
                            case "type":
                                cNewBDA.type = status.InnerText;
                                break;
                            case "count":
                                cNewBDA.count = status.InnerText;
                                break;
                            case "valKind":
                                cNewBDA.valKind = status.InnerText;
                                break;
                        }
                    }
                    cNewDAType.BDAList.Add(cNewBDA);
                }
            }

            this._ListOfDA.Add(cNewDAType);
        }

        /// <summary>
        /// readEnumTypesof SCL FILE
        /// </summary>
        private void SetEnumType(XmlNode MainNode)
        {
            // not important
        }

        /// <summary>
        /// Set the Init-Values for all attributes 
        /// </summary>
        private void SetAttributesInitValues()
        {
            // These names are declared outside the loops and keep their value. A DOI or child
            // element without a name attribute is looked up under the last name read before it.
            String sDataObjectName = "";
            String sDataAttributeName = "";
            CiecClassProperty cProperty;
            // Visits every registered logical node. It runs only after the whole file has been
            // parsed, so the attribute nodes it writes into already exist.
            foreach (CLNReference cNode in this._sServerNodeRefList)
            {
                foreach (XmlNode LNNode in cNode.XMLNode.ChildNodes)
                {
                    #region SetAttribute
                    // Only DOI elements directly under the LN or LN0 element are read; other
                    // children are skipped.
                    if (LNNode.Name == "DOI")
                    {
                        #region DOI
                        // Stops at the first name attribute, which is matched against the data
                        // object's Text inside this logical node.
                        foreach (System.Xml.XmlAttribute atrib in LNNode.Attributes)
                        {
                            if (atrib.Name == "name")
                            {
                                sDataObjectName = atrib.Value;
                                break;
                            }
                        }
                        foreach (XmlNode AttNode in LNNode)
                        {
                            #region search first DA-node, means DA which has a Val
                            // Text and comment nodes have null Attributes and are skipped, so only
                            // element children such as DAI are looked at.
                            if (AttNode.Attributes != null)
                            {
                                foreach (System.Xml.XmlAttribute atrib in AttNode.Attributes)
                                {
                                    if (atrib.Name == "name")
                                    {
                                        sDataAttributeName = atrib.Value;
                                        break;
                                    }
                                }
                                #region was last read node a da which has a val?
                                // Only Val elements that are direct children of the DOI's child
                                // element are read. Values nested deeper under that child are not
                                // reached.
                                foreach (XmlNode ValNode in AttNode)
                                {
                                    if (ValNode.Name == "Val")
                                    {
                                        // Every Val under the attribute is written to the same
                                        // property in turn, so the last one wins. Lookups go
                                        // to the logical node of this reference, so logical
                                        // devices with the same LN text keep their own values.
                                        cProperty = this.GetLNProperty(cNode.LogicalNode,
                                                                        sDataObjectName,
                                                                        sDataAttributeName,
                                                                        "sMonitoringInitValue");
                                        if (cProperty != null)
                                        {
                                            cProperty.gtyValue.sValue = ValNode.InnerText;
                                        }
                                    }
                                }
                                #endregion
                            }
                            #endregion
                        }
                        #endregion
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// return the first seeking LogicalNode with the serviving name (Type)
        /// </summary>
        /// <param name="slnType">name of the LogicaNodeType (like in SCL file)</param>
        /// <returns></returns>
        private ClogicalNode GetLogicalNode(String slnType, CServer cServer)
        {
            // Walks devices and then logical nodes of one server in tree order, and returns the
            // first node whose sType equals the given lnType, or null if none matches.
            foreach (ClogicalDevice cLDevice in cServer.Nodes)
            {
                foreach (ClogicalNode cLNode in cLDevice.Nodes)
                {
                    if (cLNode.sType == slnType)
                    {
                        return cLNode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// search the serviving property of a data attribute
        /// </summary>
        /// <param name="sLogicalNodeName">Name of the logical node in Cfile ("LLN0")</param>
        /// <param name="sDataObjectName">Name of the data object in Cfile ("Mod")</param>
        /// <param name="sDataAttributeName">Name of the data attribute</param>
        /// <param name="sXMLSaveName">XML save name of the property</param>
        /// <returns></returns>
        private CiecClassProperty GetProperty(String sLogicalNodeName, String sDataObjectName, String sDataAttributeName, String sXMLSaveName)
        {
            // Searches every server in the tree and matches the logical node by Text (prefix,
            // class and instance), the data object by Text and the attribute by sName. It returns
            // the first property whose XML save name matches, or null.
            foreach (CServer cServer in this.ProjectTree.Nodes)
            {
                foreach (ClogicalDevice cLDevice in cServer.Nodes)
                {
                    foreach (ClogicalNode cLNode in cLDevice.Nodes)
                    {
                        // Logical-node labels repeat across devices and servers, so this search
                        // stops in the first one the walk reaches.
                        if (cLNode.Text == sLogicalNodeName)
                        {
                            foreach (CdataObject cDataObject in cLNode.Nodes)
                            {
                                if (cDataObject.Text == sDataObjectName)
                                {
                                    foreach (CdataAttribute cDataAttribute in cDataObject.Nodes)
                                    {
                                        // Attributes without a property list are skipped, so a
                                        // name match alone does not end the search.
                                        if (cDataAttribute.sName == sDataAttributeName & cDataAttribute.lProperties != null)
                                        {
                                            foreach (CiecClassProperty cProperty in cDataAttribute.lProperties)
                                            {
                                                if (cProperty.gtyXMLSave.sName == sXMLSaveName)
                                                {
                                                    return cProperty;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// search the serviving property of a data attribute within one logical node
        /// </summary>
        private CiecClassProperty GetLNProperty(ClogicalNode cLNode, String sDataObjectName, String sDataAttributeName, String sXMLSaveName)
        {
            // Same matching as GetProperty, but only inside the given logical node. Identical
            // labels in other devices therefore cannot take the value.
            foreach (CdataObject cDataObject in cLNode.Nodes)
            {
                if (cDataObject.Text == sDataObjectName)
                {
                    foreach (CdataAttribute cDataAttribute in cDataObject.Nodes)
                    {
                        if (cDataAttribute.sName == sDataAttributeName && cDataAttribute.lProperties != null)
                        {
                            foreach (CiecClassProperty cProperty in cDataAttribute.lProperties)
                            {
                                if (cProperty.gtyXMLSave.sName == sXMLSaveName)
                                {
                                    return cProperty;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        private void SortDOI_InitValues()
        {
        }

        /// <summary>
        /// search the serviving CDataObject for acces the Properties
        /// </summary>
        /// <param name="sLogicalNode">Name of the logical node in Cfile ("LLN0")</param>
        /// <param name="sDataObject">Name of the data object in Cfile ("Mod")</param>
        /// <param name="cServer">Server to search in</param>
        /// <returns></returns>
        private CdataObject GetDataObject(String sLogicalNode, String sDataObject, CServer cServer)
        {
            // Searches one server: the logical node is matched by Text and the data object by
            // sName. SetLogicalNode sets sName and Text to the same value, so either would match.
            foreach (ClogicalDevice cLDevice in cServer.Nodes)
            {
                foreach (ClogicalNode cLNode in cLDevice.Nodes)
                {
                    if (cLNode.Text == sLogicalNode)
                    {
                        foreach (CdataObject cDataObj in cLNode.Nodes)
                        {
                            if (cDataObj.sName == sDataObject)
                            {
                                return cDataObj;
                            }
                        }
                    }
                }
            }
            return null;
        }

        #region DataSet

        /// <summary>
        /// Lädt ein DataSet aus der SCL Datei
        /// </summary>
        /// <param name="cDS">Dataset bzw. DataSet-Objekt</param>
        /// <param name="MainNode">XML-Knoten mit den Daten</param>
        public void DataSet_LoadDataFromSCL(CdataSet cDS, XmlNode MainNode)
        {
            // Every child node becomes a candidate entry, including whitespace or comment nodes.
            foreach (XmlNode AttNode in MainNode.ChildNodes)
            {
                CdataSetEntry cEntry = new CdataSetEntry();
                DataSetEntry_LoadDataFromSCL(cEntry, AttNode);

                // The entry loader sets Text only for element children with attributes, so
                // non-element children are dropped here.
                if (cEntry.Text != "" && cEntry.Text != null)

                {
                    cDS.gaDataSetEntries.Add(cEntry);
                }
            }
        }

        /// <summary>
        /// Lädt einen DataSetEntry aus der SCL Datei
        /// </summary>
        /// <param name="cDSEntry">DSEntry bzw. DataSetEntry-Objekt</param>
        /// <param name="MainNode">XML-Knoten mit den Daten</param>
        private void DataSetEntry_LoadDataFromSCL(CdataSetEntry cDSEntry, XmlNode MainNode)
        {
            // Holds an extra "$$f" suffix for MMS names, which is set only when daName ends in
            // ".f".
            String ssDataAttribut = "";
            String sTemp = string.Empty;
            // Non-element children leave the entry untouched, so its Text stays empty and the
            // caller drops it.
            if (MainNode.NodeType == XmlNodeType.Element)
            {
                if (MainNode.Attributes != null)
                {
                    foreach (System.Xml.XmlAttribute AAttri in MainNode.Attributes)
                    {
                        switch (AAttri.Name)
                        {
                            case "ldInst":
                                cDSEntry.sldInst = AAttri.InnerText;
                                break;
                            case "prefix":
                                cDSEntry.sLNPrefix = AAttri.InnerText;
                                break;
                            case "lnClass":
                                cDSEntry.sLogicalNodeName = AAttri.InnerText;
                                break;
                            case "lnInst":
                                // lnInst is kept aside and appended when the logical node name is
                                // composed after the loop.
                                sTemp = AAttri.InnerText;
                                break;
                            case "doName":
                                cDSEntry.sDataObjectName = AAttri.InnerText;
                                break;
                            case "daName":
                                {
                                    ssDataAttribut = "";
                                    cDSEntry.sDataAttrName = AAttri.InnerText;
                                    // The length check keeps Substring in range for one-character
                                    // daName values.
                                    if (cDSEntry.sDataAttrName.Length >= 2)
                                    {
                                        // Example: daName "mag.f" ends in ".f", so the MMS text
                                        // gets "$$f" appended after "mag.f".
                                        if ((cDSEntry.sDataAttrName.Substring(cDSEntry.sDataAttrName.Length - 2, 2) == ".f"))
                                        {
                                            ssDataAttribut = "$$f";
                                        }
                                    }
                                    break;
                                }
                            case "fc":
                                cDSEntry.sFunctionalConstraint = AAttri.InnerText;
                                break;
                        }
                    }
                    // Overwrites the lnClass stored above with prefix + lnClass + lnInst, the same
                    // order LNDescription uses for its labels. For example, "Q0", "XCBR" and "1"
                    // give "Q0XCBR1".
                    cDSEntry.sLogicalNodeName = cDSEntry.sLNPrefix + cDSEntry.sLogicalNodeName + sTemp;

                    cDSEntry.sLogicalDeviceName = cDSEntry.sldInst;


                    // With a daName the names reach down to the attribute. Without one they stop
                    // at the data object.
                    if (cDSEntry.sDataAttrName != "")
                    {
                        // Example: ldInst "LD0", prefix "Q0", lnClass "XCBR", lnInst "1", fc "ST",
                        // doName "Pos", daName "stVal" give "LD0/Q0XCBR1.ST.Pos.stVal". Any "$$"
                        // inside daName is replaced by ".".
                        cDSEntry.sReferenceName = cDSEntry.sLogicalDeviceName + "/" +
                            cDSEntry.sLogicalNodeName + "." + cDSEntry.sFunctionalConstraint + "." + cDSEntry.sDataObjectName +
                            "." + cDSEntry.sDataAttrName.Replace("$$", ".");
                        // Parts are joined with two dollar signs. The same example gives
                        // "Q0XCBR1$$ST$$Pos$$stVal", and daName "mag.f" ends in "mag.f$$f".
                        cDSEntry.sMMSText = cDSEntry.sLogicalNodeName + "$$" + cDSEntry.sFunctionalConstraint + "$$" + cDSEntry.sDataObjectName +
                           "$$" + cDSEntry.sDataAttrName + ssDataAttribut;
                    }
                    else
                    {
                        // Without a daName the example gives "LD0/Q0XCBR1.ST.Pos" and
                        // "Q0XCBR1$$ST$$Pos".
                        cDSEntry.sReferenceName = cDSEntry.sLogicalDeviceName + "/" +
                            cDSEntry.sLogicalNodeName + "." + cDSEntry.sFunctionalConstraint + "." + cDSEntry.sDataObjectName;
                        cDSEntry.sMMSText = cDSEntry.sLogicalNodeName + "$$" + cDSEntry.sFunctionalConstraint + "$$" + cDSEntry.sDataObjectName;
                    }

                    // The label is the reference name. DataSet_LoadDataFromSCL keeps only entries
                    // whose Text is set here.
                    cDSEntry.Text = cDSEntry.sReferenceName;

                }
            }
        }
        #endregion




    }


}
