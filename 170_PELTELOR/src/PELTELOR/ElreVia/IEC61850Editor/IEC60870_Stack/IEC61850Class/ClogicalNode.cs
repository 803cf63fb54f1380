/*
 * Tree node for a logical node. It looks up the node's class in the 61850 description and copies
 * its full name, group, edition and norm, and it can fill itself with CdataObject children for the
 * data objects that pass CheckConditionDO. A node named LLN0 drops its property list entirely, and
 * the save and load methods check for that null list. SaveDataToXML writes the node's values, its
 * properties and each data object child. LoadDataFromXML restores the values and properties,
 * repeats the description lookup and takes the prefix from the sLNPraefix property when that
 * property exists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class
{
    public class ClogicalNode : TreeNode, I61850Object
    {
        /// <summary>
        /// Written to XML as its own element, but on load the sLNPraefix property overwrites it
        /// when that property exists.
        /// </summary>
        public string sPraefix;
        public string sName { get; set; }
        public string sType { get; set; }
        /// <summary>
        /// On load the same text is also copied into the sLNIndex property.
        /// </summary>
        public int nInstanz { get; set; }
        public string sDescription = "";
        public string sGroup = "";
        public string sEdition = "";
        public string sNorm = "";
        public string sSCLInstanz = "";

        public List<CiecClassProperty> lProperties = new List<CiecClassProperty>();

        public ClogicalNode()
        {
            this.ImageIndex = 2;
            this.SelectedImageIndex = 2;
            this.lProperties = CGlobal.GetMyProperties(this.GetType().Name);
        }

        /// <summary>
        /// Sets the name and text, then looks the name up; when the lookup fails, the description
        /// fields keep their old values. With xCheckNextSubnodes, every data object that passes
        /// CheckConditionDO becomes a child with attributes and no description text. This includes
        /// names containing '.', which CdataObject shortens to the part after the first dot.
        /// </summary>
        public void SetNewLogicalNode(string sName, bool xCheckNextSubnodes)
        {
            this.sName = sName;
            this.Text = sName;
            CdataObject cDataObject;
            SpeichernLaden.CXML61850Description.CdesLogicalNode cNewLogicalNode = SpeichernLaden.CXML61850Description.GetLogicalNode(this.sName);

            if (cNewLogicalNode != null)
            {
                this.sDescription = cNewLogicalNode.FullName;
                this.sGroup = cNewLogicalNode.Group;
                this.sEdition = cNewLogicalNode.Edition;
                this.sNorm = cNewLogicalNode.Norm;
            }

            //nächste Untereinheit setzen CdataObject
            if (xCheckNextSubnodes && (cNewLogicalNode != null))
            {
                foreach (SpeichernLaden.CXML61850Description.CdesDataObject tempchild in cNewLogicalNode.DataObjects)
                {
                    if (CheckConditionDO(tempchild.Option))
                    {
                        cDataObject = new CdataObject();

                        cDataObject.SetNewDataObject(this.sName, tempchild, true, false);
                        this.Nodes.Add(cDataObject);
                    }
                }
            }

            //LLN = Name LLN0 -> keine Properties
            if (this.sName == "LLN0")
            {
                // A null list makes SaveDataToXML and LoadDataFromXML skip properties for LLN0.
                // This runs after the children are built, while CheckConditionDO already had the
                // name.
                this.lProperties = null;
            }
        }

        /// <summary>
        /// Uses the already set sName. An unknown name makes cNewLogicalNode null and no data
        /// objects are created.
        /// </summary>
        public void SetNewLogicalNode()
        {
            SpeichernLaden.CXML61850Description.CdesLogicalNode cNewLogicalNode = SpeichernLaden.CXML61850Description.GetLogicalNode(this.sName);

            if (cNewLogicalNode != null)
            {
                this.sDescription = cNewLogicalNode.FullName;
                this.sGroup = cNewLogicalNode.Group;
                this.sEdition = cNewLogicalNode.Edition;
                this.sNorm = cNewLogicalNode.Norm;
            }

            //nächste Untereinheit setzen
            CdataObject cDataObject;
            if (cNewLogicalNode != null)
            foreach (SpeichernLaden.CXML61850Description.CdesDataObject tempchild in cNewLogicalNode.DataObjects)
            {
                // Unlike the other overload, this skips names that contain '.', so only top-level
                // data objects are created. The single & evaluates both checks.
                if (CheckConditionDO(tempchild.Option) & (tempchild.Name.IndexOf('.') == -1))
                {
                    cDataObject = new CdataObject();

                    cDataObject.SetNewDataObject(this.sName, tempchild, true, false);
                    this.Nodes.Add(cDataObject);
                }
            }

            //LLN = Name LLN0 -> keine Properties
            if (this.sName == "LLN0")
            {
                this.lProperties = null;
            }
        }

        /// <summary>
        /// Keeps options M and PICS_SUBST, keeps C1_STANDARD only when this node is LLN0, and keeps
        /// everything while the debug select-all option is checked. It reads this.sName, so the
        /// name must be set before the call.
        /// </summary>
        private bool CheckConditionDO(string sOption)
        {
            if (
                    (sOption == "M") |
                    (CGlobal.gframeOptions.chbxfrmOptions_DebugSelectAllDO.Checked) |
                    (sOption == "PICS_SUBST") |
                    ((sOption == "C1_STANDARD") && (sName == "LLN0"))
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
        /// The foreach casts every child to CdataObject. The prefix and instance are written before
        /// the properties, and a property is written only when its XML name is non-empty.
        /// </summary>
        public void SaveDataToXML(XmlWriter DeviceDataWriter)
        {
            #region XML-Aufruf des LogicalNodes
            DeviceDataWriter.WriteStartElement(CGlobal.TAG_LOGICALNODE);
            DeviceDataWriter.WriteElementString(CGlobal.TAG_NODENAME, this.sName);
            DeviceDataWriter.WriteElementString(CGlobal.TAG_NODETEXT, this.Text);
            DeviceDataWriter.WriteElementString(CGlobal.TAG_NODEINSTANZ, Convert.ToString(this.nInstanz));
            DeviceDataWriter.WriteElementString(CGlobal.TAG_NODEPRAEFIX, Convert.ToString(this.sPraefix));

            if (this.lProperties != null)
            {
                foreach (CiecClassProperty tyClassProperty in this.lProperties)
                {
                    if ((tyClassProperty.gtyXMLSave.sName != null) && (tyClassProperty.gtyXMLSave.sName != ""))
                    {
                        DeviceDataWriter.WriteElementString(tyClassProperty.gtyXMLSave.sName, tyClassProperty.gtyValue.sValue);
                    }
                }
            }
            foreach (CdataObject cChildNode in this.Nodes)
            {
                cChildNode.SaveDataToXML(DeviceDataWriter);
            }

            DeviceDataWriter.WriteEndElement();//</LogicalNode>
            #endregion
        }

        public void LoadDataFromXML(XmlNode MainNode)
        {
            SpeichernLaden.CXML61850Description.CdesLogicalNode cNewLogicalNode;

            foreach (XmlNode ChildNode in MainNode.ChildNodes)
            {
                switch (ChildNode.Name)
                {
                    case CGlobal.TAG_NODENAME:
                        this.sName = ChildNode.InnerText;
                        // From here on, the null checks below ignore any property elements that
                        // follow. SaveDataToXML writes the name first, so for LLN0 every saved
                        // property is ignored.
                        if (this.sName == "LLN0")
                        {
                            this.lProperties = null;
                        }
                        break;
                    case CGlobal.TAG_NODETEXT:
                        this.Text = ChildNode.InnerText;
                        break;
                    case CGlobal.TAG_NODEINSTANZ:
                        // Convert.ToInt32 throws FormatException on text that is not a number.
                        this.nInstanz = Convert.ToInt32(ChildNode.InnerText);
                        if (this.lProperties != null)
                        {
                            CiecClassProperty cNewClassProperty = this.lProperties.Find(x => x.gtyXMLSave.sName == "sLNIndex");
                            if (cNewClassProperty != null)
                            {
                                cNewClassProperty.gtyValue.sValue = ChildNode.InnerText;
                            }
                        }
                        break;
                    case CGlobal.TAG_NODEPRAEFIX:
                        this.sPraefix = ChildNode.InnerText;
                        break;
                    default:
                        if (this.lProperties != null)
                        {
                            foreach (CiecClassProperty tyClassProperty in this.lProperties)
                            {
                                if (ChildNode.Name == tyClassProperty.gtyXMLSave.sName)
                                {
                                    tyClassProperty.gtyValue.sValue = ChildNode.InnerText;
                                    break;
                                }
                            }
                        }
                        break;
                }
            }

            //Beschreibung suchen
            cNewLogicalNode = SpeichernLaden.CXML61850Description.GetLogicalNode(this.sName);
            if (cNewLogicalNode != null)
            {
                this.sDescription = cNewLogicalNode.FullName;
                this.sGroup = cNewLogicalNode.Group;
                this.sEdition = cNewLogicalNode.Edition;
                this.sNorm = cNewLogicalNode.Norm;
            }

            // Applied after the loop, so the sLNPraefix property wins over the TAG_NODEPRAEFIX
            // element whatever their order in the file.
            if (this.lProperties != null)
            {
                CiecClassProperty cClassProperty = this.lProperties.Find(x => x.gtyXMLSave.sName == "sLNPraefix");
                if (cClassProperty != null)
                {
                    this.sPraefix = cClassProperty.gtyValue.sValue;
                }
            }
        }
    }
}
