/*
 * Holds the settings of one GOOSE control block and moves them between generated structured-text
 * lines, the project XML and an SCL GSEControl element. The two declaration generators build
 * nearly the same initializer; the V3 one omits xUsePortX9 and adds source MAC bytes and a master
 * index. LoadDataFromSCL reads Private attributes, then the element's own attributes, then a
 * communication profile matched by block and owner name. Whether a customization is loaded changes
 * the source MAC returned and whether FastGoose is kept.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.IEC61850Editor.Customization;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE
{
    public class CgooseBlock
    {

        private const string C_TAB = "\t";
        public string sName = "GOOSEControlBlock";
        public string sDescription = "";
        public bool xEnabled = true;
        public string sConfigRev = "1";
        public string sDataset = "";
        /// <summary>
        /// Stored with dashes. The code generators strip them, so "01-0C-CD-01-00-00" is emitted as
        /// Addr := '010CCD010000'.
        /// </summary>
        public string sMAC = "01-0C-CD-01-00-00";
        public string sGooseID = "GoCBRef";
        /// <summary>
        /// sMaxTime is emitted as dwIntgPeriod; sMinTime is only saved and loaded, never emitted.
        /// </summary>
        public string sMaxTime = "4000";
        public string sMinTime = "500";
        /// <summary>
        /// These three fields and sConfigRev are inserted into generated code unquoted and
        /// unchecked, so they must already hold numeric literal text.
        /// </summary>
        public string sVLAN_ID = "0";
        public string sVLAN_Prio = "4";
        public string sAppl_ID = "0";
        public bool xSubscriber = false;
        public bool xNdsCom = false;
        public string sType = "GOOSE";
        public bool xVLANActive = false;
   
        public bool xImported = false;
        private string _sImportedServerName;
        /// <summary>
        /// Turns a null backing value into an empty string and stores it, so callers and the XML
        /// writer get "" rather than null.
        /// </summary>
        public string ImportedServerName
        {
            get
            {
                if (String.IsNullOrEmpty(_sImportedServerName))
                {
                    _sImportedServerName = String.Empty;
                }
                return _sImportedServerName;
            }
            set { _sImportedServerName = value; }
        }

        private string _sImportedDeviceName;
        public string ImportedDeviceName
        {
            get
            {
                if (String.IsNullOrEmpty(_sImportedDeviceName))
                {
                    _sImportedDeviceName = String.Empty;
                }
                return _sImportedDeviceName;
            }
            set { _sImportedDeviceName = value; }
        }        

        //for GOOSE subscription
        public List<CGooseSubsciberMappingAttr> glSubsMappingList = new List<CGooseSubsciberMappingAttr>();
        /// <summary>
        /// One row of the subscriber mapping. Rows are saved in list order and rebuilt in that
        /// order on load. The XML methods here neither write nor read Number.
        /// </summary>
        public class CGooseSubsciberMappingAttr
        {
            public CGooseSubsciberMappingAttr() { }

            /// <summary>
            /// Sets only the member number, type and name; the other properties stay null, false or
            /// zero.
            /// </summary>
            public CGooseSubsciberMappingAttr(ENUM_GOOSE_STRUCT_TYPE eEnum_Type, int iMemberNumber, string sName)
            {
                this.MemberNumber = iMemberNumber;
                this.Enum_Type = eEnum_Type;
                this.Name = sName;
            }

            public int Number { get; set; }
            public string Name { get; set; }
            public string ReferenceName { get; set; }
            public string OriginalType { get; set; }
            public string VarType { get; set; }
            public string VarName { get; set; }
            public bool UseDefaultName { get; set; }
            public int MemberNumber { get; set; }
            public ENUM_GOOSE_STRUCT_TYPE Enum_Type { get; set; }
        }

        /// <summary>
        /// Values are persisted by member name through ToString and Enum.Parse, so renaming a
        /// member stops saved entries with the old name from loading.
        /// </summary>
        public enum ENUM_GOOSE_STRUCT_TYPE
        {
            ATTRIBUTE = 0,
            STRUCT_START = 1,
            STRUCT_STOP = 2,
            VAR = 3,
        }

        private string _sSrcMac=null;
        /// <summary>
        /// While the customization is loaded, the getter ignores the backing field. Values set from
        /// XML or SCL are then not returned, and the customization port MAC is the one emitted and
        /// saved.
        /// </summary>
        public string sSrcMAC
        {
            get
            {
                if (CustomizationHelper.IsVeltebexCustomizationLoaded())
                {
                    var customization = CustomizationHelper.GetCustomizationInstance();
                    if (customization != null)
                    {
                        string sMacString = customization.DefaultEthernetPort;
                        Validation.MacAddress oMac = new Validation.MacAddress(sMacString);
                        // An invalid customization MAC falls back to twelve zeros, so
                        // Create_CodeForElreViaV3 can still split it into six bytes.
                        if (!oMac.IsValid)
                            sMacString = "000000000000";
                        else
                            sMacString = oMac.GetMacAddress();

                        return sMacString;
                    }
                }
                // Without the customization this can be null, since the field starts as null and
                // is not given a default. Create_CodeForElreViaV3 then uses twelve zeros.
                return _sSrcMac;
            }
            set { _sSrcMac = value; }
        }
        /// <summary>
        /// Emitted as nSrcMasterIx in the V3 declaration and persisted as SrcIx.
        /// </summary>
        public int nSrcMasterIx = 0; //Source Master for sSrcMAC 

        /// <summary>
        /// Saved only while the customization is loaded; on load it is reset to false otherwise.
        /// </summary>
        public bool bFastGoose = false;

       
        /// <summary>
        /// Writes one declaration line: a tab, "fb" plus sName, padding from CGlobal.GetTab, then
        /// the initializer. For sName "Gcb1" the line starts with a tab and fbGcb1. xUsePortX9 is
        /// always FALSE here and no source MAC is included. sGooseID is placed between single
        /// quotes as it stands.
        /// </summary>
        public void Create_CodeForElreVia(System.IO.StreamWriter FileWriter)
        {
            string sCodeString = ": IEC61850_CDC_GoCB := ("; 
            sCodeString += "GoEna := " + (this.xEnabled ? "TRUE" : "FALSE") + ",";
            sCodeString += "xUsePortX9 := FALSE,";
            
            sCodeString += " GoID := '" + this.sGooseID + "',";
            sCodeString += " xVLANActive := " + (this.xVLANActive ? "TRUE" : "FALSE") + ",";
            sCodeString += " NdsCom := " + (this.xNdsCom ? "TRUE" : "FALSE") + ",";
            sCodeString += " ConfRev := " + this.sConfigRev + ",";
            sCodeString += " dwIntgPeriod := " + this.sMaxTime + ",";

            sCodeString += " DstAddress := (";
            sCodeString += "Addr := '" + this.sMAC.Replace("-", "") + "',";
            sCodeString += " PRIORITY := " + this.sVLAN_Prio + ",";
            sCodeString += " VID := " + this.sVLAN_ID + ",";
            sCodeString += " APPID := " + this.sAppl_ID;
            sCodeString += "));";

            FileWriter.WriteLine(C_TAB + "fb" + this.sName + CGlobal.GetTab("fb" + this.sName) + sCodeString);
        }

        public void Create_InitCodeForElreVia(System.IO.StreamWriter FileWriter)
        {
            // The block is referenced as LLN0.fb plus sName, so the declaration must belong to
            // LLN0. Dots become $$, which in a structured-text string literal stands for one $, so
            // "LLN0.DS1" is written as LLN0$$DS1.
            FileWriter.WriteLine(C_TAB + "IEC61850_Init_GoCB('LLN0', '" + this.sDataset.Replace(".", "$$") + "', ADR(LLN0.fb" +  this.sName + "));");
        }

        /// <summary>
        /// Builds the same call with ADR(fbDataSet) as an extra first argument, and returns the
        /// line without a newline instead of writing it.
        /// </summary>
        public string Create_InitCodeForElreVia()
        {
            return  C_TAB + "IEC61850_Init_GoCB(ADR(fbDataSet), 'LLN0', '" + this.sDataset.Replace(".", "$$") + "', ADR(LLN0.fb" + this.sName + "));";
        }

        public string Create_CodeForElreViaV3()
        {
            string strInitString;

            // The six Substring calls need at least twelve characters with no separators; a
            // shorter value throws ArgumentOutOfRangeException. For "0A1B2C3D4E5F" the array text
            // becomes 16#0A,16#1B,16#2C,16#3D,16#4E,16#5F.
            string sSrcMACVal = sSrcMAC ?? "000000000000";
            string sSrcMACStr = "16#LL,16#MM,16#NN,16#OO,16#PP,16#QQ";
            // Placeholders are replaced one at a time. As long as the value holds only hex digits,
            // a substituted pair cannot form a later placeholder.
            sSrcMACStr = sSrcMACStr.Replace("LL", sSrcMACVal.Substring(0, 2));
            sSrcMACStr = sSrcMACStr.Replace("MM", sSrcMACVal.Substring(2, 2));
            sSrcMACStr = sSrcMACStr.Replace("NN", sSrcMACVal.Substring(4, 2));
            sSrcMACStr = sSrcMACStr.Replace("OO", sSrcMACVal.Substring(6, 2));
            sSrcMACStr = sSrcMACStr.Replace("PP", sSrcMACVal.Substring(8, 2));
            sSrcMACStr = sSrcMACStr.Replace("QQ", sSrcMACVal.Substring(10, 2));

            strInitString = ": IEC61850_CDC_GoCB := (";
            strInitString += "GoEna := " + (this.xEnabled ? "TRUE" : "FALSE") + ",";
            
            strInitString += " GoID := '" + this.sGooseID + "'," ;
            strInitString += " xVLANActive := " + (this.xVLANActive ? "TRUE" : "FALSE") + ",";
            strInitString += " NdsCom := " + (this.xNdsCom ? "TRUE" : "FALSE") + ",";
            strInitString += " ConfRev := " + this.sConfigRev + ",";
            strInitString += " dwIntgPeriod := " + this.sMaxTime + ",";

            strInitString += " DstAddress := (";
                strInitString += "Addr := '" + this.sMAC.Replace("-", "") + "',";
                strInitString += " PRIORITY := " + this.sVLAN_Prio + ",";
                strInitString += " VID := " + this.sVLAN_ID + ",";
                strInitString += " APPID := " + this.sAppl_ID;
                // DstAddress closes with a comma here, unlike the older generator, because aSrcMac
                // and nSrcMasterIx follow inside the same initializer.
                strInitString += "),";


            strInitString += "aSrcMac :=[" + sSrcMACStr  + "],";
            strInitString += "nSrcMasterIx := " + this.nSrcMasterIx;
            strInitString += ");";

            // Uses the same tab, name and padding prefix as the older generator, but returns the
            // line rather than writing it.
            return  C_TAB + "fb" + this.sName + CGlobal.GetTab("fb" + this.sName) + strInitString;
        }

        /// <summary>
        /// Element names do not all match field names: sGooseID is written as ApplicationID and
        /// sAppl_ID as APPL_ID, and LoadDataFromXML reads the same names. sType is not saved.
        /// SrcMAC goes through the getter, so with the customization loaded the customization MAC
        /// is stored.
        /// </summary>
        public void SaveDataToXML(XmlWriter DeviceDataWriter)
        {
            DeviceDataWriter.WriteStartElement("GooseBlock");
            DeviceDataWriter.WriteElementString("Name", this.sName);
            DeviceDataWriter.WriteElementString("Description", this.sDescription);
            DeviceDataWriter.WriteElementString("NdsCom", Convert.ToString(xNdsCom));
            DeviceDataWriter.WriteElementString("ApplicationID", this.sGooseID);
            DeviceDataWriter.WriteElementString("MaxTime", this.sMaxTime);
            DeviceDataWriter.WriteElementString("MinTime", this.sMinTime);
            DeviceDataWriter.WriteElementString("Enable", Convert.ToString(this.xEnabled));
            DeviceDataWriter.WriteElementString("Subscriber", Convert.ToString(this.xSubscriber));
            DeviceDataWriter.WriteElementString("ConfigRev", this.sConfigRev);
            DeviceDataWriter.WriteElementString("Dataset", this.sDataset);
            DeviceDataWriter.WriteElementString("MAC", this.sMAC);
            DeviceDataWriter.WriteElementString("VLANActive",this.xVLANActive.ToString());
            DeviceDataWriter.WriteElementString("VLAN_ID", this.sVLAN_ID);
            DeviceDataWriter.WriteElementString("VLAN_PRIO", this.sVLAN_Prio);
            DeviceDataWriter.WriteElementString("APPL_ID", this.sAppl_ID);
            DeviceDataWriter.WriteElementString("SrcMAC", this.sSrcMAC);
            DeviceDataWriter.WriteElementString("SrcIx", this.nSrcMasterIx.ToString());
            DeviceDataWriter.WriteElementString("Imported", this.xImported.ToString());
            DeviceDataWriter.WriteElementString("ImportedServerName", ImportedServerName);
            DeviceDataWriter.WriteElementString("ImportedDeviceName", ImportedDeviceName);

            if (CustomizationHelper.IsVeltebexCustomizationLoaded())
            {
                DeviceDataWriter.WriteElementString("FastGoose", Convert.ToString(this.bFastGoose));
            }

            // Each mapping entry carries MemberNumber and Enum_Type as attributes. They are
            // written before the child elements because an XmlWriter accepts attributes only
            // before element content.
            foreach (CGooseSubsciberMappingAttr GooseMemberAttr in this.glSubsMappingList)
            {
                DeviceDataWriter.WriteStartElement("GooseSubscriberRxListEntry");
                DeviceDataWriter.WriteStartAttribute("MemberNumber");
                DeviceDataWriter.WriteValue(GooseMemberAttr.MemberNumber.ToString());
                DeviceDataWriter.WriteStartAttribute("Enum_Type");
                DeviceDataWriter.WriteValue(GooseMemberAttr.Enum_Type.ToString()); 

                DeviceDataWriter.WriteElementString("Name", GooseMemberAttr.Name);
                DeviceDataWriter.WriteElementString("ReferenceName", GooseMemberAttr.ReferenceName);
                DeviceDataWriter.WriteElementString("OriginalType", GooseMemberAttr.OriginalType);
                DeviceDataWriter.WriteElementString("VarName", GooseMemberAttr.VarName);                
                DeviceDataWriter.WriteElementString("VarType", GooseMemberAttr.VarType);                
                DeviceDataWriter.WriteElementString("UseDefaultName", GooseMemberAttr.UseDefaultName.ToString());
                DeviceDataWriter.WriteEndElement();
            }
            DeviceDataWriter.WriteEndElement();
        }

        /// <summary>
        /// Only the mapping list is cleared. Every other field keeps its current value when its
        /// element is missing, and unknown elements are ignored. Convert.ToBoolean and
        /// Convert.ToInt32 throw FormatException on text they cannot parse.
        /// </summary>
        public void LoadDataFromXML(XmlNode MainNode)
        {
            glSubsMappingList.Clear();
            foreach (XmlNode DeviceDataNode in MainNode.ChildNodes)
            {
                switch (DeviceDataNode.Name)
                {
                    case "FastGoose":
                        // Reset first, so the flag ends up false whenever the customization is not
                        // loaded, even if the file holds True.
                        this.bFastGoose = false;
                        if (!CustomizationHelper.IsVeltebexCustomizationLoaded())
                        {
                            break;
                        }
                        this.bFastGoose = Convert.ToBoolean(DeviceDataNode.InnerText);
                        break;
                    case "Name":
                        this.sName = DeviceDataNode.InnerText;
                        break;
                    case "Description":
                        this.sDescription = DeviceDataNode.InnerText;
                        break;
                    case "NdsCom":
                        this.xNdsCom = Convert.ToBoolean(DeviceDataNode.InnerText);
                        break;
                    case "Enable":
                        this.xEnabled = Convert.ToBoolean(DeviceDataNode.InnerText);
                        break;
                    case "Subscriber":
                        this.xSubscriber = Convert.ToBoolean(DeviceDataNode.InnerText);
                        break;
                    case "ConfigRev":
                        this.sConfigRev = DeviceDataNode.InnerText;
                        break;
                    case "ApplicationID":
                        this.sGooseID = DeviceDataNode.InnerText;
                        break;
                    case "MaxTime":
                        this.sMaxTime = DeviceDataNode.InnerText;
                        break;
                    case "MinTime":
                        this.sMinTime = DeviceDataNode.InnerText;
                        break;
                    case "Dataset":
                        this.sDataset = DeviceDataNode.InnerText;
                        break;
                    case "VLANActive":
                        this.xVLANActive = Convert.ToBoolean(DeviceDataNode.InnerText);
                        break;
                    case "MAC":
                        this.sMAC = DeviceDataNode.InnerText;
                        break;
                    case "VLAN_ID":
                        this.sVLAN_ID = DeviceDataNode.InnerText;
                        break;
                    case "VLAN_PRIO":
                        this.sVLAN_Prio = DeviceDataNode.InnerText;
                        break;
                    case "APPL_ID":
                        this.sAppl_ID = DeviceDataNode.InnerText;
                        break;
                    case "SrcMAC":
                        // Goes through the setter, but while the customization is loaded the
                        // getter keeps returning the customization MAC.
                        this.sSrcMAC = DeviceDataNode.InnerText;
                        break;
                    case "SrcIx":
                        this.nSrcMasterIx = Convert.ToInt32( DeviceDataNode.InnerText);
                        break;
                    case "Imported":
                        this.xImported = Convert.ToBoolean(DeviceDataNode.InnerText);
                        break;
                    case "ImportedServerName":
                        // Sets the backing fields directly; the getters later turn a null into an
                        // empty string.
                        this._sImportedServerName = DeviceDataNode.InnerText;
                        break;
                    case "ImportedDeviceName":
                        this._sImportedDeviceName = DeviceDataNode.InnerText;
                        break;
                    case "GooseSubscriberRxListEntry":
                        // A fresh entry for each element. Missing attributes leave MemberNumber 0
                        // and Enum_Type ATTRIBUTE, and missing children leave their properties at
                        // defaults.
                        CGooseSubsciberMappingAttr GooseAttr = new CGooseSubsciberMappingAttr();
                        foreach (XmlAttribute GooseNodeAttrib in DeviceDataNode.Attributes)
                        {
                          if (GooseNodeAttrib.Name == "MemberNumber")
                          {
                            GooseAttr.MemberNumber = Convert.ToInt32(GooseNodeAttrib.InnerText);
                          }
                          else if (GooseNodeAttrib.Name == "Enum_Type")
                          {
                            // Enum.Parse accepts a member name or numeric text and throws
                            // ArgumentException on anything else.
                            GooseAttr.Enum_Type = (ENUM_GOOSE_STRUCT_TYPE) Enum.Parse(typeof(ENUM_GOOSE_STRUCT_TYPE), GooseNodeAttrib.InnerText);
                          }
                        }

                        foreach (XmlNode GooseAttributeNode in DeviceDataNode.ChildNodes)
                        {
                            if (GooseAttributeNode.Name == "Name")
                            {
                                GooseAttr.Name = GooseAttributeNode.InnerText;
                            }
                            else if (GooseAttributeNode.Name == "ReferenceName")
                            {
                                GooseAttr.ReferenceName = GooseAttributeNode.InnerText;
                            }
                            else if (GooseAttributeNode.Name == "OriginalType")
                            {
                                GooseAttr.OriginalType = GooseAttributeNode.InnerText;
                            }
                            else if (GooseAttributeNode.Name == "VarName")
                            {
                                GooseAttr.VarName = GooseAttributeNode.InnerText;
                            }
                            else if (GooseAttributeNode.Name == "VarType")
                            {
                                GooseAttr.VarType = GooseAttributeNode.InnerText;
                            }
                            else if (GooseAttributeNode.Name == "UseDefaultName")
                            {
                                GooseAttr.UseDefaultName = Convert.ToBoolean(GooseAttributeNode.InnerText);
                            }
                        }
                        glSubsMappingList.Add(GooseAttr);
                        break;
                }
            }
        }

        /// <summary>
        /// Order matters. The GSEControl attributes set sName, which the profile lookup needs, so
        /// they must be read before it. Profile MaxTime and MinTime replace the Private values only
        /// when non-empty. Fields absent from every source keep their prior values.
        /// </summary>
        public void LoadDataFromSCL(XmlNode MainNode, List<CGlobal.cCommunicationProfile> lCommProfiles, ClogicalDevice cOwner)
        {
            foreach (XmlNode DeviceDataNode in MainNode.ChildNodes) 
            {
                if (DeviceDataNode.Name == "Private") 
                {
                    foreach (XmlAttribute DeviceDataNodeAttribute in DeviceDataNode.Attributes) 
                    {

                        if (DeviceDataNodeAttribute.Name == "NdsCom") {
                            this.xNdsCom = Convert.ToBoolean (DeviceDataNodeAttribute.InnerText);
                        } else if (DeviceDataNodeAttribute.Name == "Subscriber") {
                            this.xSubscriber = Convert.ToBoolean (DeviceDataNodeAttribute.InnerText);
                        } else if (DeviceDataNodeAttribute.Name == "MaxTime") {
                            this.sMaxTime = DeviceDataNodeAttribute.InnerText;
                        } else if (DeviceDataNodeAttribute.Name == "MinTime") {
                            this.sMinTime = DeviceDataNodeAttribute.InnerText;
                        } else if (DeviceDataNodeAttribute.Name == "Enabled") {
                            this.xEnabled = Convert.ToBoolean (DeviceDataNodeAttribute.InnerText);
                        } else if (DeviceDataNodeAttribute.Name == "SrcMAC") {
                            this.sSrcMAC = DeviceDataNodeAttribute.InnerText;
                        } else if (DeviceDataNodeAttribute.Name == "SrcIx") {
                            this.nSrcMasterIx = Convert.ToInt32( DeviceDataNodeAttribute.InnerText);
                        }                            
                    }
                }
            }

            foreach (XmlAttribute MainNodeAttribute in MainNode.Attributes) {
                switch (MainNodeAttribute.Name) {
                case "name":                        
                    this.sName = MainNodeAttribute.InnerText;
                    break;

                case "desc":
                    this.sDescription = MainNodeAttribute.InnerText;
                    break;

                case "datSet":
                    // SCL references use $ where this class uses dots, and the stored form starts
                    // with LLN0. after this step. "DS1" becomes "LLN0.DS1", and "LLN0$DS1" becomes
                    // "LLN0.DS1" and is left as it is by the prefix check.
                    this.sDataset = MainNodeAttribute.InnerText.Replace("$", ".");
                    // The length test keeps Substring(0, 5) from throwing on references shorter
                    // than five characters.
                    if (sDataset.Length >= 5)
                    {
                        if (this.sDataset.Substring(0, 5) != "LLN0.")
                            this.sDataset = "LLN0." + this.sDataset;
                    }
                    else
                    {
                        this.sDataset = "LLN0." + this.sDataset;
                    }
                    break;

                case "confRev":
                    this.sConfigRev = MainNodeAttribute.InnerText;
                    break;
                case "type":
                    this.sType = MainNodeAttribute.InnerText;
                    break;
                case "appID":
                    this.sGooseID = MainNodeAttribute.InnerText;
                    break;
                }
            }

            // Takes the first profile whose block name matches sName and whose instance id matches
            // the owner's name. With no match, the MAC, VLAN and APPID fields keep their current
            // values.
            CGlobal.cCommunicationProfile cCommProfile = lCommProfiles.Find(delegate(CGlobal.cCommunicationProfile x) { return ((x.sCBName == this.sName) && (x.sInstID == cOwner.sName)); });
            if (null != cCommProfile) 
            {
                this.sMAC = cCommProfile.sMAC;
                this.sVLAN_ID = cCommProfile.sVLAN_ID;
                this.sVLAN_Prio = cCommProfile.sVLAN_Prio;
                this.sAppl_ID = cCommProfile.sAPPL_ID;
                this.xVLANActive = cCommProfile.xEnableVLAN;
                this.sMaxTime = string.IsNullOrEmpty(cCommProfile.sMaxTime) ? this.sMaxTime : cCommProfile.sMaxTime;
                this.sMinTime = string.IsNullOrEmpty(cCommProfile.sMinTime) ? this.sMinTime : cCommProfile.sMinTime;
            }
        }

        /// <summary>
        /// Subscriber blocks produce no GSEControl output at all. Attributes are written first, and
        /// the optional Private child follows them.
        /// </summary>
        public void SaveDataToSCL(XmlWriter FileWriter)
        {
            if (!this.xSubscriber) {
                FileWriter.WriteStartElement("GSEControl");
                FileWriter.WriteStartAttribute("name");
                FileWriter.WriteValue(this.sName);
                FileWriter.WriteStartAttribute("desc");
                FileWriter.WriteValue(this.sDescription);

                FileWriter.WriteStartAttribute("datSet");
                string sDatSet = "";
                // Drops everything up to and including the first dot, the reverse of the LLN0.
                // prefix added on load: "LLN0.DS1" becomes "DS1". With no dot, IndexOf returns -1
                // and the whole string is kept.
                if (this.sDataset.Length > 0)
                {
                    sDatSet = this.sDataset.Substring(this.sDataset.IndexOf(".") + 1);
                }
                FileWriter.WriteValue(sDatSet);
                FileWriter.WriteStartAttribute("confRev");
                FileWriter.WriteValue(this.sConfigRev);
                FileWriter.WriteStartAttribute("type");
                FileWriter.WriteValue(this.sType);
                FileWriter.WriteStartAttribute("appID");
                FileWriter.WriteValue(this.sGooseID);
                // Private is written only when the options checkbox is checked, and only after
                // every attribute, because no attribute can follow it. Booleans are written as
                // lowercase true or false, which Convert.ToBoolean reads back on load.
                if (CGlobal.gframeOptions.chbxfrmOptions_SCLPrivate.Checked == true)
                {
                    FileWriter.WriteStartElement("Private");
                        FileWriter.WriteStartAttribute("NdsCom");
                        FileWriter.WriteValue(this.xNdsCom);
                        FileWriter.WriteStartAttribute("Subscriber");
                        FileWriter.WriteValue(this.xSubscriber);
                        FileWriter.WriteStartAttribute("MaxTime");
                        FileWriter.WriteValue(this.sMaxTime);
                        FileWriter.WriteStartAttribute("MinTime");
                        FileWriter.WriteValue(this.sMinTime);                    
                        FileWriter.WriteStartAttribute("Enabled");
                        FileWriter.WriteValue(this.xEnabled);
                        FileWriter.WriteStartAttribute("SrcMAC");
                        FileWriter.WriteValue(this.sSrcMAC);
                        FileWriter.WriteStartAttribute("SrcIx");
                        FileWriter.WriteValue(this.nSrcMasterIx);

                    FileWriter.WriteEndElement();
                }
                FileWriter.WriteEndElement();
            }
        }


    }
}
