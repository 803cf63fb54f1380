/*
 * Converts between IEC 61850 SCL XML files and a WinForms TreeView whose levels are server,
 * logical device, logical node, data object and data attribute. Reading happens in passes.
 * Communication creates the server node and collects GOOSE address profiles. IED adds the single
 * logical device and its logical nodes, and fills the global data set, report and GOOSE lists.
 * DataTypeTemplates attaches data objects and attributes by type id, and stored DOI values are
 * applied last. Saving writes Communication, IED and DataTypeTemplates in that order, because the
 * IED pass assigns the type ids and the template pass collects the structs and enums it then
 * emits. Optional private sections map IEC names to compiled variable locations taken from the
 * active application's compile context.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using System.Collections;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.Validation;
using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IEC61850Editor.Customization;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Reporting;


namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden
{
    /// <summary>
    /// Almost all state lives in fields shared by the read and write paths, and both public methods
    /// reset the fields they depend on before use. The exception is lCommProfiles, which only
    /// Node_Communication replaces. A file without a Communication section therefore hands its
    /// GOOSE blocks the profiles kept from the previous read.
    /// </summary>
    public class CsclManager
    {
        /// <summary>
        /// Created by SaveSCLFile and written to by every Create, Template and Write method below.
        /// Those methods all expect it to be open, with the right parent element started by their
        /// caller.
        /// </summary>
        private XmlTextWriter DataWriter = null;
        /// <summary>
        /// Opened in ReadSCLFile only to feed XmlDocument.Load; nothing else reads from it.
        /// </summary>
        private XmlReader DataReader = null;
        /// <summary>
        /// Fixed once by the constructor. When false, ReadSCLFile returns false and SaveSCLFile
        /// returns without writing anything.
        /// </summary>
        private bool _xGuidValid = false;
        /// <summary>
        /// Current server during a read. LNDescription also reads it to update sMaxClients when it
        /// meets a ReportControl, so it must point at the server that owns the logical nodes being
        /// parsed.
        /// </summary>
        private CServer clsServer = null;
        private ClogicalDevice clslogicalDevice = null;
        private ClogicalNode clslogicalNode = null;
        private CdataObject clsdataObject = null;
        private CdataAttribute clsdataAttribute = null;
        /// <summary>
        /// Built by Node_Communication with one entry per GSE element, then passed to
        /// CgooseBlock.LoadDataFromSCL in LNDescription. GOOSE blocks only receive their addresses
        /// when the Communication section comes before the IED section in the file.
        /// </summary>
        private List<PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.cCommunicationProfile> lCommProfiles = new List<PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.cCommunicationProfile>();
        /// <summary>
        /// The caller's tree. Reading clears and fills it; saving only reads it, apart from the
        /// instance names it stores on the nodes.
        /// </summary>
        private TreeView tvMainTreeView = null;
        /// <summary>
        /// Cursor nodes, one per tree level, each pointing at the node most recently added at that
        /// level. LNDescription adds under TreeNodeDevice, and SetLogicalNode points TreeNodeLN at
        /// each logical node it extends.
        /// </summary>
        private TreeNode TreeNodeServer = new TreeNode();
        private TreeNode TreeNodeDevice = new TreeNode();
        private TreeNode TreeNodeLN = new TreeNode();
        private TreeNode TreeNodeDO = new TreeNode();
        /// <summary>
        /// XML element of the last LDevice parsed. SetAttributes walks it after the templates are
        /// read to copy DOI values into attribute properties.
        /// </summary>
        private XmlNode GlobalDeviceNode = null;
        /// <summary>
        /// Keyed by CDC name (or attribute type for SDOs). Each value is a SortedList that maps an
        /// assigned id such as "SPS_0" to the tree object. SetDataClassInstanz fills it and
        /// TemplateDataObject writes one DOType per entry.
        /// </summary>
        private SortedList slDataObjectCounter = new SortedList();
        /// <summary>
        /// Struct descriptions that CheckTypesAndEnums met while DOTypes were written, each held
        /// once. TemplateDATypes writes them as DAType elements.
        /// </summary>
        private System.Collections.Generic.List<CXML61850Description.CdesCommonDataClass> glUsedStructList = new List<CXML61850Description.CdesCommonDataClass>();
        /// <summary>
        /// Enum type names that CheckTypesAndEnums collected, each held once. TemplateEnumTypes
        /// writes them as EnumType elements.
        /// </summary>
        private ArrayList alEnumCounter = new ArrayList();
        /// <summary>
        /// Maps a logical node's tree text to its XML element. The first element with a given text
        /// wins, and only elements with children are kept. SortDOI_InitValues uses it after the
        /// templates have built the data objects.
        /// </summary>
        private SortedList<string, XmlNode> gslDOIList = new SortedList<string, XmlNode>();
        /// <summary>
        /// DOType elements whose id matched no tree node when first read, for example an SDO type
        /// listed before its parent type. Node_DataTypeTemplates retries them once after all
        /// templates are read.
        /// </summary>
        private List<XmlNode> _lStoredCDCs = new List<XmlNode>();

        /// <summary>
        /// Looked up on every access from the primary project's active application. It throws when
        /// no context exists, so every export step that resolves variables fails until the
        /// application has been built.
        /// </summary>
        public static ICompileContext CompileContext
        {
            get
            {
                ICompileContext compileContext = SystemInstances.LanguageModelMgr.GetCompileContext(SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication);
                if (compileContext == null)
                {
                    throw new Exception(@"Compile context is null, due to an not successful build");
                }
                return compileContext;
            }
        }

        /// <summary>
        /// Only instances created with the editor's own application guid may read or write. Any
        /// other guid leaves _xGuidValid false and makes both public methods do nothing.
        /// </summary>
        public CsclManager(Guid gAppGuid)
        {
            _xGuidValid = gAppGuid == PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.C_APP_GUID;
        }

        #region Read SCL
        /// <summary>
        /// Read a ElreVia SCL file
        /// </summary>
        /// <param name="sPath">The file path to the SCL file</param>
        public bool ReadSCLFile(string sPath, ref TreeView lokalTreeView)
        {
            // Checks if the currently loaded project has a valid app guid. If not, do not read the SCD file.
            if (!_xGuidValid)
            {
                return false;
            }
            // Stored before parsing because every Node_ method adds to this tree through the
            // field, not through a parameter.
            this.tvMainTreeView = lokalTreeView;
            // Fresh model objects and lists, so nodes and stored DOType or DOI elements from a
            // previous read do not leak into this one.
            clsServer = new CServer();
            clslogicalDevice = new ClogicalDevice();
            clslogicalNode = new ClogicalNode();
            clsdataObject = new CdataObject();
            clsdataAttribute = new CdataAttribute();
            _lStoredCDCs = new List<XmlNode>();
            gslDOIList.Clear();

            try
            {
                // The whole file is loaded into an XmlDocument. Malformed XML throws here, before
                // the global lists or the tree are touched, and the generic catch below reports
                // it.
                DataReader = XmlReader.Create(sPath);
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(DataReader);
                // The global data set, GOOSE and report lists are cleared only after a successful
                // load, because LNDescription appends to them. Without clearing, reading a file
                // twice would double every block.
                PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glDataSet.Clear();
                PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glGooseBlock.Clear();
                PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glReportBlock.Clear();
                // Emptied here so that Node_IED can treat an empty tree as "no ConnectedAP has
                // created the server yet".
                tvMainTreeView.Nodes.Clear();
                // Walks the children of each top-level node, so the SCL root's sections are
                // handled in document order. Header, Substation and other sections are ignored.
                foreach (XmlNode subFilterNodes in xmlDoc.ChildNodes)
                {
                    foreach (XmlNode subNodes in subFilterNodes.ChildNodes)
                    {
                        switch (subNodes.Name)
                        {
                            case "Communication":
                                Node_Communication(subNodes);
                                break;
                            case "IED":
                                Node_IED(subNodes);
                                break;
                            case "DataTypeTemplates":
                                Node_DataTypeTemplates(subNodes);
                                break;
                        }
                    }
                }
                // Set the attribute for the Logical nodes for monotoring only.
                SetAttributes();
                // Set the init values for DOIs
                SortDOI_InitValues();
                DataReader.Close();
            }
            catch (PELTELOR.ElreVia.IEC61850Editor.Validation.TooManyDeviceException te)
            {
                // Raised by Node_IED when a Server holds more than one LDevice. The error goes to
                // the engine's message service and the read reports failure, with the tree
                // possibly left partly filled.
                PELTELOR.ElreVia.Core.SystemInstances.Engine.MessageService.Error(te.Message);
                return false;
            }
            catch (Exception)
            {
				// Any other failure, such as an unparsable hex address or a non-numeric instance,
				// ends the read with a message box. Nodes added up to that point remain in the
				// tree.
				MessageBox.Show("Error, while reading SCL file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Read the communication control Sested of the XML SCL File
        /// </summary>
        /// <param name="MainNode">The node Manager Object</param>
        private void Node_Communication(XmlNode MainNode)
        {
            // Replaced for every Communication element, so only the profiles of the last one are
            // kept.
            lCommProfiles = new List<Misc.CGlobal.cCommunicationProfile>();
            // Declared outside the loops, so a P element without a type attribute is treated as
            // having the type of the previous P element.
            string sIPType = "";
            foreach (XmlNode SubNodes in MainNode.ChildNodes)
            {
                foreach (XmlNode Meta1 in SubNodes.ChildNodes)
                {
                    if (Meta1.Name == "ConnectedAP") // Für SUB ist eine ConnectedAP pro Device
                    {
                        // Each ConnectedAP gets its own server node, built from its iedName and
                        // Address children before it is added to the tree.
                        clsServer = new CServer();
                        foreach (XmlAttribute atMeta1 in Meta1.Attributes)
                        {
                            // Sets display text, name and the sServerName property. The attribute
                            // loop stops at iedName whether or not that property exists.
                            if (atMeta1.Name == "iedName") // "name" enthält die Device_ID
                            {
                                clsServer.Text = atMeta1.Value;
                                clsServer.sName = atMeta1.Value;
                                CiecClassProperty IECTreeProperty = clsServer.lProperties.Find(delegate(CiecClassProperty x) { return x.gtyXMLSave.sName == "sServerName"; });
                                if (IECTreeProperty == null)
                                {
                                    break;
                                }
                                IECTreeProperty.gtyValue.sValue = atMeta1.Value;
                                break;
                            }
                        }
                        foreach (XmlNode Meta2 in Meta1.ChildNodes)
                        {
                            if (Meta2.Name == "Address") // "Address" ist für SUB die Erfassung der IP
                            {
                                // Each child of Address is a P element whose type attribute
                                // selects which server property receives its text.
                                foreach (XmlNode Meta3 in Meta2.ChildNodes)
                                {
                                    foreach (XmlAttribute subMeta3 in Meta3.Attributes)
                                    {
                                        if (subMeta3.Name == "type")
                                        {
                                            sIPType = subMeta3.Value;
                                            break;
                                        }
                                    }
                                    switch (sIPType)
                                    {
                                        case "IP": // IP-Adresse
                                            {
                                                CiecClassProperty IECTreeProperty = clsServer.lProperties.Find(delegate(CiecClassProperty x) { return x.gtyXMLSave.sName == "sIP"; });
                                                if (IECTreeProperty == null)
                                                {
                                                    // continue leaves the switch and moves on to the
                                                    // next P element when the server has no such
                                                    // property.
                                                    continue;
                                                }
                                                IECTreeProperty.gtyValue.sValue = Meta3.InnerText;
                                                break;
                                            }
                                        case "IP-SUBNET": // Subnetadresse
                                            {
                                                CiecClassProperty IECTreeProperty = clsServer.lProperties.Find(delegate(CiecClassProperty x) { return x.gtyXMLSave.sName == "sSubnetmask"; });
                                                if (IECTreeProperty == null)
                                                {
                                                    continue;
                                                }
                                                IECTreeProperty.gtyValue.sValue = Meta3.InnerText;
                                                break;
                                            }
                                        case "IP-GATEWAY": // GATEWAY
                                            {
                                                CiecClassProperty IECTreeProperty = clsServer.lProperties.Find(delegate(CiecClassProperty x) { return x.gtyXMLSave.sName == "sGateyway"; });
                                                if (IECTreeProperty == null)
                                                {
                                                    continue;
                                                }
                                                IECTreeProperty.gtyValue.sValue = Meta3.InnerText;
                                                break;
                                            }
                                        // Types that are not listed leave the defaults the CServer
                                        // constructor put into its properties.
                                        default: // IP-Settings not Found, Defaultvalues are Set from CServer
                                            break;
                                    }
                                }
                            }
                            else if (Meta2.Name == "GSE") // GSE = GOOSE
                            {
                                // One profile per GSE element, identified by ldInst and cbName,
                                // which LoadDataFromSCL later uses to link it to a GSEControl.
                                PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.cCommunicationProfile cCommProfile = new Misc.CGlobal.cCommunicationProfile();
                                foreach (XmlAttribute subMeta3 in Meta2.Attributes)
                                {
                                    if (subMeta3.Name == "ldInst")
                                    {
                                        cCommProfile.sInstID = subMeta3.Value;
                                    }
                                    else if (subMeta3.Name == "cbName")
                                    {
                                        cCommProfile.sCBName = subMeta3.Value;
                                    }
                                }
                                {
                                    // Defaults come from a freshly built CgooseBlock, so an
                                    // address entry missing from the file keeps the block's
                                    // default value.
                                    CgooseBlock clsGseChecker = new CgooseBlock();
                                    cCommProfile.sAPPL_ID = clsGseChecker.sAppl_ID;
                                    cCommProfile.sMAC = clsGseChecker.sMAC;
                                    cCommProfile.sVLAN_ID = clsGseChecker.sVLAN_ID;
                                    cCommProfile.sVLAN_Prio = clsGseChecker.sVLAN_Prio;
                                    foreach (XmlNode Meta3 in Meta2.ChildNodes)
                                    {
                                        if (Meta3.Name == "Address")
                                        {
                                            foreach (XmlNode subMeta3 in Meta3.ChildNodes)
                                            {
                                                foreach (XmlAttribute subMeta4 in subMeta3.Attributes)
                                                {
                                                    if (subMeta4.Name == "type" & subMeta4.Value == "VLAN-ID")
                                                    {
                                                        // VLAN-ID is hex in SCL and stored as decimal text,
                                                        // e.g. "00A" → 10 → "10". Seeing it also switches
                                                        // VLAN on. Non-hex text throws and fails the whole
                                                        // read.
                                                        cCommProfile.sVLAN_ID = Int32.Parse(subMeta3.InnerText, System.Globalization.NumberStyles.HexNumber).ToString();
                                                        cCommProfile.xEnableVLAN = true;
                                                    }
                                                    else if (subMeta4.Name == "type" & subMeta4.Value == "VLAN-PRIORITY")
                                                    {
                                                        cCommProfile.sVLAN_Prio = subMeta3.InnerText;
                                                    }
                                                    else if (subMeta4.Name == "type" & subMeta4.Value == "MAC-Address")
                                                    {
                                                        cCommProfile.sMAC = subMeta3.InnerText;
                                                    }
                                                    else if (subMeta4.Name == "type" & subMeta4.Value == "APPID")
                                                    {
                                                        // APPID is also read as hex and stored as decimal,
                                                        // e.g. "0010" → 16 → "16". CreateCommunicationGSE
                                                        // converts it back to hex on save.
                                                        cCommProfile.sAPPL_ID = Int32.Parse(subMeta3.InnerText, System.Globalization.NumberStyles.HexNumber).ToString();
                                                    }
                                                }
                                            }
                                        }
                                        else if (Meta3.Name == "MinTime")
                                        {
                                            // MinTime and MaxTime are kept as the element text,
                                            // without any unit conversion.
                                            cCommProfile.sMinTime = Meta3.InnerText;
                                        }
                                        else if (Meta3.Name == "MaxTime")
                                        {
                                            cCommProfile.sMaxTime = Meta3.InnerText;
                                        }
                                    }
                                    // Added even when the GSE has no Address child; it then
                                    // carries only the CgooseBlock defaults.
                                    lCommProfiles.Add(cCommProfile);
                                }
                            }
                        }
                        tvMainTreeView.Nodes.Add(clsServer);
                        // The cursor always points at the first server, so logical devices from
                        // the IED section go under it even when several ConnectedAP elements were
                        // read.
                        TreeNodeServer = tvMainTreeView.Nodes[0];
                    }
                }
            }
        }

        /// <summary>
        /// Read the IED control Sested of the XML SCL File
        /// </summary>
        /// <param name="MainNode">The node Manager Object</param>
        private void Node_IED(XmlNode MainNode)
        {
            foreach (XmlAttribute Wert in MainNode.Attributes)
            {
                // An IED name only creates the server when no ConnectedAP has done so. Otherwise
                // the name from Communication stays.
                if (Wert.Name == "name" && tvMainTreeView.Nodes.Count == 0)
                {
                    clsServer = new CServer();
                    clsServer.Text = Wert.Value;
                    clsServer.sName = Wert.Value;
                    CiecClassProperty IECTreeProperty = clsServer.lProperties.Find(delegate(CiecClassProperty x) { return x.gtyXMLSave.sName == "sServerName"; });
                    if (IECTreeProperty != null)
                    {
                        IECTreeProperty.gtyValue.sValue = Wert.Value;
                    }
                    tvMainTreeView.Nodes.Add(clsServer);
                    TreeNodeServer = tvMainTreeView.Nodes[0];
                }
            }
            foreach (XmlNode Wert in MainNode.ChildNodes)
            {
                switch (Wert.Name)
                {
                    case "Services":
                        break;
                    case "AccessPoint":
                        foreach (XmlNode sunWert in Wert.ChildNodes)
                        {
                            if (sunWert.Name == "Server")
                            {
                                foreach (XmlNode KnoteWert in sunWert.ChildNodes)
                                {
                                    switch (KnoteWert.Name)
                                    {
                                        case "Authentication":
                                            break;
                                        case "LDevice":
                                            {
                                                // Counts all LDevice siblings under this Server.
                                                // More than one aborts the read before any device is
                                                // added, so a second LDevice is never processed.
                                                int nCounter = 0;
                                                foreach (XmlNode nodeWert in sunWert.ChildNodes)
                                                {
                                                    if (nodeWert.Name == "LDevice")
                                                    {
                                                        nCounter++;
                                                    }
                                                }
                                                if (nCounter > 1)
                                                {
                                                    throw new TooManyDeviceException();
                                                }

                                                clslogicalDevice = new ClogicalDevice();
                                                // The first attribute in document order is used as
                                                // the instance name, so this depends on inst being
                                                // written first.
                                                clslogicalDevice.Text = KnoteWert.Attributes[0].Value;
                                                clslogicalDevice.sName = KnoteWert.Attributes[0].Value;
                                                CiecClassProperty IECTreeProperty = clslogicalDevice.lProperties.Find(delegate(CiecClassProperty x) { return x.gtyXMLSave.sName == "sDeviceName"; });
                                                if (IECTreeProperty != null)
                                                {
                                                    IECTreeProperty.gtyValue.sValue = KnoteWert.Attributes[0].Value;
                                                }
                                                // Publishes the device name globally;
                                                // WriteGooseSubscriptionInfo and WriteMapping read
                                                // it back through CGlobal.DeviceName when saving.
                                                PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.SetDeviceName(KnoteWert.Attributes[0].Value); // gsDeviceName = LD0_1, devicename als Instanz
                                                TreeNodeServer.Nodes.Add(clslogicalDevice);
                                                TreeNodeDevice = TreeNodeServer.LastNode;
                                                // Kept so SetAttributes can revisit this device's LN
                                                // elements after the templates exist.
                                                GlobalDeviceNode = KnoteWert;
                                                foreach (XmlNode Argument in KnoteWert.ChildNodes)
                                                {
                                                    // Case-insensitive match, so both LN0 and LN
                                                    // elements become logical nodes under the new
                                                    // device.
                                                    if (Argument.Name.ToLower() == "LN0".ToLower() || Argument.Name.ToLower() == "LN".ToLower())
                                                    {
                                                        LNDescription(Argument, clslogicalDevice.Text);
                                                    }
                                                }
                                                // set maxclients
                                                if (tvMainTreeView.Nodes.Count == 1)
                                                {
                                                    // The local variable shadows the field, so the
                                                    // server being parsed stays in the field. The
                                                    // property and ChangeMaxClients receive the current
                                                    // global gnMaxClients value.
                                                    CServer clsServer = (CServer)tvMainTreeView.Nodes[0];
                                                    IECTreeProperty = clsServer.lProperties.Find(delegate(CiecClassProperty x) { return x.gtyXMLSave.sName == "sMaxClients"; });
                                                    if (IECTreeProperty != null)
                                                    {
                                                        IECTreeProperty.gtyValue.sValue = PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gnMaxClients.ToString();
                                                        clsServer.ChangeMaxClients(IECTreeProperty);
                                                    }
                                                }
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Read the LogicalNode control Sested of the XML SCL File
        /// </summary>
        /// <param name="MainNode">The node Manager Object</param>
        private void LNDescription(XmlNode MainNode, string sLDName)
        {
            // Each LN or LN0 element yields a new logical node that becomes the field's current
            // node. GSEControl parsing below uses the field's current logical device.
            clslogicalNode = new ClogicalNode();
            string name = "";
            foreach (XmlAttribute Wert in MainNode.Attributes)
            {
                if (Wert.Name == "lnClass")
                {
                    clslogicalNode.sName = Wert.InnerText; // Namen ergänzen, LLN0 oder LPHD oder LD0
                }
                else if (Wert.Name == "prefix")
                {
                    name = Wert.InnerText;
                    clslogicalNode.sPraefix = Wert.InnerText;
                    if (clslogicalNode.lProperties != null)
                    {
                        CiecClassProperty IECTreeProperty = clslogicalNode.lProperties.Find(delegate(CiecClassProperty x) { return x.gtyXMLSave.sName == "sLNPraefix"; });
                        if (IECTreeProperty != null)
                        {
                            IECTreeProperty.gtyValue.sValue = Wert.InnerText;
                        }
                    }
                }
                else if (Wert.Name == "inst")
                {
                    // An empty inst leaves nInstanz at its default. Non-numeric text makes Convert
                    // throw and fails the read.
                    if (Wert.Value != "")
                    {
                        clslogicalNode.nInstanz = Convert.ToInt32(Wert.Value);
                        if (clslogicalNode.lProperties != null)
                        {
                            CiecClassProperty IECTreeProperty = clslogicalNode.lProperties.Find(delegate(CiecClassProperty x) { return x.gtyXMLSave.sName == "sLNIndex"; });
                            int nWert = clslogicalNode.nInstanz;
                            if (IECTreeProperty != null)
                            {
                                IECTreeProperty.gtyValue.sValue = nWert.ToString();
                            }
                        }
                    }
                }
                else if (Wert.Name == "lnType")
                {
                    clslogicalNode.sType = Wert.InnerText; // LN Datentyp, soll LPHD zugewiesen werden
                }
            }
            // Display text is prefix + class + instance, e.g. prefix "Q1", lnClass "XCBR", inst
            // "2" gives "Q1XCBR2". LLN0 gets no instance suffix, and its property list is dropped.
            // The save path reads the prefix property only for nodes other than LLN0, so it never
            // reaches the null list.
            clslogicalNode.Text = name + clslogicalNode.sName;
            if (clslogicalNode.sName != "LLN0")
            {
                clslogicalNode.Text += Convert.ToString(clslogicalNode.nInstanz);
            }
            else
            {
                clslogicalNode.lProperties = null;
            }
            TreeNodeDevice.Nodes.Add(clslogicalNode);
            TreeNodeLN = TreeNodeDevice.LastNode;

            //Store current node for later use
            if (MainNode.ChildNodes.Count > 0 && !gslDOIList.ContainsKey(clslogicalNode.Text))
            {
                gslDOIList.Add(clslogicalNode.Text, MainNode);
            }

            foreach (XmlNode Wert in MainNode.ChildNodes)
            {
                switch (Wert.Name)
                {
                    case "DataSet":
                        {
                            // Starts with a placeholder name from the current count, e.g.
                            // "DataSet_3", then renames it to the first attribute's text. It is
                            // parsed with the device name so its members can be resolved.
                            CdataSet CDataSet = new CdataSet("DataSet_" + PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glDataSet.Count.ToString());
                            CDataSet.Rename(Wert.Attributes[0].InnerText);
                            CDataSet.LoadDataFromSCL(Wert, sLDName);
                            PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glDataSet.Add(CDataSet);
                            break;
                        }
                    case "ReportControl":
                        {
                            CreportBlock cReportBlock = new CreportBlock("RCB");
                            cReportBlock.LoadDataFromSCL(Wert);
                            // set maxclients
                            CiecClassProperty IECTreeProperty = clsServer.lProperties.Find(delegate(CiecClassProperty x) { return x.gtyXMLSave.sName == "sMaxClients"; });
                            if (IECTreeProperty != null)
                            {
                                IECTreeProperty.gtyValue.sValue = PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gnMaxClients.ToString();
                            }
                            PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glReportBlock.Add(cReportBlock);
                            break;
                        }
                    case "GSEControl":
                        {
                            CgooseBlock clsGooseBlockRcv = new CgooseBlock();
                            // Gets the communication profiles so the GOOSE block can find its
                            // address by ldInst and cbName. This works only if Communication was
                            // parsed earlier.
                            clsGooseBlockRcv.LoadDataFromSCL(Wert, lCommProfiles, clslogicalDevice);
                            PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glGooseBlock.Add(clsGooseBlockRcv);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Read the Datatype Declarations control Sested of the XML SCL File
        /// </summary>
        /// <param name="MainNode">The node Manager Object</param>
        private void Node_DataTypeTemplates(XmlNode MainNode)
        {
            // LNodeType creates data objects and stores the DO type id in sSCLInstanz. DOType then
            // fills every node whose sSCLInstanz equals its id. A DOType that matches nothing yet,
            // for example an SDO type listed before its parent DOType, is stored for the retry
            // below.
            foreach (XmlNode Meta in MainNode)
            {
                switch (Meta.Name)
                {
                    case "LNodeType": // die Logical Device (Ggf. etwas anders machen)
                        SetLogicalNode(Meta);
                        break;
                    case "DOType": // Die Dataobject
                        SetDataObject(Meta);
                        break;
                    case "EnumType":
                        SetEnumType(Meta);
                        break;
                }
            }
            // One retry pass in stored order. The Contains guard in SetDataObject keeps these
            // nodes from being added again, so the list does not change while it is being
            // enumerated.
            foreach (XmlNode Wert in _lStoredCDCs)
            {
                SetDataObject(Wert);
            }
        }

        /// <summary>
        /// the Logical Node control sested
        /// </summary>
        /// <param name="MainNode">The node Manager Object</param>
        private void SetLogicalNode(XmlNode MainNode)
        {
            // Each DO child of the LNodeType is added to every logical node whose sType equals the
            // LNodeType id. Logical nodes that share one type each get their own CdataObject.
            foreach (XmlNode Meta in MainNode.ChildNodes)
            {
                string id = "";
                foreach (XmlAttribute Wert in MainNode.Attributes)
                {
                    if (Wert.Name == "id")
                    {
                        id = Wert.InnerText;
                    }
                }
                List<ClogicalNode> lLogicalNode = GetLogicalNode(id);
                foreach (ClogicalNode logicalNode in lLogicalNode)
                {
                    // Moves the cursor to each matching node so the new data object is added under
                    // it.
                    TreeNodeLN = logicalNode;

                    clsdataObject = new CdataObject();
                    Misc.CGlobal.stcDataObject cDataObject = new Misc.CGlobal.stcDataObject();
                    int iInstance = 0;
                    string sFullNameForData = string.Empty;
                    foreach (XmlAttribute DO_Wert in Meta.Attributes)
                    {
                        cDataObject.sAttribute = "";
                        cDataObject.sOption = "";
                        switch (DO_Wert.Name)
                        {
                            case "name":
                                {
                                    cDataObject.sName = DO_Wert.InnerText;
                                    // Do der Sortierung hinzufügen => aus slDOSort

                                    if (TreeNodeLN != null)
                                    {
                                        // Takes the first description DO whose name appears
                                        // anywhere in the SCL name, so description order decides
                                        // ties. A numeric remainder becomes the instance, e.g.
                                        // "Ind12" against "Ind" leaves "12": instance 12, full
                                        // name "Ind12", name "Ind".
                                        CXML61850Description.CdesLogicalNode cdeslogiacalNode = CXML61850Description.GetLogicalNode(((ClogicalNode)TreeNodeLN).sName);
                                        if (cdeslogiacalNode != null)
                                        {
                                            foreach (CXML61850Description.CdesDataObject dataObject in cdeslogiacalNode.DataObjects)
                                            {
                                                if (cDataObject.sName.Contains(dataObject.Name))
                                                {
                                                    string sTmpInstance = cDataObject.sName.Replace(dataObject.Name, string.Empty);
                                                    cDataObject.nSortIx = dataObject.Index;
                                                    cDataObject.sOption = dataObject.Option;
                                                    if (PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.IsNumeric(sTmpInstance))
                                                    {
                                                        iInstance = Convert.ToInt32(sTmpInstance);
                                                        sFullNameForData = cDataObject.sName;
                                                        cDataObject.sName = dataObject.Name;
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case "type":
                                {
                                    // The DOType id is stored here so SetDataObject can find this
                                    // object by id.
                                    clsdataObject.sSCLInstanz = DO_Wert.InnerText; // SCLInstanz wird zugewiesen
                                }
                                break;

                            default:
                                break;
                        }
                    }

                    if (TreeNodeLN != null)
                    {
                        clsdataObject.SetNewDataObject(cDataObject, false, false);
                        // Instance and full name are only set when a numeric suffix was split off.
                        // Otherwise GetDataObject falls back to sName when sFullName is empty.
                        if (!string.IsNullOrEmpty(sFullNameForData))
                        {
                            clsdataObject.nInstanz = iInstance;
                            clsdataObject.sFullName = sFullNameForData;
                        }
                        TreeNodeLN.Nodes.Add(clsdataObject);
                        TreeNodeDO = TreeNodeLN.LastNode;
                    }
                }
            }
        }

        /// <summary>
        /// the Data Object control sested
        /// </summary>
        /// <param name="MainNode">The node Manager Object</param>
        private void SetDataObject(XmlNode MainNode)
        {
            string cdcValue = "";
            string idValue = "";
            foreach (XmlAttribute Wert in MainNode.Attributes)
            {
                switch (Wert.Name)
                {
                    case "cdc":
                        cdcValue = Wert.InnerText;
                        break;
                    case "id":
                        idValue = Wert.InnerText;
                        break;
                    case "iedType":
                    default:
                        break;
                }
            }
           // Searches only the current device, recursively, so both data objects and SDO attribute
           // nodes carrying this id are filled.
           List<TreeNode> lDOs = Get_DataObject(TreeNodeDevice.Nodes, idValue);
           // No match yet: remember the element for the retry pass in Node_DataTypeTemplates.
           if (lDOs.Count == 0 && !_lStoredCDCs.Contains(MainNode))
           {
               _lStoredCDCs.Add(MainNode);
           }
           foreach (TreeNode dataObject in lDOs)
           {
               if (dataObject == null)
               {
                   if (!_lStoredCDCs.Contains(MainNode))
                   {
                       _lStoredCDCs.Add(MainNode);
                   }
               }
               else
               {
                   if (dataObject is CdataObject)
                   {
                       ((CdataObject)dataObject).sCDC = cdcValue;
                   }
                   // Existing children are cleared first, so applying the same DOType again
                   // rebuilds the attributes instead of duplicating them.
                   dataObject.Nodes.Clear(); // Löschen der alten DA (Ggf. rechtzeitiger Konzpierung)
                   foreach (XmlNode DA in MainNode.ChildNodes)
                   {
                       clsdataAttribute = new CdataAttribute();
                       string name = "";
                       string bType = "";
                       string fc = "";
                       string sTypeValue = string.Empty; // value des Attributes Type
                       string sCount = string.Empty;
                       foreach (XmlAttribute Wert in DA.Attributes)
                       {
                           switch (Wert.Name)
                           {
                               case "name":
                                   name = Wert.InnerText;
                                   break;
                               case "fc":
                                   fc = Wert.InnerText;
                                   break;
                               case "bType":
                                   bType = Wert.InnerText;
                                   break;
                               case "type":
                                   // Only SDO types are recorded. A DA's type refers to a DAType
                                   // or EnumType, which the reader does not build.
                                   if (DA.Name == "SDO")
                                   {
                                       sTypeValue = Wert.InnerText;

                                   }
                                   break;
                               case "count":
                                   sCount = Wert.InnerText;
                                   break;
                               default:
                                   break;
                           }
                       }
                       // The CDC description decides how a DA is set up. A DA whose name the
                       // description lists gets the description's FC, types, options, access and
                       // initial value, together with the owning object's alt-type flag.
                       CXML61850Description.CdesCommonDataClass cdesCommonDataClass = CXML61850Description.GetCDC(cdcValue);
                       bool xCreated = false;
                       foreach (CXML61850Description.CdesDataAttribute dataAttribute in cdesCommonDataClass.Attributes)
                       {
                           if (dataAttribute.Name == name)
                           {
                               bool xAltTypeEnable = false;
                               if (dataObject is CdataObject)
                               {
                                   xAltTypeEnable = ((CdataObject)dataObject).xAltTypeEnable;                               
                               }
                               clsdataAttribute.SetNewAttribute(name, dataAttribute.FC, dataAttribute.AttributeType, dataAttribute.AttributeAltType, dataAttribute.Option, (int)dataAttribute.ValueAccess, dataAttribute.TriggerOption, dataAttribute.AccessTypInfo, xAltTypeEnable, dataAttribute.InitValue);
                               if (!string.IsNullOrEmpty(sCount))
                               {
                                   // A count attribute turns the attribute into an array of child
                                   // elements when its type allows it; see AddArray.
                                   AddArray(sCount, clsdataAttribute);
                               }
                               xCreated = true;
                               break;
                           }
                       }
                       // For attributes the description knows, this runs after SetNewAttribute.
                       // For the others it runs before the fallback SetNewAttribute below.
                       clsdataAttribute.ReadPropertiesFromScl(DA);                     
                       if (!xCreated)
                       {
                           //Attribute is CDC specific and not (yet) known by the engieering.
                           clsdataAttribute.SetNewAttribute(name, fc, bType, string.Empty, string.Empty, 0, string.Empty, string.Empty, false, string.Empty);
                       }
                       if (!string.IsNullOrEmpty(sTypeValue))
                       {
                           // Gives the SDO node the id of its DOType, so a later or retried DOType
                           // with that id fills its children.
                           clsdataAttribute.sSCLInstanz = sTypeValue;
                       }
                       dataObject.Nodes.Add(clsdataAttribute);
                   }
               }
           }
        }

        /// <summary>
        /// Add some Emchaniesm for generation & Count
        /// </summary>
        /// <param name="sArrayCount">the Count from Datatype <b>Not from User</b></param>
        /// <param name="cParent">The Parent Object <b>Not the Global Parent</b></param>
        private void AddArray(string sArrayCount, CdataAttribute cParent)
        {
            // The count must parse and lie between 1 and 32. Out of range shows an error and adds
            // nothing; non-numeric text is ignored silently.
            int i = 0;
            try
            {
                i = Convert.ToInt32(sArrayCount);
                if (i > 32 || i < 1)
                {
                    MessageBox.Show("array is limited to " + 32.ToString(), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            catch
            {
                return;
            }
            // Only types whose first type attribute is ARRAY (case-insensitive) and that have at
            // least two type attributes are expanded. Others keep their children.
            if (cParent.aTypeAttributes.Length >= 2)
            {
                if (cParent.aTypeAttributes[0].ToUpper() == "ARRAY".ToUpper())
                {
                    cParent.Nodes.Clear(); // Löschen, weil bei der Creation von einem Node bzw DataObject etwas erstellt wurde.
                    // Builds one child per index that copies the parent's settings with value
                    // access 3, e.g. count "3" on "Val" gives "Val[0]", "Val[1]", "Val[2]".
                    for (int j = 0; j < i; j++)
                    {
                        CdataAttribute sdfsdf = new CdataAttribute();
                        sdfsdf.SetNewAttribute(cParent.sName + "[" + j.ToString() + "]", cParent.sFC, cParent.sType, cParent.sAltType, cParent.sOption, 3, cParent.sTrgOpt, cParent.sAccess, cParent.xAltTypeEnable, cParent.sIntValue);
                        cParent.Nodes.Add(sdfsdf);
                    }
                }
            }
        }

        /// <summary>
        /// Enum Type controlated Sested
        /// </summary>
        /// <param name="MainNode">The node Manager Object</param>
        private void SetEnumType(XmlNode MainNode)
        {
            // nothing to do
        }

        /// <summary>
        /// Get a Dataobject from TreeView
        /// </summary>
        /// <param name="lTreeNodes">Source Collection</param>
        /// <param name="sCurrentDOInstanzName">the DO SCL Instance Name</param>
        /// <returns>the Instance of the Matching Dataobject</returns>
        private List<TreeNode> Get_DataObject(TreeNodeCollection lTreeNodes, string sCurrentDOInstanzName)
        {
            // Depth-first search in tree order. A matching node is returned without searching its
            // own children, while non-matching nodes are searched further.
            List<TreeNode> lDOs = new List<TreeNode>();
            foreach (TreeNode DOvorher in lTreeNodes)
            {
                if (DOvorher is CdataObject && ((CdataObject)DOvorher).sSCLInstanz == sCurrentDOInstanzName || DOvorher is CdataAttribute && ((CdataAttribute)DOvorher).sSCLInstanz == sCurrentDOInstanzName)
                {
                    lDOs.Add(DOvorher);
                }
                else if (DOvorher.Nodes.Count > 0)
                {
                    lDOs.AddRange(Get_DataObject(DOvorher.Nodes, sCurrentDOInstanzName));
                }
            }
            return lDOs;
        }

        private void SetAttributes()
        {
            // Declared outside the loops, so a DOI or DAI without a name attribute uses the name
            // of the one before it.
            string sDOIName = "";
            string sDAIName = "";
            foreach (XmlNode Argument in GlobalDeviceNode)
            {
                if (Argument.Name.ToLower() == "LN0".ToLower() || Argument.Name.ToLower() == "LN".ToLower()) // LN0
                {
                    // Builds lnClass + inst, e.g. "GGIO" + "1" = "GGIO1", without the prefix.
                    // GetProperty compares it with node text, which includes the prefix, so values
                    // of prefixed nodes are not found here. LLN0 with an empty inst matches
                    // "LLN0".
                    string sLNName = "";
                    foreach (XmlAttribute DOWert in Argument.Attributes)
                    {
                        if (DOWert.Name == "lnClass")
                        {
                            sLNName += DOWert.Value;
                        }
                        else if (DOWert.Name == "inst")
                        {
                            sLNName += DOWert.Value;
                        }
                    }
                    foreach (XmlNode DOnodes in Argument)
                    {
                        if (DOnodes.Name == "DOI")
                        {
                            foreach (XmlAttribute DOWert in DOnodes.Attributes)
                            {
                                if (DOWert.Name == "name")
                                {
                                    sDOIName = DOWert.Value;
                                    break;
                                }
                            }
                            // Only Val elements directly under a child of the DOI are used. Values
                            // nested in SDI elements are not applied here.
                            foreach (XmlNode DAnodes in DOnodes)
                            {
                                foreach (XmlAttribute DAWert in DAnodes.Attributes)
                                {
                                    if (DAWert.Name == "name")
                                    {
                                        sDAIName = DAWert.Value;
                                        break;
                                    }
                                }
                                foreach (XmlNode Valuenodes in DAnodes)
                                {
                                    if (Valuenodes.Name == "Val")
                                    {
                                        // The Val text becomes the attribute's
                                        // sMonitoringInitValue, which SetAttributeDAI and
                                        // CheckAttributeToWrite use when saving.
                                        CiecClassProperty IECTreeProperty = GetProperty(sLNName, sDOIName, sDAIName, "sMonitoringInitValue");
                                        if (IECTreeProperty != null)
                                        {
                                            IECTreeProperty.gtyValue.sValue = Valuenodes.InnerText;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects logical nodes across all devices of the current server whose type equals the
        /// LNodeType id; the list is empty when none match.
        /// </summary>
        private List<ClogicalNode> GetLogicalNode(string slnType)
        {
            List<ClogicalNode> lLogicalNodeType = new List<ClogicalNode>();
            foreach (TreeNode tnServer in TreeNodeServer.Nodes)
            {
                foreach (ClogicalNode Node in tnServer.Nodes)
                {
                    if (Node.sType == slnType)
                    {
                        lLogicalNodeType.Add(Node);
                    }
                }
            }
            return lLogicalNodeType;
        }
        /// <summary>
        /// Searches every server for an exact match on node text, data object text, attribute name
        /// and property name, and returns the first hit or null.
        /// </summary>
        private CiecClassProperty GetProperty(string sLogicalNodeName, string sDataObjectName, string sDataAttributeName, string sXMLSaveName)
        {
            foreach (TreeNode tnServer in tvMainTreeView.Nodes)
            {
                foreach (TreeNode tnLogicalDevice in ((CServer)tnServer).Nodes)
                {
                    foreach (ClogicalNode Node in tnLogicalDevice.Nodes)
                    {
                        if (Node.Text == sLogicalNodeName)
                        {
                            foreach (CdataObject DataObjectNode in Node.Nodes)
                            {
                                if (DataObjectNode.Text == sDataObjectName)
                                {
                                    foreach (CdataAttribute DataAttributeNode in DataObjectNode.Nodes)
                                    {
                                        if (DataAttributeNode.sName == sDataAttributeName & DataAttributeNode.lProperties != null)
                                        {
                                            foreach (CiecClassProperty PropertyNode in DataAttributeNode.lProperties)
                                            {
                                                if (PropertyNode.gtyXMLSave.sName == sXMLSaveName)
                                                {
                                                    return PropertyNode;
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
        /// Load the init values of the stored DOIs into the Dataobjects
        /// </summary>
        private void SortDOI_InitValues()
        {
            // For each stored LN element, the loop runs once per device under the current server.
            // GetDataObject searches all devices itself, so each DOI is applied once per device.
            foreach (KeyValuePair<string, XmlNode> Argument in gslDOIList)
            {
                foreach (TreeNode Server in TreeNodeServer.Nodes)
                {
                    ClogicalDevice logicalDevice = (ClogicalDevice)Server;
                    foreach (XmlNode DOnode in Argument.Value)
                    {
                        if (DOnode.Name == "DOI")
                        {
                            XmlNode attributeName = DOnode.Attributes.GetNamedItem("name");
                            if (attributeName != null)
                            {
                                // Finds the data object by logical node text and DOI name, then
                                // lets it read its own values from the DOI element.
                                CdataObject dataObject = GetDataObject(Argument.Key, attributeName.InnerText);
                                if (dataObject != null)
                                {
                                    dataObject.LoadDataFromSCL(DOnode);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first data object whose full name matches, or whose plain name matches when
        /// it has no full name. Null when none match.
        /// </summary>
        private CdataObject GetDataObject(string sLogicalNode, string sDataObject)
        {
            foreach (TreeNode Server in TreeNodeServer.Nodes)
            {
                foreach (ClogicalNode LogicalNode in Server.Nodes)
                {
                    if (LogicalNode.Text == sLogicalNode)
                    {
                        foreach (CdataObject DataObject in LogicalNode.Nodes)
                        {
                            if (DataObject.sFullName == sDataObject || (string.IsNullOrEmpty(DataObject.sFullName) && DataObject.sName == sDataObject))
                            {
                                return DataObject;
                            }

                        }
                    }
                }
            }
            return null;
        }
        #endregion

        #region Save SCL
        /// <summary>
        /// Writes the current IEC 61850 configuration from TVIEC3S_IEDServerTree to the SCL-file.
        /// </summary>
        /// <param name="sPath">Path of the SCL-file.</param>
        public void SaveSCLFile(string sPath, TreeView lokalTreeView)
        {
            try
            {
                // Nothing is written, and no file is created, when the guid is invalid or the
                // first server has no devices.
                if (!_xGuidValid || lokalTreeView.Nodes[0].Nodes.Count == 0)
                {
                    return;
                }
                // The last three characters, compared case-insensitively, decide whether a
                // Substation section is written, e.g. "x.SCD" → true.
                bool xSCD = (sPath.Substring(sPath.Length - 3, 3).ToLower() == "scd") ? true : false;
                XmlWriterSettings writerSettings = new XmlWriterSettings();
                this.tvMainTreeView = lokalTreeView;
                // Fresh counters and lists, so instance ids restart at "_0" and only the types
                // used in this save are emitted.
                clsServer = new CServer();
                clslogicalDevice = new ClogicalDevice();
                clslogicalNode = new ClogicalNode();
                clsdataObject = new CdataObject();
                clsdataAttribute = new CdataAttribute();
                slDataObjectCounter = new SortedList();
                glUsedStructList = new List<CXML61850Description.CdesCommonDataClass>();
                alEnumCounter = new ArrayList();
                writerSettings.Indent = true;
                writerSettings.Encoding = Encoding.UTF8;
                // Creates or overwrites the file at sPath as UTF-8 with indentation.
                DataWriter = new XmlTextWriter(sPath, Encoding.UTF8);
                DataWriter.Formatting = Formatting.Indented;
                DataWriter.WriteStartDocument();
                DataWriter.WriteStartElement("SCL");

                // The customization adds the prefixed namespace that WriteMapping and
                // WriteGooseSubscriptionInfo use in their element names. Both are called only
                // under the same check.
                if (CustomizationHelper.IsVeltebexCustomizationLoaded())
                {
                    DataWriter.WriteAttributeString("xmlns", "ealtus", null, "http://vendor.example/61850");
                    DataWriter.WriteAttributeString("xmlns", null, "http://www.iec.ch/61850/2003/SCL");
                }
                else
                {
                    DataWriter.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
                    DataWriter.WriteAttributeString("xmlns", null, "http://www.iec.ch/61850/2003/SCL");
                }

                DataWriter.WriteStartElement("Header");
                // An attribute left open by WriteStartAttribute is closed by the writer when the
                // next attribute or the element end is written; later code relies on this
                // throughout.
                DataWriter.WriteStartAttribute("id");
                DataWriter.WriteValue(lokalTreeView.Nodes[0].Text);
                DataWriter.WriteStartAttribute("nameStructure");
                DataWriter.WriteValue("IEDName");
                DataWriter.WriteEndElement();
                // The comment carries the vendor text from CGlobal and the local save time.
                DataWriter.WriteComment("Create on "
                    + PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gsVendor
                    + " Configurator Version " + "V2.0.0"
                    + " at " + DateTime.Now.ToString());

                if (xSCD)
                {
                    // A fixed single station, voltage level and bay skeleton, written for SCD
                    // files only.
                    DataWriter.WriteStartElement("Substation");
                    DataWriter.WriteStartAttribute("name");
                    DataWriter.WriteValue("IEC61850-Station");
                    DataWriter.WriteStartElement("VoltageLevel");
                    DataWriter.WriteStartAttribute("name");
                    DataWriter.WriteValue("VoltageLevel1");
                    DataWriter.WriteStartElement("Bay");
                    DataWriter.WriteStartAttribute("name");
                    DataWriter.WriteValue("Bay1");
                    DataWriter.WriteEndElement();
                    DataWriter.WriteEndElement();
                    DataWriter.WriteEndElement();
                }
                if (tvMainTreeView.Nodes.Count >= 0)
                {
                    // Copies the first server's sMaxClients into the global before the sections
                    // are written. Non-numeric text throws here and aborts the save.
                    foreach (CiecClassProperty listProperty in ((CServer)tvMainTreeView.Nodes[0]).lProperties)
                    {
                        if (listProperty.gtyXMLSave.sName == "sMaxClients")
                        {
                            PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gnMaxClients = Convert.ToInt32(listProperty.gtyValue.sValue);
                        }
                    }
                }
                // This order is required. CreateIEDNode assigns the instance ids and
                // slDataObjectCounter entries that CreateTemplateNodes writes out.
                CreateCommunication();
                CreateIEDNode();
                CreateTemplateNodes();
                DataWriter.WriteEndElement();
                DataWriter.Close();
            }
            catch (Exception e)
            {
                // On failure the partly written file is flushed and closed, so it stays on disk,
                // and the exception goes to the caller.
                DataWriter.Flush();
                DataWriter.Close();
                throw e;
            }
        }

        /// <summary>
        /// Base type is the numeric value of the compiled type's class. Size is bytes × 8, e.g. 4
        /// bytes → 32 bits. Offset is the variable's data location offset.
        /// </summary>
        private static void GetOffsetSizeAndBaseType(IVariable variable, IScope scope, out int nOffset, out int nSizeInBits, out int baseType)
        {
            TypeClass baseTypeClass = (variable.CompiledType as IType).Class;
            baseType = (int)baseTypeClass;
            int nSizeInBytes = variable.CompiledType.Size(scope);
            nSizeInBits = nSizeInBytes * 8;            
            nOffset = (variable as IVariable).DataLocation.Offset;
        }               

        private ISignature FindSignatureByName(string sName, ISignature[] signatures)
        {
            foreach (ISignature signature in signatures)
            {
                if (signature.Name.Equals(sName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return signature;
                }
            }
            return null;
        }

        private IVariable GetVariableFromSignature(string sVarName, ISignature signature)
        {
            return signature.All.FirstOrDefault(x => x.OrgName == sVarName);
        }

        /// <summary>
        /// Case-insensitive id comparison across all open projects; returns null when none matches.
        /// </summary>
        internal static IProject GetProjectByLibraryId(string stLibraryId)
        {
            foreach (IProject proj in SystemInstances.Engine.Projects.Projects)
            {
                if (String.Compare(proj.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return proj;
                }
            }
            return null;
        }

        #region Create SCL

        /// <summary>
        /// Create the Header Communication Block of the SCL File
        /// </summary>
        private void CreateCommunication()
        {
            DataWriter.WriteStartElement("Communication");
            
            // One SubNetwork named "node" holds the access points of all servers.
            DataWriter.WriteStartElement("SubNetwork");
            DataWriter.WriteStartAttribute("name");
            DataWriter.WriteValue("node");
            DataWriter.WriteEndAttribute();

            CreateCommunicationAP();

            // With one server in the tree, the SubNetwork opened above is closed by the last
            // WriteEndElement in CreateCommunicationAP, so this call closes Communication.
            DataWriter.WriteEndElement();
        }

        /// <summary>
        /// Create the AccesPoint Block of the SCL File
        /// </summary>
        private void CreateCommunicationAP()
        {
            foreach (CServer clsServer in tvMainTreeView.Nodes)
            {
                // Only the first logical device of each server is used; its name becomes the
                // ldInst of every GSE entry below.
                ClogicalDevice clsclogicalDevice = (ClogicalDevice)clsServer.Nodes[0];
                DataWriter.WriteStartElement("ConnectedAP");
                DataWriter.WriteStartAttribute("iedName");
                DataWriter.WriteValue(clsServer.Text);
                DataWriter.WriteStartAttribute("apName");
                // "W1" must match the AccessPoint name written by CreateIEDNodeAccessPoint.
                DataWriter.WriteValue("W1");
                DataWriter.WriteStartElement("Address");

                CreateCommunicationAPAdresse(clsServer);
                DataWriter.WriteEndElement();

                // Every global GOOSE block is offered here; CreateCommunicationGSE skips the
                // subscriber blocks.
                foreach (CgooseBlock clsExpGooseBlock in PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glGooseBlock)
                {
                    CreateCommunicationGSE(clsExpGooseBlock, clsclogicalDevice);
                }
                DataWriter.WriteEndElement();
                DataWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Create the Address control for a Communication node of the XML SCL File
        /// </summary>
        /// <param name="Server">The Manager Object</param>
        private void CreateCommunicationAPAdresse(CServer Server)
        {
            string ip = "", subnetmask = "", gateway = "";
            // Missing properties leave the matching P element with empty text.
            foreach (CiecClassProperty IECTreeProp in Server.lProperties)
            {
                if (IECTreeProp.gtyXMLSave.sName == "sIP")
                {
                    ip = IECTreeProp.gtyValue.sValue;
                }
                else if (IECTreeProp.gtyXMLSave.sName == "sSubnetmask")
                {
                    subnetmask = IECTreeProp.gtyValue.sValue;
                }
                else if (IECTreeProp.gtyXMLSave.sName == "sGateyway")
                {
                    gateway = IECTreeProp.gtyValue.sValue;
                }
            }

            DataWriter.WriteStartElement("P");
            DataWriter.WriteStartAttribute("type");
            DataWriter.WriteValue("IP");
            DataWriter.WriteEndAttribute();
            DataWriter.WriteString(ip);
            DataWriter.WriteEndElement();

            DataWriter.WriteStartElement("P");
            DataWriter.WriteStartAttribute("type");
            DataWriter.WriteValue("IP-SUBNET");
            DataWriter.WriteEndAttribute();
            DataWriter.WriteString(subnetmask);
            DataWriter.WriteEndElement();

            DataWriter.WriteStartElement("P");
            DataWriter.WriteStartAttribute("type");
            DataWriter.WriteValue("IP-GATEWAY");
            DataWriter.WriteEndAttribute();
            DataWriter.WriteString(gateway);
            DataWriter.WriteEndElement();

            // For Compatibility reasons set to default

            DataWriter.WriteStartElement("P");
            DataWriter.WriteStartAttribute("type");
            DataWriter.WriteValue("OSI-AP-Title");
            DataWriter.WriteEndAttribute();
            // The OSI entries are fixed constants that do not depend on the tree.
            DataWriter.WriteString("1,1,1,999,1");
            DataWriter.WriteEndElement();

            DataWriter.WriteStartElement("P");
            DataWriter.WriteStartAttribute("type");
            DataWriter.WriteValue("OSI-AE-Qualifier");
            DataWriter.WriteEndAttribute();
            DataWriter.WriteString("12");
            DataWriter.WriteEndElement();

            DataWriter.WriteStartElement("P");
            DataWriter.WriteStartAttribute("type");
            DataWriter.WriteValue("OSI-PSEL");
            DataWriter.WriteEndAttribute();
            DataWriter.WriteString("00000001");
            DataWriter.WriteEndElement();

            DataWriter.WriteStartElement("P");
            DataWriter.WriteStartAttribute("type");
            DataWriter.WriteValue("OSI-SSEL");
            DataWriter.WriteEndAttribute();
            DataWriter.WriteString("0001");
            DataWriter.WriteEndElement();

            DataWriter.WriteStartElement("P");
            DataWriter.WriteStartAttribute("type");
            DataWriter.WriteValue("OSI-TSEL");
            DataWriter.WriteEndAttribute();
            DataWriter.WriteString("0001");
            DataWriter.WriteEndElement();
        }

        /// <summary>
        /// Create the GSE control for a Communication node of the XML SCL File
        /// </summary>
        /// <param name="clsGooseBlock">The GOOSE block</param>
        private void CreateCommunicationGSE(CgooseBlock clsGooseBlock, ClogicalDevice cLD)
        {
            // Only published GOOSE blocks get a GSE address; subscriptions are written in the
            // private section instead.
            if (!clsGooseBlock.xSubscriber)
            {
                DataWriter.WriteStartElement("GSE");
                DataWriter.WriteStartAttribute("ldInst");
                DataWriter.WriteValue(cLD.sName);
                DataWriter.WriteStartAttribute("cbName");
                DataWriter.WriteValue(clsGooseBlock.sName);
                DataWriter.WriteEndAttribute(); // attribute cbName is closed
                DataWriter.WriteStartElement("Address");

                DataWriter.WriteStartElement("P");
                DataWriter.WriteStartAttribute("type");
                DataWriter.WriteValue("VLAN-ID");
                DataWriter.WriteEndAttribute();
                if (clsGooseBlock.xVLANActive)
                {
                    // The stored decimal VLAN id is written as hex padded to three digits, e.g.
                    // "10" → "A" → "00A". An inactive VLAN always gives "000".
                    DataWriter.WriteString(GetString_Lenght3(Convert.ToInt32(clsGooseBlock.sVLAN_ID).ToString("X"))); // VLAN-ID is written in hex
                }
                else
                {
                    DataWriter.WriteString("000");
                }
                DataWriter.WriteEndElement();

                DataWriter.WriteStartElement("P");
                DataWriter.WriteStartAttribute("type");
                DataWriter.WriteValue("VLAN-PRIORITY");
                DataWriter.WriteEndAttribute();
                DataWriter.WriteString(clsGooseBlock.sVLAN_Prio);
                DataWriter.WriteEndElement();

                DataWriter.WriteStartElement("P");
                DataWriter.WriteStartAttribute("type");
                DataWriter.WriteValue("MAC-Address");
                DataWriter.WriteEndAttribute();
                DataWriter.WriteString(clsGooseBlock.sMAC);
                DataWriter.WriteEndElement();

                DataWriter.WriteStartElement("P");
                DataWriter.WriteStartAttribute("type");
                DataWriter.WriteValue("APPID");
                DataWriter.WriteEndAttribute();
                // Decimal to hex padded to four digits, e.g. "16" → "10" → "0010". Non-numeric
                // text throws and aborts the save.
                DataWriter.WriteString(GetString_Lenght4(Convert.ToInt32(clsGooseBlock.sAppl_ID).ToString("X"))); // AppID wird in hex geschrieben
                DataWriter.WriteEndElement();


                DataWriter.WriteEndElement(); // Address

                // Times are written as stored, declared in milliseconds through unit "s" and
                // multiplier "m".
                DataWriter.WriteStartElement("MinTime");
                DataWriter.WriteStartAttribute("unit");
                DataWriter.WriteValue("s");
                DataWriter.WriteStartAttribute("multiplier");
                DataWriter.WriteValue("m");
                DataWriter.WriteEndAttribute();
                DataWriter.WriteString(clsGooseBlock.sMinTime);
                DataWriter.WriteEndElement();

                DataWriter.WriteStartElement("MaxTime");
                DataWriter.WriteStartAttribute("unit");
                DataWriter.WriteValue("s");
                DataWriter.WriteStartAttribute("multiplier");
                DataWriter.WriteValue("m");
                DataWriter.WriteEndAttribute();
                DataWriter.WriteString(clsGooseBlock.sMaxTime);
                DataWriter.WriteEndElement();
                DataWriter.WriteEndElement(); // GSE is closed
            }
        }

        /// <summary>
        /// Create the IEDName Block of the SCL File
        /// </summary>
        private void CreateIEDNode()
        {
            CServer Server = (CServer)tvMainTreeView.Nodes[0];
            // No IED element is written when the first server has no logical device. Only the
            // first server is ever written.
            if (Server.Nodes.Count >= 1)
            {
                ClogicalDevice Device = (ClogicalDevice)Server.Nodes[0];
                DataWriter.WriteStartElement("IED");        // element IED is started
                DataWriter.WriteStartAttribute("name");     // attribut name is started
                DataWriter.WriteValue(Server.Text);         // attribut name is set to Server.Text
                DataWriter.WriteStartAttribute("type");     // attribut type is started
                DataWriter.WriteValue("Node Application");  // attribut type is set to Node Application
                DataWriter.WriteStartAttribute("manufacturer"); // attribut manufacturer is started
                DataWriter.WriteValue("Example Automation Ltd");  // attribut manufacturer is set to manufacturer
                DataWriter.WriteStartAttribute("configVersion");    // attribut configVersion is started
                DataWriter.WriteValue("0.0.1");                 // attribut configVersion is set to configVersion
                DataWriter.WriteEndAttribute();                 // attribute are closed

                CreateIEDNodeServices();

                CreateIEDNodeAccessPoint();

                DataWriter.WriteEndElement();       // element IED is closed
            }
        }

        /// <summary>
        /// Create the SCL File Header
        /// </summary>
        private void CreateIEDNodeServices()
        {
            // A fixed list of service capabilities. Only the GOOSE maximum comes from the loaded
            // description; every other value is a constant.
            DataWriter.WriteStartElement("Services");
            DataWriter.WriteStartElement("DynAssociation");
            DataWriter.WriteString("");
            DataWriter.WriteEndElement();
            DataWriter.WriteStartElement("GetDirectory");
            DataWriter.WriteString("");
            DataWriter.WriteEndElement();
            DataWriter.WriteStartElement("GetDataObjectDefinition");
            DataWriter.WriteString("");
            DataWriter.WriteEndElement();
            DataWriter.WriteStartElement("GetDataSetValue");
            DataWriter.WriteString("");
            DataWriter.WriteEndElement();
            DataWriter.WriteStartElement("SetDataSetValue");
            DataWriter.WriteString("");
            DataWriter.WriteEndElement();
            DataWriter.WriteStartElement("DataSetDirectory");
            DataWriter.WriteString("");
            DataWriter.WriteEndElement();
            DataWriter.WriteStartElement("ConfDataSet");
            DataWriter.WriteStartAttribute("max");
            DataWriter.WriteValue(100.ToString()); // element ConfDataSet is set to max 100
            DataWriter.WriteStartAttribute("maxAttributes");
            DataWriter.WriteValue(300.ToString()); // element ConfDataSet is set to maxAttributes 300
            DataWriter.WriteString("");
            DataWriter.WriteEndElement();
            DataWriter.WriteStartElement("ReadWrite");
            DataWriter.WriteString("");
            DataWriter.WriteEndElement();
            DataWriter.WriteStartElement("ConfReportControl");
            DataWriter.WriteStartAttribute("max");
            DataWriter.WriteValue("100"); // element ConfReportControl is set to max 100            
            DataWriter.WriteString("");
            DataWriter.WriteEndElement();
            DataWriter.WriteStartElement("GetCBValues");
            DataWriter.WriteString("");
            DataWriter.WriteEndElement();
            DataWriter.WriteStartElement("ReportSettings");
            DataWriter.WriteStartAttribute("cbName");
            DataWriter.WriteValue("Conf");
            DataWriter.WriteStartAttribute("datSet");
            DataWriter.WriteValue("Conf");
            DataWriter.WriteStartAttribute("rptID");
            DataWriter.WriteValue("Dyn");
            DataWriter.WriteStartAttribute("optFields");
            DataWriter.WriteValue("Dyn");
            DataWriter.WriteStartAttribute("bufTime");
            DataWriter.WriteValue("Dyn"); // element ReportSettings is set to dynamic values
            DataWriter.WriteStartAttribute("trgOps");
            DataWriter.WriteValue("Dyn");
            DataWriter.WriteStartAttribute("intgPd");
            DataWriter.WriteValue("Dyn");
            DataWriter.WriteString("");
            DataWriter.WriteEndElement();
            DataWriter.WriteStartElement("ConfLNs");
            DataWriter.WriteStartAttribute("fixPrefix");
            DataWriter.WriteValue("true");
            DataWriter.WriteStartAttribute("fixLnInst");
            DataWriter.WriteValue("true");
            DataWriter.WriteString("");
            DataWriter.WriteEndElement();
            DataWriter.WriteStartElement("GOOSE");
            DataWriter.WriteStartAttribute("max");
            DataWriter.WriteValue(CXML61850Description._ConfigSCLGooseMax.ToString()); // element GOOSE is set to max CXML61850Description._ConfigSCLGooseMax
            DataWriter.WriteString("");
            DataWriter.WriteEndElement();
            DataWriter.WriteEndElement();
        }

        /// <summary>
        /// Create the AccessPoint Block of the SCL File
        /// </summary>
        private void CreateIEDNodeAccessPoint()
        {
            DataWriter.WriteStartElement("AccessPoint");   // element AccessPoint is started
            DataWriter.WriteStartAttribute("name");        // element name is started
            DataWriter.WriteValue("W1");                   // element name is set to e.g. W1
            DataWriter.WriteStartAttribute("desc");        // Wert desc wird beauftragt
            // Starting the Server element closes the open desc attribute, so desc is written
            // empty.
            DataWriter.WriteStartElement("Server");        // element Server is started

            // With the customization, the private mapping sections are written inside Server,
            // before Authentication and the LDevice elements.
            if (CustomizationHelper.IsVeltebexCustomizationLoaded())
            {
                WriteMapping("gfbIEC61850_LogicalDevice");
                WriteGooseSubscriptionInfo();
            }

            CreateIEDNodeServer();

            DataWriter.WriteEndElement();                  // element Server is closed
            DataWriter.WriteEndElement();                  // element AccessPoint is closed
        }

        /// <summary>
        /// Create the IEDNode Block of the XML SCL File for each Device
        /// </summary>
        private void CreateIEDNodeServer()
        {
            // Sets the Authentication Node
            DataWriter.WriteStartElement("Authentication");
            DataWriter.WriteStartAttribute("none");
            DataWriter.WriteValue("true");
            DataWriter.WriteEndElement();

            // Each logical device of the first server becomes one LDevice whose inst is the
            // device's display text.
            foreach (ClogicalDevice Device in ((CServer)tvMainTreeView.Nodes[0]).Nodes)
            {
                // Create Device

                DataWriter.WriteStartElement("LDevice");    // element LDevice is started
                DataWriter.WriteStartAttribute("inst");     // element inst is started
                DataWriter.WriteValue(Device.Text);         // element inst is set to device name
                DataWriter.WriteStartAttribute("desc");     // element desc is started
                DataWriter.WriteValue("");                  // element desc is set to empty value

                foreach (ClogicalNode LogicalNode in Device.Nodes) // LN1 öffnen
                {
                    CreateIEDLogicalNode(LogicalNode, Device);
                }

                DataWriter.WriteEndElement();                           // element LDevice is closed
            }
        }

        /// <summary>
        /// Create the Logical Node Block of the XML SCL File for each Logical Node
        /// </summary>
        /// <param name="LogicalNode">Logical Node as Manager Object</param>
        /// <param name="Device">TreeNode Collection of the Device</param>
        private void CreateIEDLogicalNode(ClogicalNode LogicalNode, ClogicalDevice Device)
        {
            int iInstanz = LogicalNode.nInstanz;
            // Type id is class + "_" + instance, e.g. XCBR with instance 1 gives "XCBR_1".
            // TemplateLogicalNodes reuses this as the LNodeType id, so nodes with the same class
            // and instance but different prefixes share one id.
            LogicalNode.sSCLInstanz = LogicalNode.sName + "_" + iInstanz.ToString();
            if (LogicalNode.sName == "LLN0")
            {
                DataWriter.WriteStartElement("LN0");    // element LN0 is started
            }
            else
            {
                DataWriter.WriteStartElement("LN");     // element LN is started
            }
            DataWriter.WriteStartAttribute("desc");     // element desc is started
            DataWriter.WriteValue("");                  // element desc is set to empty string
            DataWriter.WriteStartAttribute("lnType");   // element lnType is started
            DataWriter.WriteValue(LogicalNode.sSCLInstanz);         // element lnType is set to LogicalNode.sSCLInstanz
            DataWriter.WriteStartAttribute("lnClass");  // element lnClass is started
            DataWriter.WriteValue(LogicalNode.sName);               // element lnClass is set to the name of the Logical Node
            DataWriter.WriteStartAttribute("inst");     // element inst is started
            // LLN0 gets an empty inst and no prefix, matching how LNDescription builds its text on
            // read.
            if (LogicalNode.sName != "LLN0")             
            {
                DataWriter.WriteValue(iInstanz.ToString()); // element inst is set to value of Instance
            }
            else
            {
                DataWriter.WriteValue("");              // element inst is set to empty string
            }

            if (LogicalNode.sName != "LLN0")
            {                
                DataWriter.WriteStartAttribute("prefix");       // LN has a Prefix
                // Takes the first sLNPraefix property. Without one, the prefix attribute is
                // written empty.
                foreach (CiecClassProperty IECTreeProp in LogicalNode.lProperties)
                {
                    if (IECTreeProp.gtyXMLSave.sName == "sLNPraefix")
                    {
                        DataWriter.WriteValue(IECTreeProp.gtyValue.sValue); // element prefix is set to the name of the Logical Node prefix                        
                        break;
                    }
                }
            }
            // LLN0 carries all global data sets and report controls before its DOIs, and all GOOSE
            // controls after them.
            if (LogicalNode.sName == "LLN0")
            {
                // new Dataset            
                foreach (CdataSet DataSet in PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glDataSet)
                {
                    DataSet.SaveDataToSCL(DataWriter, Device.sName);
                }
            
                // new Report
                foreach (CreportBlock reportBlock in PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glReportBlock)
                {
                    reportBlock.SaveDataToSCL(DataWriter);
                }
            }

            bool xWrite = false;
            foreach (CdataObject clsdataObject in LogicalNode.Nodes)
            {
                // Every data object gets an id here, even one not written as a DOI, because
                // TemplateDataObject needs an entry for each.
                SetDataClassInstanz(LogicalNode.sName, clsdataObject);

                xWrite = false;
                foreach (CdataAttribute clsdataAttribute in clsdataObject.Nodes)
                {
                    // A DOI is written only when at least one attribute, at any depth, has a
                    // non-empty initial value.
                    xWrite |= CheckAttributeToWrite(clsdataAttribute);
                }
                if (xWrite)
                {
                    DataWriter.WriteStartElement("DOI"); // element DOI is started
                    DataWriter.WriteStartAttribute("name"); // element name is started
                    DataWriter.WriteValue(clsdataObject.sFullName);

                    foreach (CdataAttribute clsdataAttribute in clsdataObject.Nodes)
                    {
                        // Attributes with children, such as expanded arrays, become SDI elements;
                        // leaves become DAI elements.
                        if (clsdataAttribute.Nodes.Count > 0)
                        {
                            SetAttributeSDI(clsdataAttribute);
                        }
                        else
                        {
                            SetAttributeDAI(clsdataAttribute);
                        }
                    }
                    DataWriter.WriteEndElement();   // element DOI is closed
                }
            }

            if (LogicalNode.sName == "LLN0")
            {
                foreach (CgooseBlock clsgooseBlock in PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glGooseBlock)
                {
                    clsgooseBlock.SaveDataToSCL(DataWriter);
                }
            }

            DataWriter.WriteEndElement();
        }

        private void SetDataClassInstanz(string sLNName, object c61850Object)
        {
            int iMax;
            SortedList slList = new SortedList();
            bool xExist = false;
            string sObjectCounter = "";
            string CDCName = "";
            CdataObject clsDataObject = null;
            CdataAttribute clsDataAttribute = null;
            // The CDC name is the key: sCDC for data objects, and sType for attributes (SDOs).
            if (c61850Object.GetType() == typeof(CdataObject))
            {
                clsDataObject = (CdataObject)c61850Object;
                CDCName = clsDataObject.sCDC;
            }
            else if (c61850Object.GetType() == typeof(CdataAttribute))
            {
                clsDataAttribute = (CdataAttribute)c61850Object;
                CDCName = clsDataAttribute.sType;
            }
            // When the key is found, iMax stays at its index and is used below.
            for (iMax = 0; iMax < slDataObjectCounter.Count; iMax++)
            {
                if (slDataObjectCounter.GetKey(iMax).ToString() == CDCName) // key == CDC Name, e.g. PhyNam
                {
                    xExist = true;
                    break;
                }
            }
            // LPL objects outside LLN0 all get "LPL_1" and only the first one is registered, so
            // they share one DOType. LLN0's LPL goes through the normal path and usually becomes
            // "LPL_0".
            if (xExist && CDCName == "LPL" && sLNName != "LLN0")
            {
                if (clsDataObject != null)
                {
                    clsDataObject.sSCLInstanz = "LPL_1";
                }
                slList = (SortedList)slDataObjectCounter.GetByIndex(iMax);
                if (!(slList.ContainsKey(clsDataObject.sSCLInstanz)))
                {
                    slList.Add(clsDataObject.sSCLInstanz, c61850Object);
                    slDataObjectCounter.Remove(CDCName);
                    slDataObjectCounter.Add(CDCName, slList);
                }
            }
            else if (xExist)
            {
                slList = (SortedList)slDataObjectCounter.GetByIndex(iMax);
                // The id is the CDC plus the number of objects already registered, e.g. the third
                // SPS gets "SPS_2".
                sObjectCounter = CDCName + "_" + slList.Count.ToString();
                slList.Add(sObjectCounter, c61850Object);
                if (clsDataObject != null)
                {
                    clsDataObject.sSCLInstanz = sObjectCounter;
                }
                else
                {
                    clsDataAttribute.sSCLInstanz = sObjectCounter;
                }                
                slDataObjectCounter.Remove(CDCName);
                slDataObjectCounter.Add(CDCName, slList);
            }
            else
            {                
                // The first object of a CDC gets "_0" and starts a new list for that CDC.
                sObjectCounter = CDCName + "_0";
                slList.Add(sObjectCounter, c61850Object);
                if (clsDataObject != null)
                {
                    clsDataObject.sSCLInstanz = sObjectCounter;
                }
                else
                {
                    clsDataAttribute.sSCLInstanz = sObjectCounter;
                }                
                slDataObjectCounter.Add(CDCName, slList);
            }
            if (clsDataObject != null)
            {
                // check if we have to add the instances of a sub object
                foreach (CdataAttribute clsobject in clsDataObject.Nodes)
                {
                    if (clsobject.sFC == "")
                    {
                        SetDataClassInstanz(sLNName, clsobject);
                    }
                }
            }
        }

        /// <summary>
        /// Set the SDI section from SCL File
        /// </summary>
        /// <param name="DataAttribute">the TreeNode</param>
        private void SetAttributeSDI(CdataAttribute DataAttribute)
        {
            // Writes the SDI only when some descendant has a value to write, then mirrors the
            // subtree, e.g. "Val[0]" names a DAI inside it.
            if (CheckAttributeToWrite(DataAttribute))
            {
                DataWriter.WriteStartElement("SDI");        // element SDI is started
                DataWriter.WriteStartAttribute("name");     // element name is started
                DataWriter.WriteValue(DataAttribute.sName); // element name is set to DataAttribute.sName

                foreach (CdataAttribute Nodenodes in DataAttribute.Nodes)
                {
                    if (Nodenodes.Nodes.Count > 0)
                    {
                        SetAttributeSDI(Nodenodes);
                    }
                    else
                    {
                        SetAttributeDAI(Nodenodes);
                    }
                }

                DataWriter.WriteEndElement();               // element SDI is closed
            }
        }

        /// <summary>
        /// Set the DAI section from SCL File
        /// </summary>
        /// <param name="DataAttribute">the TreeNode</param>
        private void SetAttributeDAI(CdataAttribute DataAttribute)
        {
            {
                if (CheckAttributeToWrite(DataAttribute))
                {
                    DataWriter.WriteStartElement("DAI");        // Element DAI is started
                    DataWriter.WriteStartAttribute("name");     // element name is started
                    DataWriter.WriteValue(DataAttribute.sName); // element name is set to DataAttribute.sName

                    // EInträge anlegen, wenn startwert verändert wurde


                    string wert = "";

                    if (DataAttribute.lProperties != null)
                    {
                        foreach (CiecClassProperty IECTreeProp in DataAttribute.lProperties)
                        {
                            if (IECTreeProp.gtyXMLSave.sName == "sMonitoringInitValue")
                            {
                                wert = IECTreeProp.gtyValue.sValue;
                                // For an enum type, a stored value that equals an entry's ID as
                                // text is replaced by that entry's Value, e.g. "2" becomes the
                                // entry's name. With no break, the last matching entry wins.
                                CXML61850Description.CdesEnum Enum = CXML61850Description.GetEnum(DataAttribute.sType);
                                if (Enum != null)
                                {
                                    if (Enum.EnumList != null)
                                    {
                                        foreach (CXML61850Description.CdesEnumEntry EnumEntry in Enum.EnumList)
                                        {
                                            if (EnumEntry.ID.ToString() == IECTreeProp.gtyValue.sValue)
                                            {
                                                wert = EnumEntry.Value;
                                            }
                                        }
                                    }
                                }
                                DataWriter.WriteStartElement("Val");    // element val is started
                                DataWriter.WriteString(wert);           // element val is set to value
                                DataWriter.WriteEndElement();
                            }
                        }
                    }

                    DataWriter.WriteEndElement();               // element DAI is closed
                }
            }
        }

        /// <summary>
        /// Check if Attribute could be written
        /// </summary>
        /// <param name="DataAttribute">the TreeNode</param>
        /// <returns>true if it is a writable attribute tree node</returns>
        private bool CheckAttributeToWrite(CdataAttribute DataAttribute)
        {
            bool xReturn = false;
            // Inner nodes are writable when any child is; leaves are writable when
            // sMonitoringInitValue is non-empty. A leaf without a property list is never written.
            if (DataAttribute.Nodes.Count > 0)
            {
                foreach (CdataAttribute Nodenodes in DataAttribute.Nodes)
                {
                    xReturn |= CheckAttributeToWrite(Nodenodes);
                }
            }
            else
            {
                if (DataAttribute.lProperties != null)
                {   // DataNode Test
                    foreach (CiecClassProperty clsProp in DataAttribute.lProperties)
                    {
                        if (clsProp.gtyXMLSave.sName == "sMonitoringInitValue" & clsProp.gtyValue.sValue != "")
                        {
                            xReturn = true;
                            break;
                        }
                    }
                }
                else
                {
                    xReturn = false;
                }
            }
            return xReturn;
        }

        /// <summary>
        /// Create the Template Section of the SCL File
        /// </summary>
        private void CreateTemplateNodes()
        {

            DataWriter.WriteStartElement("DataTypeTemplates");

            // LNodeTypes come only from the first device of the first server. DOTypes follow and
            // fill glUsedStructList and alEnumCounter, which the DAType and EnumType steps read,
            // so this order must be kept.
            if (tvMainTreeView.Nodes[0].Nodes.Count > 0)
            {
                TemplateLogicalNodes((ClogicalDevice)tvMainTreeView.Nodes[0].Nodes[0]);
            }
            TemplateDataObject();
            TemplateDATypes();
            TemplateEnumTypes();
            DataWriter.WriteEndElement();
        }

        /// <summary>
        /// Create the LogicalNode Section of the SCL File
        /// </summary>
        /// <param name="cDevice">The Logical Device</param>
        private void TemplateLogicalNodes(ClogicalDevice cDevice)
        {
            foreach (ClogicalNode LogicalNode in cDevice.Nodes)  // Declaraion die Logical Devices
            {
                DataWriter.WriteStartElement("LNodeType");
                DataWriter.WriteStartAttribute("id");
                // Both ids were assigned during CreateIEDNode, through CreateIEDLogicalNode and
                // SetDataClassInstanz.
                DataWriter.WriteValue(LogicalNode.sSCLInstanz);
                DataWriter.WriteStartAttribute("lnClass");
                DataWriter.WriteValue(LogicalNode.sName);

                foreach (CdataObject clsdataObject in LogicalNode.Nodes) // Declarations die Logical Device des ersten Device
                {
                    DataWriter.WriteStartElement("DO");
                    DataWriter.WriteStartAttribute("name");
                    DataWriter.WriteValue(clsdataObject.sFullName);
                    DataWriter.WriteStartAttribute("type");
                    DataWriter.WriteValue(clsdataObject.sSCLInstanz);

                    DataWriter.WriteEndElement();
                }
                DataWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Create the DataObject Section of the SCL File
        /// </summary>
        private void TemplateDataObject()
        {
            SortedList slList;
            string sInstanceName = "";
            string sCDCName = "";
            TreeNode tNode = null;
            // One DOType per registered object, in the sorted order of CDC names and then of ids.
            for (int i = 0; i < slDataObjectCounter.Count; i++)
            {
                slList = (SortedList)slDataObjectCounter.GetByIndex(i);
                for (int j = 0; j < slList.Count; j++)
                {
                    if (slList.GetByIndex(j).GetType() == typeof(CdataObject))
                    {
                        CdataObject DataObject = (CdataObject)slList.GetByIndex(j);
                        sInstanceName = DataObject.sSCLInstanz;
                        sCDCName = DataObject.sCDC;
                        tNode = DataObject;
                    }
                    else
                    {
                        CdataAttribute DataAttribute = (CdataAttribute)slList.GetByIndex(j);
                        sInstanceName = DataAttribute.sSCLInstanz;
                        sCDCName = DataAttribute.sType;
                        tNode = DataAttribute;
                        // For SDO attributes the cdc is derived from the type name: "Type_" is
                        // removed, then one trailing digit, e.g. "Type_WYE1" → "WYE". Only one
                        // digit is removed.
                        if (sCDCName.Contains("Type_"))
                        {
                            sCDCName = sCDCName.Replace("Type_", string.Empty);
                        }
                        if (PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.IsNumeric(sCDCName.Substring(sCDCName.Length - 1)))
                        {
                            sCDCName = sCDCName.Remove(sCDCName.Length - 1, 1);
                        }
                    }
                    DataWriter.WriteStartElement("DOType"); // Element DOType is started
                    DataWriter.WriteStartAttribute("id");   // element id is started
                    DataWriter.WriteValue(sInstanceName);   // element id is set to the instance name
                    DataWriter.WriteStartAttribute("cdc"); // element cdc is started
                    DataWriter.WriteValue(sCDCName);     // element cdc is set to the CDC name

                    foreach (CdataAttribute DA in tNode.Nodes)
                    {
                        // Note that the description is looked up by the counter key, which is the
                        // raw sType for SDOs, not by the trimmed sCDCName.
                        CXML61850Description.CdesDataAttribute dataAttribute = CXML61850Description.GetCDC(slDataObjectCounter.GetKey(i).ToString()).Attributes.Find(delegate(CXML61850Description.CdesDataAttribute x) { return x.Name == DA.sName; });
                        // A DA that the description does not know (Find returns null) is left
                        // out. A description entry without FC stops the remaining attributes of
                        // this type.
                        if (dataAttribute == null)
                            continue;
                        if (dataAttribute.FC == null)
                            break;
                        // A non-empty FC means a DA. An empty FC means an SDO that points at the
                        // child's own DOType id.
                        if (dataAttribute.FC != "")
                        {
                            DataWriter.WriteStartElement("DA"); // element DA is started
                            DataWriter.WriteStartAttribute("name"); // element name is started
                            DataWriter.WriteValue(dataAttribute.Name); // element name is set to DataAttribute.sNodeText
                            DataWriter.WriteStartAttribute("fc"); // element fc is started
                            DataWriter.WriteValue(dataAttribute.FC); // element fc is set to DataAttribute.sFC
                            if (dataAttribute.TriggerOption != "")
                            {
                                // Only the first segment of the trigger option becomes an
                                // attribute set to true, e.g. "dchg|qchg" writes dchg="true".
                                string[] htrgopt = dataAttribute.TriggerOption.Split('|');
                                DataWriter.WriteStartAttribute(htrgopt[0]); // element DA is started
                                DataWriter.WriteValue("true"); // element DA is started
                            }

                            // CXML Aufspalten
                            int iIntegerAttribute = CheckTypesAndEnums(dataAttribute.AttributeType);
                            if (iIntegerAttribute == 0) // Basic Type
                            {
                                DataWriter.WriteStartAttribute("bType"); // element btype is started
                                DataWriter.WriteValue(DA.sType);
                            }
                            else if (iIntegerAttribute == 1) // Struct
                            {
                                DataWriter.WriteStartAttribute("bType"); // element btype is started
                                DataWriter.WriteValue("Struct");
                                DataWriter.WriteStartAttribute("type");
                                DataWriter.WriteValue(dataAttribute.AttributeType);
                            }
                            else if (iIntegerAttribute == 2) // Enum
                            {
                                DataWriter.WriteStartAttribute("bType"); // element btype is started
                                DataWriter.WriteValue("Enum");
                                DataWriter.WriteStartAttribute("type");
                                DataWriter.WriteValue(dataAttribute.AttributeType);
                            }
                            else
                            {
                                if (DA.aTypeAttributes.Length >= 1)
                                {
                                    if (DA.aTypeAttributes[0].ToUpper() == "ARRAYIX")
                                    {
                                        DataWriter.WriteStartAttribute("bType"); // element btype is started
                                        DataWriter.WriteValue(DA.sType);
                                    }
                                    else if (DA.aTypeAttributes[0].ToUpper() == "ARRAY")
                                    {
                                        // The array count comes from the initial value of the
                                        // sibling named by the second type attribute, e.g.
                                        // ["ARRAY","numPts"] with numPts = "4" gives 4. If there
                                        // is no such value, a numeric second attribute is used,
                                        // e.g. ["ARRAY","8"] gives 8; otherwise the count is "0".
                                        string sWert = "0";
                                        foreach (TreeNode nodes in DA.Parent.Nodes)
                                        {
                                            if (nodes.GetType() == typeof(CdataAttribute))
                                            {
                                                if (((CdataAttribute)nodes).sName == DA.aTypeAttributes[1])
                                                {
                                                    CiecClassProperty IECTreeProperty = ((CdataAttribute)nodes).lProperties.Find(delegate(CiecClassProperty x) { return x.gtyXMLSave.sName == "sMonitoringInitValue"; });
                                                    if (IECTreeProperty == null)
                                                    {
                                                        break;
                                                    }
                                                    sWert = IECTreeProperty.gtyValue.sValue;//Aufbauen
                                                    break;
                                                }
                                            }
                                        }
                                        if (sWert == "0" && DA.aTypeAttributes.Length >= 2)
                                        {
                                            if (PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.IsNumeric(DA.aTypeAttributes[1]))
                                            {
                                                sWert = DA.aTypeAttributes[1];
                                            }
                                        }
                                        DataWriter.WriteStartAttribute("count"); // element count is started
                                        DataWriter.WriteValue(sWert);

                                        // The element type is classified the same way; an unknown
                                        // element type is written as Struct.
                                        int iArrayTypeCheck = CheckTypesAndEnums(DA.sType);

                                        if (iArrayTypeCheck == 0)
                                        {
                                            DataWriter.WriteStartAttribute("bType"); // element btype is started
                                            DataWriter.WriteValue(DA.sType);
                                        }
                                        else if (iArrayTypeCheck == 2)
                                        {
                                            DataWriter.WriteStartAttribute("bType"); // element btype is started
                                            DataWriter.WriteValue("Enum");
                                            DataWriter.WriteStartAttribute("type");
                                            DataWriter.WriteValue(DA.sType);
                                        }
                                        else
                                        {
                                            DataWriter.WriteStartAttribute("bType"); // element btype is started
                                            DataWriter.WriteValue("Struct");
                                            DataWriter.WriteStartAttribute("type");
                                            DataWriter.WriteValue(DA.sType);
                                        }
                                    }
                                }
                            }
                            // Private properties are written only while the global options form
                            // has the SCL private checkbox ticked.
                            if (PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.gframeOptions.chbxfrmOptions_SCLPrivate.Checked)
                            {
                                DA.SavePropertiesToScl(DataWriter);
                            }
                            DataWriter.WriteEndElement();
                        }
                        else
                        {
                            DataWriter.WriteStartElement("SDO"); // element SDO is started
                            DataWriter.WriteStartAttribute("type"); // element type is started
                            DataWriter.WriteValue(DA.sSCLInstanz); // element type is set to  DataObject.sSCLInstanz
                            DataWriter.WriteStartAttribute("name"); // element name is started
                            DataWriter.WriteValue(dataAttribute.Name); // element name is set to DataAttribute.sNodeText
                            DataWriter.WriteEndElement();
                        }
                    }
                    DataWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Create the DataAttribute Section of the SCL File
        /// </summary>
        private void TemplateDATypes()
        {
            // Nested structs were already added when CheckTypesAndEnums first met the outer
            // struct. The calls below therefore find them present and leave the list unchanged
            // while it is enumerated.
            if (glUsedStructList.Count != 0)
            {
                foreach (CXML61850Description.CdesCommonDataClass stDataAttributeType in glUsedStructList)
                {
                    DataWriter.WriteStartElement("DAType");     // element DAType is started
                    DataWriter.WriteStartAttribute("id");       // element id is started
                    DataWriter.WriteValue(stDataAttributeType.Name);    // element id is set to StructDefinition_Meta1.Name
                    foreach (CXML61850Description.CdesDataAttribute StructDataType in stDataAttributeType.Attributes)
                    {
                        DataWriter.WriteStartElement("BDA");    // element BDA is started
                        DataWriter.WriteStartAttribute("name"); // element name is started
                        DataWriter.WriteValue(StructDataType.Name);   // element name is set to StructDataType.Name
                        int iIntegerAttribute = CheckTypesAndEnums(StructDataType.AttributeType);
                        if (iIntegerAttribute == 0) // Basic Type
                        {
                            DataWriter.WriteStartAttribute("bType"); // element btype is started
                            // A basic attribute named "Check" (case-insensitive) writes its name
                            // as bType instead of its type.
                            if (StructDataType.Name.ToLower() == "Check".ToLower())
                            {
                                DataWriter.WriteValue(StructDataType.Name); // element Type is set to Basic Type NAme
                            }
                            else
                            {
                                DataWriter.WriteValue(StructDataType.AttributeType); // element Type is set to Basic Type NAme
                            }
                        }
                        else if (iIntegerAttribute == 1) // Struct
                        {
                            DataWriter.WriteStartAttribute("bType"); // element btype is started
                            DataWriter.WriteValue("Struct");
                            DataWriter.WriteStartAttribute("type"); // element Type is started
                            DataWriter.WriteValue(StructDataType.AttributeType); // element Type is set to StructDataType.AttributeType
                        }
                        else if (iIntegerAttribute == 2) // Enum
                        {
                            DataWriter.WriteStartAttribute("bType"); // element btype is started
                            DataWriter.WriteValue("Enum");
                            DataWriter.WriteStartAttribute("type"); // element Type is started
                            DataWriter.WriteValue(StructDataType.AttributeType); // element Type is set to StructDataTyp.AttributeType
                        }
                        else
                        {
                            // Types that match no basic type, struct or enum are written as INT32.
                            DataWriter.WriteStartAttribute("bType"); 
                            DataWriter.WriteValue("INT32");
                        }
                        DataWriter.WriteEndElement();
                    }
                    DataWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Create the EnumType section of the SCL File
        /// </summary>
        private void TemplateEnumTypes()
        {
            if (alEnumCounter.Count != 0)
            {
                foreach (string EnumTyp in alEnumCounter)
                {
                    // An enum name without a description shows a debug message box and is left out
                    // of the file.
                    CXML61850Description.CdesEnum sEnumDefinition = CXML61850Description.GetEnum(EnumTyp);
                    if (sEnumDefinition != null)
                    {
                        DataWriter.WriteStartElement("EnumType");   // element EnumType is started
                        DataWriter.WriteStartAttribute("id");       // attribut id is started
                        DataWriter.WriteValue(EnumTyp);

                        // Each entry becomes an EnumVal with ord set to the ID and the entry's
                        // Value as text.
                        foreach (CXML61850Description.CdesEnumEntry Enumerator in sEnumDefinition.EnumList)
                        {
                            DataWriter.WriteStartElement("EnumVal");    //element EnumVal is started
                            DataWriter.WriteStartAttribute("ord");      // attribut ord is started
                            DataWriter.WriteValue(Enumerator.ID.ToString());      // attribut ord is set to Enumerator.ID
                            DataWriter.WriteEndAttribute();             // attribut ord is closed
                            DataWriter.WriteString(Enumerator.Value);     // value of the attribut Enumerator.Value
                            DataWriter.WriteEndElement();
                        }
                        DataWriter.WriteEndElement();
                    }
                    else
                    {
                        MessageBox.Show("Fehler Enum: " + EnumTyp + " nicht gefunden", "Debug");
                    }
                }
            }
        }

        private int CheckTypesAndEnums(string sAttTypeName)
        {
            // Checked in order basic, then CDC or struct, then enum. The struct and enum branches
            // also record the type in the lists that the template steps write out.
            CXML61850Description.CdesCommonDataClass cdc = CXML61850Description.GetCDC(sAttTypeName);
            if (cdc == null)
                cdc = CXML61850Description.GetCDCStruct(sAttTypeName);            
            CXML61850Description.CdesEnum enumType = CXML61850Description.GetEnum(sAttTypeName);
            if (CXML61850Description.BasicTypList.IndexOf(sAttTypeName) != -1) // if true the attribute type is a basic type
            {
                return 0;
            }
            else if (cdc != null) // if true the attribute type was a struct
            {
                if (glUsedStructList.IndexOf(cdc) == -1)
                {
                    glUsedStructList.Add(cdc);
                }
                foreach (CXML61850Description.CdesDataAttribute dataAttribute in cdc.Attributes)
                {
                    // Recurses into each attribute's type, so nested structs and enums are
                    // collected before TemplateDATypes runs.
                    CheckTypesAndEnums(dataAttribute.AttributeType);
                }
                return 1;
            }
            else if (enumType != null) // if true the attribute type was a enum
            {
                if (alEnumCounter.IndexOf(sAttTypeName) == -1)
                {
                    alEnumCounter.Add(sAttTypeName);
                }
                return 2;
            }
            else // if true = attribute type is unkown
            {
                return 3;
            }
        }

        private string GetString_Lenght4(string sInput)
        {
            string sHelp = sInput;
            // Pads to four digits for inputs of length 1 to 3, e.g. "1F" → "001F". Longer or empty
            // input is returned unchanged.
            sHelp = sInput.Length == 1 ? "000" + sInput : sHelp;
            sHelp = sInput.Length == 2 ? "00" + sInput : sHelp;
            sHelp = sInput.Length == 3 ? "0" + sInput : sHelp;
            return sHelp;
        }

        private string GetString_Lenght3(string sInput)
        {            
            // Pads to three digits for inputs of length 1 or 2, e.g. "A" → "00A", "1F" → "01F".
            // Others are returned unchanged.
            string sHelp = sInput.Length == 2 ? "0" + sInput : sInput;
            sHelp = sInput.Length == 1 ? "00" + sInput : sHelp;
            return sHelp;
        }

        private void WriteGooseSubscriptionInfo()
        {
            List<CgooseBlock> lGooseSubscriptions = new List<CgooseBlock>();
            // Only subscriber blocks are written; without any, no Private element appears.
            lGooseSubscriptions = PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.glGooseBlock.Where(x => x.xSubscriber == true).ToList();

            if (lGooseSubscriptions.Count == 0)
            {
                return;
            }

            CServer clsServer = (CServer)tvMainTreeView.Nodes[0];            

            DataWriter.WriteStartElement("Private");
            {
                DataWriter.WriteStartAttribute("type");
                DataWriter.WriteValue("GooseSubscription");
                DataWriter.WriteEndAttribute();

                foreach (var gooseSubscription in lGooseSubscriptions)
                {
                    string sServerName   = clsServer.Text;
                    string sDeviceName  = PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.DeviceName;

                    // Imported subscriptions name their source IED and device; others use this
                    // server and the global device name.
                    if (gooseSubscription.xImported)
                    {
                        sServerName = gooseSubscription.ImportedServerName;
                        sDeviceName = gooseSubscription.ImportedDeviceName;                        
                    }

                    DataWriter.WriteStartElement(String.Format("{0}:GooseSubscriptionInfo", "ealtus"));
                    {                        
                        DataWriter.WriteStartAttribute("iedName");
                        DataWriter.WriteValue(sServerName);
                        DataWriter.WriteEndAttribute();

                        DataWriter.WriteStartAttribute("ldInst");
                        DataWriter.WriteValue(sDeviceName);
                        DataWriter.WriteEndAttribute();

                        DataWriter.WriteStartAttribute("cbName");
                        DataWriter.WriteValue(gooseSubscription.sName);
                        DataWriter.WriteEndAttribute();
                            
                        DataWriter.WriteStartAttribute("datSet");
                        string sCutDataset = gooseSubscription.sDataset;
                        // Keeps only the part after the last dot, e.g. "LD0/LLN0.DS1" → "DS1".
                        // Names without a dot, or with one only at index 0, stay whole.
                        int nLastIndexOfDot = sCutDataset.LastIndexOf(".");
                        if (nLastIndexOfDot > 0 && nLastIndexOfDot < sCutDataset.Length)
                        {
                            sCutDataset = gooseSubscription.sDataset.Remove(0, nLastIndexOfDot + 1);                   
                        }
                        DataWriter.WriteValue(sCutDataset);
                        DataWriter.WriteEndAttribute();

                        DataWriter.WriteStartAttribute("confRev");
                        DataWriter.WriteValue(gooseSubscription.sConfigRev);
                        DataWriter.WriteEndAttribute();

                        DataWriter.WriteStartAttribute("mAddr");
                        // The stored MAC is rewritten in dashed form by MacAddress.
                        MacAddress mAddress = new MacAddress(gooseSubscription.sMAC);
                        string sMAC = mAddress.GetDashedMacAddress();
                        DataWriter.WriteValue(sMAC);
                        DataWriter.WriteEndAttribute();

                        DataWriter.WriteStartAttribute("APPID");
                        // The APPID is written as stored, without the hex conversion that
                        // CreateCommunicationGSE applies.
                        DataWriter.WriteValue(gooseSubscription.sAppl_ID);
                        DataWriter.WriteEndAttribute();

                        DataWriter.WriteStartAttribute("appId");
                        DataWriter.WriteValue(gooseSubscription.sGooseID);
                        DataWriter.WriteEndAttribute();
                        
                        DataWriter.WriteStartAttribute("goCbRef");
                        // Server and device are joined without a separator, e.g. "IED1", "LD0",
                        // "GCB1" → "IED1LD0/LLN0$GO$GCB1"; dataSetRef follows the same pattern.
                        string sGoCbRef = String.Format("{0}{1}/LLN0$GO${2}", sServerName, sDeviceName, gooseSubscription.sName);
                        DataWriter.WriteValue(sGoCbRef);
                        DataWriter.WriteEndAttribute();                        

                        DataWriter.WriteStartAttribute("dataSetRef");
                        string sDataSetRef = String.Format("{0}{1}/LLN0${2}", sServerName, sDeviceName, sCutDataset);
                        DataWriter.WriteValue(sDataSetRef);
                        DataWriter.WriteEndAttribute();
                                                
                        // write code for subscribe mapping
                        CreateGooseSubscriptionMembers(gooseSubscription);
                    }
                    DataWriter.WriteEndElement();
                }
            }
            DataWriter.WriteEndElement();
        }

        private void CreateGooseSubscriptionMembers(CgooseBlock gooseBlockImported)
        {
            // The mapping list is flat, with STRUCT_START and STRUCT_STOP markers. Each top-level
            // variable or outermost struct becomes one Member numbered from 0, e.g. VAR a, START,
            // VAR b, STOP gives Member 0 {a} and Member 1 {Struct, b, Close}.
            int nMember = 0;
            int nStructLevel = 0;
            bool bStructSeen = false;
            foreach (CgooseBlock.CGooseSubsciberMappingAttr mapping in gooseBlockImported.glSubsMappingList)
            {
                if (mapping.Enum_Type == CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.STRUCT_START)
                {
                    if (!bStructSeen)
                    {
                        WriteMemberStart(nMember);
                    }
                    WriteGooseRcvEntryTypeStruct();                    
                    bStructSeen = true;
                    // Nested starts only raise the level; the Member closes when the level returns
                    // to 0.
                    nStructLevel++;
                }
                else if (mapping.Enum_Type == CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.STRUCT_STOP)
                {
                    WriteGooseRcvEntryTypeClose();
                    nStructLevel--;
                    if (nStructLevel == 0)
                    {
                        bStructSeen = false;
                        WriteMemberEnd();
                        nMember++;
                    }
                }
                else if (mapping.Enum_Type == CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.VAR)
                {
                    string sType = "Enum";
                    if (!bStructSeen)
                    {
                        WriteMemberStart(nMember);
                        // Enum-like types, meaning known enums or the literal "Enum", are written
                        // as "Dbpos" or "Tcmd" when they match case-insensitively, and as "Enum"
                        // otherwise. Other types keep their original name.
                        if (CXML61850Description.GetEnum(mapping.OriginalType) != null || mapping.OriginalType.ToLower() == "Enum".ToLower())
                        {
                            if (mapping.OriginalType.Equals("Dbpos", StringComparison.InvariantCultureIgnoreCase))
                            {
                                WriteGooseRcvEntryFromImportedBlock(mapping.VarName, "Dbpos");
                            }
                            else if (mapping.OriginalType.Equals("Tcmd", StringComparison.InvariantCultureIgnoreCase))
                            {
                                WriteGooseRcvEntryFromImportedBlock(mapping.VarName, "Tcmd");
                            }
                            else
                            {
                                WriteGooseRcvEntryFromImportedBlock(mapping.VarName, sType);
                            }
                        }
                        else
                        {
                            WriteGooseRcvEntryFromImportedBlock(mapping.VarName, mapping.OriginalType);
                        }
                        WriteMemberEnd();
                        nMember++;
                    }
                    else
                    {
                        if (CXML61850Description.GetEnum(mapping.OriginalType) != null || mapping.OriginalType.ToLower() == "Enum".ToLower())
                        {
                            if (mapping.OriginalType.Equals("Dbpos", StringComparison.InvariantCultureIgnoreCase))
                            {
                                WriteGooseRcvEntryFromImportedBlock(mapping.VarName, "Dbpos");
                            }
                            else if (mapping.OriginalType.Equals("Tcmd", StringComparison.InvariantCultureIgnoreCase))
                            {
                                WriteGooseRcvEntryFromImportedBlock(mapping.VarName, "Tcmd");
                            }
                            else
                            {
                                WriteGooseRcvEntryFromImportedBlock(mapping.VarName, sType);
                            }
                        }
                        else
                        {                            
                            WriteGooseRcvEntryFromImportedBlock(mapping.VarName, mapping.OriginalType);
                        }
                    }
                }
                else
                {                    
                    // Any other marker aborts the save through SaveSCLFile's catch, leaving a
                    // partial file.
                    throw new Exception(String.Format("CreateGooseSubscriptionMembersFromImportedBlock -> Unsupported type '{0}'", mapping.Enum_Type));
                }
            }
        }

        private void WriteGooseRcvEntryFromImportedBlock(string sVarName, string sType)
        {
            // An entry without a variable is written with all location fields "0".
            if (String.IsNullOrEmpty(sVarName))
            {
                DataWriter.WriteStartElement(String.Format("{0}:{1}", "ealtus", "GooseRcvEntry"));
                DataWriter.WriteStartAttribute("Type");
                DataWriter.WriteValue(sType);
                DataWriter.WriteStartAttribute("Area");
                DataWriter.WriteValue("0");
                DataWriter.WriteStartAttribute("Offset");
                DataWriter.WriteValue("0");
                DataWriter.WriteStartAttribute("SizeInBits");
                DataWriter.WriteValue("0");
                DataWriter.WriteStartAttribute("BaseType");
                DataWriter.WriteValue("0");
                DataWriter.WriteStartAttribute("BitOffset");
                DataWriter.WriteValue("0");
                DataWriter.WriteEndElement();
                return;
            }

            ushort uArea = 0;
            int nOffset = 0;
            int nSizeInBits = 0;
            int nBaseType = 0;
            DataWriter.WriteStartElement(String.Format("{0}:{1}", "ealtus", "GooseRcvEntry"));
            DataWriter.WriteStartAttribute("Type");            
            DataWriter.WriteValue(sType);
            // Throws when the variable is undeclared or declared more than once, which aborts the
            // save.
            GetVarInfoForDataSetMappingVar(sVarName, out uArea, out nOffset, out nSizeInBits, out nBaseType);
            string sArea = uArea.ToString(CultureInfo.InvariantCulture);
            DataWriter.WriteStartAttribute("Area");
            DataWriter.WriteValue(sArea);
            string sOffset = nOffset.ToString(CultureInfo.InvariantCulture);
            DataWriter.WriteStartAttribute("Offset");
            DataWriter.WriteValue(sOffset);
            string sSizeInBits = nSizeInBits.ToString(CultureInfo.InvariantCulture);
            DataWriter.WriteStartAttribute("SizeInBits");
            DataWriter.WriteValue(sSizeInBits);
            string sBaseType = nBaseType.ToString(CultureInfo.InvariantCulture);
            DataWriter.WriteStartAttribute("BaseType");
            DataWriter.WriteValue(sBaseType);
            DataWriter.WriteStartAttribute("BitOffset");
            DataWriter.WriteValue("0");
            DataWriter.WriteEndElement();
        }

        private void GetVarInfoForDataSetMappingVar(string sVariableName, out ushort uArea, out int nOffset, out int nSizeInBits, out int nBaseType)
        {
            nOffset = 0;
            uArea = 0;
            nSizeInBits = 0;
            nBaseType = 0;
            // Exact, case-sensitive name match across all GVL signatures. Area is not looked up
            // here and stays 0.
            IVariable[] variable = FindVariableByName(sVariableName, CompileContext.GVLSignatures);
            if (variable == null || variable.Count() == 0)
            {
                throw new Exception(String.Format(Strings.CsclManager_GetVarInfoForDataSetMappingVar_Export_failed__Variable___0___is_not_declared, sVariableName));
            }
            if (variable.Count() > 1)
            {
                throw new Exception(String.Format(Strings.CsclManager_GetVarInfoForDataSetMappingVar_Export_failed__Global_variable_declaration___0___was_found_more_than_once_, sVariableName));
            }
            
            GetOffsetSizeAndBaseType(variable[0], CompileContext.CreateGlobalIScope(), out nOffset, out nSizeInBits, out nBaseType);
        }

        private IVariable[] FindVariableByName(string sVarName, ISignature[] signatures)
        {
            List<IVariable> variables = new List<IVariable>();
            // Returns every match, so the caller can reject names declared in more than one GVL.
            foreach(ISignature scope in signatures)
            {
                foreach (IVariable variable in scope.All)
                {
                    if (variable.OrgName == sVarName)
                    {
                        variables.Add(variable);
                    }
                }
            }
            return variables.ToArray();
        }

        /// <summary>
        /// Opens a Member element and leaves it open for the entries that follow; each call must be
        /// paired with WriteMemberEnd.
        /// </summary>
        private void WriteMemberStart(int nNumber)
        {
            DataWriter.WriteStartElement(String.Format("{0}:Member", "ealtus"));
            DataWriter.WriteStartAttribute("number");
            DataWriter.WriteValue(nNumber);
        }
        private void WriteMemberEnd()
        {
            DataWriter.WriteEndElement();
        }

        /// <summary>
        /// Marks the start of a struct inside a Member; WriteGooseRcvEntryTypeClose writes the
        /// matching end marker.
        /// </summary>
        private void WriteGooseRcvEntryTypeStruct()
        {
            DataWriter.WriteStartElement(String.Format("{0}:{1}", "ealtus", "GooseRcvEntry"));
            DataWriter.WriteStartAttribute("Type");
            DataWriter.WriteValue("Struct");
            DataWriter.WriteEndElement();
        }

        private void WriteGooseRcvEntryTypeClose()
        {
            DataWriter.WriteStartElement(String.Format("{0}:{1}", "ealtus", "GooseRcvEntry"));
            DataWriter.WriteStartAttribute("Type");
            DataWriter.WriteValue("Close");
            DataWriter.WriteEndElement();
        }

        private void WriteMapping(string stLogicalDevVarName)
        {
            DataWriter.WriteStartElement("Private");    //Write "Private" opening tag
            DataWriter.WriteStartAttribute("type");
            DataWriter.WriteValue("SymbolNameMapping");
            DataWriter.WriteEndAttribute();

            string sIecDevVarName = string.Empty;

            string sIecServerName = ((CServer)tvMainTreeView.Nodes[0]).Text;

            foreach (CServer server in tvMainTreeView.Nodes)
            {
                foreach (ClogicalNode logicalNode in ((ClogicalDevice)server.Nodes[0]).Nodes)
                {
                    foreach (CdataObject dataObject in logicalNode.Nodes)
                    {
                        List<PELTELOR.ElreVia.IEC61850Editor.Customization.PropertyExtractionResult> lPropertyExtractionResult = PELTELOR.ElreVia.IEC61850Editor.Customization.CustomizationHelper.ExtractFullPropertyPaths(dataObject);

                        foreach (var propRes in lPropertyExtractionResult)
                        {
                            // we need them to generate the original variable path
                            ushort uArea = 0;
                            int nOffset = 0;
                            int nSizeInBits = 0;
                            int nBaseType = 0;

                            DataWriter.WriteStartElement(String.Format("{0}:{1}", "ealtus", "SymbolNameEntry"));

                            // get the original variable path necessary to get area, ... for mapping
                            sIecDevVarName = stLogicalDevVarName + "." + logicalNode.Text + ".fb" + dataObject.sFullName + "." + propRes.FullPropertyPath + propRes.RefPostfix;

                            GetVarInfo(sIecDevVarName, out uArea, out nOffset, out nSizeInBits, out nBaseType);
                            
                            string sArea = uArea.ToString(CultureInfo.InvariantCulture);
                            DataWriter.WriteStartAttribute("Area");
                            DataWriter.WriteValue(sArea);

                            string sOffset = nOffset.ToString(CultureInfo.InvariantCulture);
                            DataWriter.WriteStartAttribute("Offset");
                            DataWriter.WriteValue(sOffset);

                            string sSizeInBits = nSizeInBits.ToString(CultureInfo.InvariantCulture);
                            DataWriter.WriteStartAttribute("SizeInBits");
                            DataWriter.WriteValue(sSizeInBits);

                            string sBaseType = nBaseType.ToString(CultureInfo.InvariantCulture);
                            DataWriter.WriteStartAttribute("BaseType");
                            DataWriter.WriteValue(sBaseType);

                            DataWriter.WriteStartAttribute("BitOffset");
                            DataWriter.WriteValue("0");

                            DataWriter.WriteStartAttribute("IecNameEntry");
                            string sDeviceName = PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc.CGlobal.DeviceName;
                            string sLnPrefix = logicalNode.sPraefix;
                            string sLnName = logicalNode.sName;
                            string sFunctionalConstraint = propRes.FunctionalConstraint;                            
                            string sDoName = dataObject.sFullName;
                            string sDaName = propRes.FullPropertyPath.Replace(".", "$");
                            string sLnInstance = string.Empty;
                            if (logicalNode.nInstanz != 0)
                            {
                                int nInstance = logicalNode.nInstanz;
                                sLnInstance = nInstance.ToString();
                            }
                            // The IEC name is server + device + "/" + prefix + class + instance
                            // (omitted for 0) + "$" + FC + "$" + DO + "$" + DA path with dots
                            // replaced by "$", e.g. "IED1LD0/GGIO1$ST$Ind1$q". The first server's
                            // name is used for every server.
                            string sIec = sIecServerName + sDeviceName + "/" + sLnPrefix + sLnName + sLnInstance + "$" + sFunctionalConstraint + "$" + sDoName + "$" + sDaName;                            
                            DataWriter.WriteValue(sIec);
                            DataWriter.WriteEndElement();
                        }
                    }
                }
            }

            DataWriter.WriteEndElement();   //Write "Private" closing tag
        }

        private void GetVarInfo(string sVariableNameFull, out ushort uArea, out int nOffset, out int nSizeInBits, out int nBaseType)
        {
            nOffset = 0;
            uArea = 0;
            nSizeInBits = 0;
            nBaseType = 0;

            // The first segment is the GVL function block instance, which gives area, base offset
            // and signature. Each later segment adds its member offset and moves into its type.
            // The size and base type of the last member resolved are returned.
            string[] aVariableNames = sVariableNameFull.Split(new string[] { "." }, StringSplitOptions.None);
            string sVariableName;
            ISignature foundSignature = null;
            for (int i = 0; i < aVariableNames.Count(); i++)
            {
                sVariableName = aVariableNames[i];

                if (i == 0)
                {
                    foundSignature = GetSignatureForFBInstance(sVariableName, out nOffset, out uArea);
                }
                else
                {
                    int nOffsetHelp;
                    ISignature nextSignature = null;
                    bool xIsStruct = GetVariableAreaAndOffset(foundSignature, sVariableName, out nOffsetHelp, out nSizeInBits, out nBaseType, out nextSignature);
                    if (xIsStruct)
                    {                        
                        // For an array member, the index is read from the second-to-last segment
                        // with the member name and brackets removed, e.g. "arr[3]" → 3. Each index
                        // step adds 8 to the offset, e.g. 3 → 24, plus the offset of the last
                        // segment inside the element type. The loop then ends.
                        int nArrayElement = Int32.Parse(aVariableNames[aVariableNames.Length - 2].Replace(sVariableName, string.Empty).Replace("[", string.Empty).Replace("]", string.Empty));
                        int nArrayOffset;
                        string sArrayVarName = aVariableNames[aVariableNames.Length - 1];
                        GetVariableAreaAndOffsetForArrayType(nextSignature, sVariableName, sArrayVarName, out nArrayOffset, out nOffsetHelp, out nSizeInBits, out nBaseType, out nextSignature);
                        nOffset = nOffset + nArrayOffset;
                        nOffsetHelp = ((nArrayElement * 8) + nOffsetHelp);
                        i = aVariableNames.Length;
                    }
                    nOffset = nOffset + nOffsetHelp;
                    foundSignature = nextSignature;
                }                
            }
        }

        private static ISignature GetSignatureForFBInstance(string stVarNameInstance, out int nOffset, out ushort uArea)
        {
            nOffset = 0;
            uArea = 0;
            foreach (PELTELOR.ElreVia.Core.LanguageModel.ISignature gvlSignature in CompileContext.GVLSignatures)
            {
                // Takes the first GVL variable with this exact name. Without a data location, area
                // and offset stay 0. Its user-defined type supplies the signature for the next
                // segment; null is returned when no variable matches.
                IVariable ownVariable = gvlSignature.All.FirstOrDefault(x => x.OrgName == stVarNameInstance);
                if (ownVariable != null)
                {
                    IVariable gvlVariable = ownVariable;
                    if (ownVariable.DataLocation != null)
                    {
                        uArea = (ushort)ownVariable.DataLocation.Area;
                        nOffset = ownVariable.DataLocation.Offset;
                    }
                    
                    int nSignatureOfInstance = (gvlVariable.Type as IUserdefType).SignatureId;
                    return CompileContext.GetSignatureById(nSignatureOfInstance);
                }
            }
            return null;
        }

        private void GetVariableAreaAndOffsetForArrayType(ISignature signature, string sVarArrName, string sVarPropertyName, out int nOffsetArr, out int nOffsetProperty, out int nSizeInBits, out int nBaseType, out ISignature nextSignature)
        {            
            nOffsetArr = 0;
            nOffsetProperty = 0;
            nBaseType = -1;
            nSizeInBits = 0;
            nextSignature = null;
            // The array's own offset plus the named property's offset in the element type. The
            // element type must be user-defined with a signature, and the property is matched
            // case-insensitively; otherwise an exception ends the save.
            IVariable arrayVar = FindVariable(sVarArrName, signature, out nextSignature);
            nOffsetArr = arrayVar.DataLocation.Offset;
            IUserdefType baseType = arrayVar.CompiledType.BaseType as IUserdefType;
            if (baseType == null)
            {
                throw new Exception(String.Format("Array base type not found for: '{0}'", sVarArrName));
            }
            ISignature arrayBaseSignature = CompileContext.GetSignatureById(baseType.SignatureId);
            if (arrayBaseSignature == null)
            {
                throw new Exception(String.Format("No signature found for type: '{0}'", baseType.ToString()));
            }
            foreach (IVariable var in arrayBaseSignature.All)
            {
                if (var.OrgName.Equals(sVarPropertyName, StringComparison.InvariantCultureIgnoreCase))
                {
                    GetOffsetSizeAndBaseType(var, CompileContext.CreateGlobalIScope(), out nOffsetProperty, out nSizeInBits, out nBaseType);                   
                    return;
                }
            }
            throw new Exception(String.Format("The variable: '{0}' was not found.", sVarPropertyName));
        }

        private bool GetVariableAreaAndOffset(ISignature signature, string sVarName, out int nOffset, out int nSizeInBits, out int nBaseType, out ISignature nextSignature)
        {
            // A null signature means an earlier segment was not resolved, so the save stops and
            // asks for the code to be generated.
            if (signature == null)
            {
                throw new Exception("The generated IEC61850 code seems not to be valid. Generate IEC61850 code first.");
            }

            nOffset = 0;
            nBaseType = -1;
            nSizeInBits = 0;
            nextSignature = null;
            IVariable var = FindVariable(sVarName, signature, out nextSignature);
            if (var == null)
            {
                // Falls back to the name with "_REF" appended.
                var = FindVariable(sVarName + "_REF", signature, out nextSignature);
            }

            if (var != null)
            {
                // Array members return true with no offset, keeping the current signature so
                // GetVarInfo can resolve the element.
                if (var.CompiledType.Class == TypeClass.Array)
                {
                    nextSignature = signature;
                    return true;
                }
                GetOffsetSizeAndBaseType(var, CompileContext.CreateGlobalIScope(), out nOffset, out nSizeInBits, out nBaseType);
            }
            // An unresolved member returns false with zero offset and a null next signature, so
            // the following segment throws above.
            return false;
        }

        private IVariable FindVariable(string sVarName, ISignature signature, out ISignature nextSignature)
        {
            string sPersName = sVarName;
            // These names are looked up with a trailing underscore, e.g. "Max" → "Max_", and the
            // match ignores case.
            if (sVarName.ToLower() == "min" || sVarName.ToLower() == "max" || sVarName.ToLower() == "persistent")
            {
                sPersName = sVarName + "_";
            }
            nextSignature = null;
            foreach (IVariable var in signature.All)
            {
                if (var.OrgName.Equals(sPersName, StringComparison.InvariantCultureIgnoreCase))
                {
                    IUserdefType typ = var.Type as IUserdefType;
                    nextSignature = null;
                    if (typ != null)
                    {
                        // Only user-defined types lead to a next signature; for other types it
                        // stays null.
                        nextSignature = CompileContext.GetSignatureById(typ.SignatureId);
                    }
                    return var;
                }
            }
            return null;
        }

        #endregion
        #endregion
    }
}
