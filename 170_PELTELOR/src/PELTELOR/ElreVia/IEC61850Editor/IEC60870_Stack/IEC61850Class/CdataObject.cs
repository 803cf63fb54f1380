/*
 * Builds and saves tree nodes for the data objects of a logical node, plus a small class that
 * describes one editable property. A CdataObject takes its name, class name and option from a
 * description record. It then looks up the common data class named by sCDC, filters that class's
 * attributes by option and logical node name, and adds one CdataAttribute child for each attribute
 * it keeps, grouped by functional constraint. The display text can carry padded description or
 * summary text in braces. SaveDataToXML and LoadDataFromXML write and read the node's own values
 * and its property list, and Clone deep-copies that list through CiecClassProperty.Clone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class
{
    /// <summary>
    /// A data object node in the editor tree. Its children are CdataAttribute nodes, or CdataObject
    /// nodes when it was filled by copying another node.
    /// </summary>
    public class CdataObject : TreeNode, I61850Object
    {
        public string sType { get; set; }
        public string sName {get; set; }
        /// <summary>
        /// Handed to every attribute created under this node. It is set from the description
        /// record, from CheckAltType or from saved XML.
        /// </summary>
        public bool xAltTypeEnable = false;
        /// <summary>
        /// Holds the name exactly as given, including any part before the first '.'. sName and the
        /// display text keep only the part after it.
        /// </summary>
        public string sFullName = "";
        public string sSCLInstanz = "";
        public string sCDC="";
        public string sOption = "";
        public string sDescription = "";
        public int nInstanz = 0;
        public int nSortIx = 0;
        /// <summary>
        /// The constructor replaces this list with the one CGlobal.GetMyProperties returns for this
        /// type's name. The XML methods save and load it.
        /// </summary>
        public List<CiecClassProperty> lProperties = new List<CiecClassProperty>();

        public CdataObject()
        {
            this.ImageIndex = 3;
            this.SelectedImageIndex = 3;
            // The property set is looked up by the runtime type name, so a derived class would get
            // the set registered under its own name.
            this.lProperties = CGlobal.GetMyProperties(this.GetType().Name);
        }

        /// <summary>
        /// Fills this node from a global description record. When xSetAttributs is true, attribute
        /// children are built with an empty logical node name, so attributes with option AC_LN0_EX
        /// are left out unless the debug select-all option is checked.
        /// </summary>
        public void SetNewDataObject(CGlobal.stcDataObject tyDataObject, bool xSetAttributs, bool xSetDescriptionText)
        {
            int i=0;
            string sSpaceText="";

            // Keeps only the text after the first '.'. For "Abc.Def.Ghi" the index is 3, and
            // Substring(4, 11 - 3 - 1 = 7) gives "Def.Ghi".
            if (tyDataObject.sName.IndexOf('.') != -1)
            {
                this.sName = tyDataObject.sName.Substring(1 + tyDataObject.sName.IndexOf('.'), 
                    (tyDataObject.sName.Length) - tyDataObject.sName.IndexOf('.') - 1);
            }
            else
            {
                this.sName = tyDataObject.sName;
            }
            this.sCDC = tyDataObject.sAttribute;
            this.sOption = tyDataObject.sOption;
            this.Text = this.sName;
            this.sFullName = tyDataObject.sName;
            this.nSortIx = tyDataObject.nSortIx;
            this.xAltTypeEnable = tyDataObject.xAltTypeEnable;
            // The description is looked up by the shortened name, not by sFullName.
            this.sDescription = SpeichernLaden.CXMLPrgDescription.GetAbbDescription(this.sName);

            if (xSetAttributs)
            {
                CheckAttributeNodes("", this);
            }
            // The single & evaluates both operands, so the options checkbox is read even when
            // xSetDescriptionText is false. CGlobal.gframeOptions must therefore be set before
            // this runs.
            if (xSetDescriptionText & CGlobal.gframeOptions.chbxfrmOptions_ShowDescriptionDO.Checked)
            {
                if(this.sDescription !="")
                {
                    // Adds one space for each i from 0 to 19 that is greater than the name length,
                    // which gives 19 minus the length. A 4-character name gets i = 5..19, that is
                    // 15 spaces, so the brace starts at column 19. Names of 19 or more characters
                    // get no padding.
                    for(i=0;i!=20;i++)
                    {
                        if(this.sName.Length <i)
                        {
                            sSpaceText = sSpaceText + " ";
                        }
                    }
                }
                // Runs whenever the flag and the option are on. With an empty description no
                // padding is built, and "{}" is still appended.
                this.Text = this.Text + sSpaceText + "{" + this.sDescription + "}";
            }
        }

        /// <summary>
        /// Copies another data object node. Every child of the source must be a CdataObject because
        /// the foreach casts each one. Each copied child gets fresh attribute nodes built from its
        /// own CDC with an empty logical node name. When the source has children, this node gets no
        /// attribute children of its own; otherwise its attributes are built from sCDC.
        /// </summary>
        public void SetNewDataObject(System.Windows.Forms.TreeNode tnNewDataObject)
        {
            CdataObject cNewDataObject = (CdataObject)tnNewDataObject;
            CdataObject cNewChildNode = new CdataObject();

            this.sName = cNewDataObject.sName;
            this.sCDC = cNewDataObject.sCDC;
            this.sOption = cNewDataObject.sOption;
            this.Text = this.sName;
            this.sFullName = cNewDataObject.sFullName;
            this.nSortIx = cNewDataObject.nSortIx;
            this.xAltTypeEnable = cNewDataObject.xAltTypeEnable;
            this.sDescription = SpeichernLaden.CXMLPrgDescription.GetAbbDescription(this.sName);

            if (tnNewDataObject.Nodes.Count > 0)
            {
                foreach (CdataObject temp in tnNewDataObject.Nodes)
                {
                    cNewChildNode = new CdataObject();
                    cNewChildNode.sName = temp.sName;
                    cNewChildNode.sCDC = temp.sCDC;
                    cNewChildNode.sOption = temp.sOption;
                    cNewChildNode.Text = temp.sName;
                    cNewChildNode.sFullName = temp.sFullName;
                    cNewChildNode.nSortIx = temp.nSortIx;
                    // The child's description is copied rather than looked up again, and its text
                    // is the bare name without braces.
                    cNewChildNode.sDescription = temp.sDescription;

                    CheckAttributeNodes("", cNewChildNode);
                    this.Nodes.Add(cNewChildNode);
                }
            }
            else
            {
                CheckAttributeNodes("", this);
            }
        }

        /// <summary>
        /// Fills this node from the 61850 description of a data object inside the logical node
        /// sLNName. Through CheckConditionDA, sLNName decides whether AC_LN0_EX attributes are
        /// kept. It also decides whether Mod.stVal gets an initial value of "1" in LLN0.
        /// </summary>
        public void SetNewDataObject(string sLNName, SpeichernLaden.CXML61850Description.CdesDataObject cNewDataObject,
            bool xSetAttributs, bool xSetDescriptionText)
        {
            int i = 0;
            string sSpaceText = "";

            if (cNewDataObject.Name.IndexOf('.') != -1)
            {
                this.sName = cNewDataObject.Name.Substring(1 + cNewDataObject.Name.IndexOf('.'), (cNewDataObject.Name.Length) - cNewDataObject.Name.IndexOf('.') - 1);
            }
            else
            {
                this.sName = cNewDataObject.Name;
            }
            this.sCDC = cNewDataObject.CDCName;
            this.sOption = cNewDataObject.Option;
            this.Text = this.sName;
            this.sFullName = cNewDataObject.Name;
            this.nSortIx = cNewDataObject.Index;
            // Must come after sName is assigned, because CheckAltType switches on it.
            this.xAltTypeEnable = this.CheckAltType();
            this.sDescription = SpeichernLaden.CXMLPrgDescription.GetAbbDescription(this.sName);

            if (xSetAttributs)
            {
                CheckAttributeNodes(sLNName, this);
            }
            if (xSetDescriptionText & CGlobal.gframeOptions.chbxfrmOptions_ShowDescriptionDO.Checked)
            {
                if (this.sDescription != "")
                {
                    for (i = 0; i != 20; i++)
                    {
                        if (this.sName.Length < i)
                        {
                            sSpaceText = sSpaceText + " ";
                        }
                    }
                }
                this.Text = this.Text + sSpaceText + "{" + this.sDescription + "}";
            }
        }

        /// <summary>
        /// Returns true only for the sixteen listed data object names, and always false when the
        /// current edition is "E2". The result goes into xAltTypeEnable and is later handed to each
        /// attribute that is created.
        /// </summary>
        private bool CheckAltType()
        {
            bool xResult = false;

            if (CGlobal.gsCurrentEdition == "E2")
            {
                return false;
            }

            switch (this.sName)
            {
                case "Mod":
                case "Beh":
                case "Health":
                case "PhyHealth":
                case "EEHealth":
                case "FanCtl":
                case "FanCtlGen":
                case "PmpCtl":
                case "PmpCtlGen":
                case "RstMod":
                case "GnSt":
                case "ShOpCap":
                case "CBOpCap":              
                case "POWCap":
                case "SwTyp":
                case "SwOpCap":
                    xResult = true;
                    break;
                default:
                    break;
            }

            return xResult;
        }

        /// <summary>
        /// Fetches the common data class named by the parent's sCDC and builds its attribute
        /// children.
        /// </summary>
        private void CheckAttributeNodes(string sLNName, CdataObject tnParentNode)
        {
            SpeichernLaden.CXML61850Description.CdesCommonDataClass cCDC;

            cCDC = SpeichernLaden.CXML61850Description.GetCDC(tnParentNode.sCDC);

            CreateNewAttribute(sLNName, tnParentNode, cCDC);
        }

        /// <summary>
        /// Works in two passes. The first pass collects the distinct FC values, in order of first
        /// appearance, of the attributes that pass CheckConditionDA. The second pass goes through
        /// that list and, for each FC, walks all attributes again and appends the ones that match,
        /// so the children are grouped by FC. Example: stVal(ST), q(ST), ctlModel(CF), t(ST) become
        /// stVal, q, t, ctlModel.
        /// </summary>
        private void CreateNewAttribute(string sLNName, CdataObject tnParentNode, SpeichernLaden.CXML61850Description.CdesCommonDataClass cCDC)
        {
            CdataAttribute cNewAttribute;
            ArrayList lNewFCList = new ArrayList();
            bool xNewFCName;

            //neue Functional Constraint Name
            foreach (SpeichernLaden.CXML61850Description.CdesDataAttribute temp in cCDC.Attributes)
            {
                if (CheckConditionDA(sLNName, temp.Option))
                {
                    xNewFCName = true;
                    // A linear duplicate check, so each FC is stored once.
                    foreach (object FCName in lNewFCList)
                    {
                        if ((string)FCName == temp.FC)
                        {
                            xNewFCName = false;
                            break;
                        }
                    }
                    if (xNewFCName)
                    {
                        lNewFCList.Add(temp.FC);
                    }
                }
            }

            //neke FCName im Baum
            foreach (string FCName in lNewFCList)
            {
                CdataAttribute cArrayLenAttribut = null;

                foreach (SpeichernLaden.CXML61850Description.CdesDataAttribute tyAttribute in cCDC.Attributes)
                {
                    // An attribute is skipped only when it fails the check and its FC is empty. An
                    // attribute that fails the check but has an FC collected in the first pass is
                    // still created in that FC's group.
                    if ((CheckConditionDA(sLNName, tyAttribute.Option) == false) & tyAttribute.FC == "")
                    {
                        continue;
                        //nicht darstellen
                    }
                    else if (tyAttribute.FC == FCName)
                    {
                        cNewAttribute = new CdataAttribute();
                        cNewAttribute.SetNewAttribute(tyAttribute.Name, tyAttribute.FC, tyAttribute.AttributeType, 
                            tyAttribute.AttributeAltType, tyAttribute.Option, (int)tyAttribute.ValueAccess, 
                            tyAttribute.TriggerOption, tyAttribute.AccessTypInfo, 
                            tnParentNode.xAltTypeEnable, tyAttribute.InitValue);
                        tnParentNode.Nodes.Add(cNewAttribute);

                        //Besonderheiten: Mod.stVal im LLN0 wird mit "1" vorbelegt!
                        if ((sLNName == "LLN0") && (sName == "Mod") && (cNewAttribute.sName == "stVal"))
                        {
                            // The lookup goes by the property's XML name. If the attribute has no
                            // such property, nothing is set.
                            CiecClassProperty cInitValue = cNewAttribute.lProperties.Find(x => x.gtyXMLSave.sName == "sMonitoringInitValue");
                            if (cInitValue != null)
                            {
                                cInitValue.gtyValue.sValue = "1";
                            }
                        }

                        // Only the last ARRAYIX attribute within one FC group is kept, because the
                        // variable is reset for each FC.
                        if ((cNewAttribute.aTypeAttributes.Length > 0) && (cNewAttribute.aTypeAttributes[0] == "ARRAYIX"))
                        {
                            //STRUCTURED - VECTOR : "ARRAYIX" !
                            cArrayLenAttribut = cNewAttribute;
                        }
                    }
                }
                if (cArrayLenAttribut != null)
                {
                    // Called once per FC group, after all of that group's attributes are in the
                    // tree, with that attribute's integer value.
                    CGlobal.ChangeArrayLen(cArrayLenAttribut.sIntValue, cArrayLenAttribut);
                }
            }
        }

        /// <summary>
        /// Keeps attributes whose option is M, AC_NSG_M or AC_ST, keeps AC_LN0_EX only inside LLN0,
        /// and keeps every attribute while the debug select-all option is checked. The single |
        /// reads the checkbox on every call.
        /// </summary>
        private bool CheckConditionDA(string sLNName, string sOption)
        {
            if (
                    (sOption == "M") |
                    (CGlobal.gframeOptions.chbxfrmOptions_DebugSelectAllDO.Checked) |
                    (sOption == "AC_NSG_M") |
                    (sOption == "AC_ST") |
                    ((sOption == "AC_LN0_EX") && (sLNName == "LLN0"))
                )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the display text from the shortened full name plus the summary text of each
        /// CdataAttribute child. The pieces are joined in child order and the last character of the
        /// result is removed before it is wrapped in braces; with no summary text, the text is just
        /// the name. Padding follows the same 19-column rule as SetNewDataObject but measures
        /// sName, not the shortened full name.
        /// </summary>
        public void GetZusatztext()
        {
            string sZusatzText = "";
            string sSpaceText = "";
            CdataAttribute cNewDataAttribute;
            int i;
            string sTemp;

            if (this.sFullName.IndexOf('.') != -1)
            {
                sTemp = this.sFullName.Substring(1 + this.sFullName.IndexOf('.'), (this.sFullName.Length) - this.sFullName.IndexOf('.') - 1);
            }
            else
            {
                sTemp = this.sFullName;
            }

            foreach (TreeNode tnChildNode in this.Nodes)
            {
                // Compares the exact runtime type name, so sub data objects and types derived from
                // CdataAttribute are not included.
                if (tnChildNode.GetType().Name == "CdataAttribute")
                {
                    cNewDataAttribute = (CdataAttribute)tnChildNode;

                    sZusatzText = sZusatzText + cNewDataAttribute.GetZusatzText();
                }
            }
            if(sZusatzText.Length !=0)
            {
                sSpaceText = "";
                for(i=0;i!=20;i++)
                {
                    if(this.sName.Length <i)
                    {
                        sSpaceText = sSpaceText + " ";
                    }
                }
                sZusatzText = sZusatzText.Remove(sZusatzText.Length-1);
                this.Text = sTemp + sSpaceText + "{" + sZusatzText + "}";
            }
            else
            {
                this.Text = sTemp;
            }
        }

        /// <summary>
        /// Writes this node's fixed fields, its properties and then all its children recursively
        /// inside one element, so the XML mirrors the subtree. A property entry is written only
        /// when its XML name is non-null. xAltTypeEnable is written as "True" or "False", which
        /// Convert.ToBoolean reads back in LoadDataFromXML.
        /// </summary>
        public void SaveDataToXML(XmlWriter DeviceDataWriter)
        {
            DeviceDataWriter.WriteStartElement(CGlobal.TAG_DATAOBJECT);
            DeviceDataWriter.WriteElementString(CGlobal.TAG_OBJECTNAME, this.sName);
            DeviceDataWriter.WriteElementString(CGlobal.TAG_OBJECTTEXT, this.sFullName);
            DeviceDataWriter.WriteElementString(CGlobal.TAG_CDC, this.sCDC);
            DeviceDataWriter.WriteElementString(CGlobal.TAG_INSTANZNR, this.nInstanz.ToString());
            DeviceDataWriter.WriteElementString(CGlobal.TAG_OPTION, this.sOption);
            DeviceDataWriter.WriteElementString(CGlobal.TAG_ALTTYPEENABLE, this.xAltTypeEnable.ToString());
            DeviceDataWriter.WriteElementString(CGlobal.TAG_SORTIX, this.nSortIx.ToString());

            if (this.lProperties != null)
            {
                foreach (CiecClassProperty tyClassProperty in this.lProperties)
                {
                    if (tyClassProperty.gtyXMLSave.sName != null)
                    {
                        DeviceDataWriter.WriteElementString(tyClassProperty.gtyXMLSave.sName, tyClassProperty.gtyValue.sValue);
                    }
                }
            }


            // Any child whose type is not exactly CdataAttribute is cast to CdataObject, and any
            // other node type there throws InvalidCastException.
            foreach (TreeNode tnChildNode in this.Nodes)
            {
                //Elemente oder Unterknoten abarbeiten
                if (tnChildNode.GetType().Name == "CdataAttribute")
                {
                    ((CdataAttribute)tnChildNode).SaveDataToXML(DeviceDataWriter);
                }
                else
                {
                    ((CdataObject)tnChildNode).SaveDataToXML(DeviceDataWriter);
                }
            }

            DeviceDataWriter.WriteEndElement(); //</DataObject>
        }

        /// <summary>
        /// Reads only this node's own values and turns no child elements into tree nodes. Unknown
        /// elements are matched against the property list by XML name, and the first match takes
        /// the value. The integer tags throw FormatException on text that is not a number.
        /// </summary>
        public void LoadDataFromXML(XmlNode MainNode)
        {
            foreach (XmlNode ChildNode in MainNode.ChildNodes)
            {
                switch (ChildNode.Name)
                {
                    case CGlobal.TAG_OBJECTNAME:
                        this.sName = ChildNode.InnerText;
                        break;
                    case CGlobal.TAG_OBJECTTEXT:
                        // The display text gets the part after the first '.', while sFullName
                        // keeps the whole string.
                        if (ChildNode.InnerText.IndexOf('.') != -1)
                        {
                            this.Text = ChildNode.InnerText.Substring(1 + ChildNode.InnerText.IndexOf('.'), (ChildNode.InnerText.Length) - ChildNode.InnerText.IndexOf('.') - 1);
                        }
                        else
                        {
                            this.Text = ChildNode.InnerText;
                        }
                        this.sFullName = ChildNode.InnerText;
                        break;
                    case CGlobal.TAG_CDC:
                        this.sCDC = ChildNode.InnerText;
                        break;
                    case CGlobal.TAG_INSTANZNR:
                        this.nInstanz = Convert.ToInt32(ChildNode.InnerText);
                        break;
                    case CGlobal.TAG_OPTION:
                        this.sOption = ChildNode.InnerText;
                        break;
                    case CGlobal.TAG_ALTTYPEENABLE:
                        this.xAltTypeEnable = Convert.ToBoolean(ChildNode.InnerText);
                        break;
                    case CGlobal.TAG_SORTIX:
                        this.nSortIx = Convert.ToInt32(ChildNode.InnerText);
                        break;
                    default:
                        foreach (CiecClassProperty tyClassProperty in this.lProperties)
                        {
                            if (ChildNode.Name == tyClassProperty.gtyXMLSave.sName)
                            {
                                tyClassProperty.gtyValue.sValue = ChildNode.InnerText;
                                break;
                            }
                        }
                        break;
                }
            }

            // Runs after the loop, so it uses the final sName whatever the element order.
            this.sDescription = SpeichernLaden.CXMLPrgDescription.GetAbbDescription(this.sName);
        }

        /// <summary>
        /// Hands each SCL child that has a name attribute to the CdataAttribute child of the same
        /// name. Names with no matching attribute are ignored, so the attribute children must be
        /// built before this is called.
        /// </summary>
        public void LoadDataFromSCL(XmlNode MainNode)
        {
            CdataAttribute cNewAttribut;
            XmlNode cTempName;

            foreach (XmlNode tempNode in MainNode)
            {
                // Child nodes that have no attribute collection, such as text or comment nodes,
                // are skipped.
                if (tempNode.Attributes == null)
                {
                    continue;
                }
                cTempName = tempNode.Attributes.GetNamedItem("name");

                if (cTempName != null)
                {
                    cNewAttribut = GetDataAttribute(cTempName.InnerText);
                    if (cNewAttribut != null)
                    {
                        cNewAttribut.ReadDataFormSCL(tempNode);
                    }
                }
            }
        }

        private CdataAttribute GetDataAttribute(string sName)
        {
            // Only CdataAttribute children are matched; sub data object children are skipped.
            foreach (TreeNode tnChildNode in this.Nodes)
            {
                CdataAttribute cLDeviceNode = tnChildNode as CdataAttribute;
                if ((cLDeviceNode != null) && (cLDeviceNode.sName == sName))
                {
                    return cLDeviceNode;
                }
            }
            // A null result makes LoadDataFromSCL skip that SCL entry.
            return null;
        }

        /// <summary>
        /// base.Clone copies the tree node together with its child nodes, and the fields of this
        /// class are then copied by hand. Each property is cloned, so the copy's values can change
        /// without touching this node's list.
        /// </summary>
        public override object Clone()
        {
            CdataObject cNewCDataObject = new CdataObject();

            cNewCDataObject = (CdataObject)base.Clone();
            cNewCDataObject.xAltTypeEnable = xAltTypeEnable;
            cNewCDataObject.sName = sName;
            cNewCDataObject.sFullName = sFullName;
            cNewCDataObject.sSCLInstanz = sSCLInstanz;
            cNewCDataObject.sCDC = sCDC;
            cNewCDataObject.nInstanz = nInstanz;
            cNewCDataObject.sOption = sOption;
            cNewCDataObject.sDescription = sDescription;
            cNewCDataObject.nSortIx = nSortIx;

            cNewCDataObject.lProperties = new List<CiecClassProperty>();
            foreach (CiecClassProperty cChildNode in lProperties)
            {
                CiecClassProperty cNewiecClassProperty = new CiecClassProperty();
                cNewiecClassProperty = (CiecClassProperty)cChildNode.Clone();
                cNewCDataObject.lProperties.Add(cNewiecClassProperty);
            }

            return cNewCDataObject;
        }
    }//end_public class CdataObject : TreeNode

    /// <summary>
    /// An editable property with a value and limits, a position, a condition, an XML save name and
    /// descriptions keyed by string. Change notices reach subscribers through PropertyChangedEvent,
    /// which passes the property itself along.
    /// </summary>
    public class CiecClassProperty
    {
        public delegate void SenderHandler(object sender, EventArgs e, CiecClassProperty cRaiseProperty);//Delegate als Methoden-Container: gleichartige reihe an Überladungen

        public struct stcDescription
        {
            public string sLabel;
            public string sDescription;
            public string sTooltip;
        }

        public struct stcPosition
        {
            public string sHor;
            public string sVer;
        }

        public struct stcValue
        {
            public string sValue;
            public string sDefault;
            public string sType;
            public string sMin;
            public string sMax;
        }

        public struct stcCondition
        {
            public string sCondition;
            public string sType;
        }

        public struct stcXMLSave
        {
            public string sName;
            public bool xSave;
        }

        public stcXMLSave gtyXMLSave;
        public string gsWForm = "";
        public stcPosition gtyPosition;
        public stcValue gtyValue;
        public stcCondition gtyCondition;
        public SortedList<string, stcDescription> gslDescription = new SortedList<string, stcDescription>();

        public event SenderHandler PropertyChangedEvent;

        /// <summary>
        /// Subscribes only when the owner's runtime type name is exactly CServer; any other owner
        /// is ignored.
        /// </summary>
        public void RegisterEvent(Object oOwner)
        {
            if (oOwner.GetType().Name == "CServer")
            {
                CServer cServer = (CServer)oOwner;
                this.PropertyChangedEvent += new SenderHandler(cServer.Event_PropertyChanged);
            }
        }

        /// <summary>
        /// Adapts a standard EventHandler signature by adding this property as the third argument.
        /// </summary>
        public void Event_PropertyChanged(object sender, EventArgs e)
        {
            if (this.PropertyChangedEvent != null) // Überprüfung, ob jemand zugehört hat
                this.PropertyChangedEvent(sender, e, this); // alle Objekte, die über das Event beim Sender angemeldet sind, werden über dessen Aufruf informiert
        }
        /// <summary>
        /// The structs are copied by value and the description list is rebuilt, so the copy shares
        /// no list with this one. Event subscribers are not carried over to the copy.
        /// </summary>
        public object Clone()
        {
            CiecClassProperty cNewiecClassProperty = new CiecClassProperty();

            cNewiecClassProperty.gtyXMLSave = gtyXMLSave;
            cNewiecClassProperty.gsWForm = gsWForm;
            cNewiecClassProperty.gtyPosition = gtyPosition;
            cNewiecClassProperty.gtyValue = gtyValue;
            cNewiecClassProperty.gslDescription = new SortedList<String, stcDescription>();
            cNewiecClassProperty.gtyCondition = gtyCondition;

            foreach (KeyValuePair<string, stcDescription> tyDesc in gslDescription)
            {
                cNewiecClassProperty.gslDescription.Add(tyDesc.Key, tyDesc.Value);
            }

            return cNewiecClassProperty;
        }

    }
}
