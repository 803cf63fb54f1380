/*
 * Represents one data set member as a tree node whose Text is its reference name,
 * LD/LN.FC.DO[.DA], and whose MMS text joins LN, FC, DO and the attribute path with "$$". GetName
 * fills the name fields by walking from a source node up through its parents and prepending to the
 * attribute and SCL name accumulators, so these are emptied before a fresh walk. Going back from
 * stored names to a tree node uses either a level-by-level search (SearchForTreeNode with
 * CompareTreeNode, driven by gnSearchLevel) or a lookup by LN class, prefix and instance in
 * GetRefObject. Members are saved to, and loaded from, project XML and SCL FCDA elements.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet
{
    public class CdataSetEntry : TreeNode
    {
        /// <summary>
        /// The tree node this member stands for. It is set by NewEntry or by a search, and stays
        /// null for SCL-loaded members until a search finds them.
        /// </summary>
        public TreeNode tnSourceNodeRef = null;
        public string sReferenceName = "";
        public string sLogicalDeviceName = "";
        public string sLogicalNodeName = "";
        public string sDataObjectName = "";
        public string sFunctionalConstraint = "";
        public string sDataAttrName = "";
        public string sLNInstanz = "";
        public string sLNClassName = "";
        public string sLNPrefix = "";
        /// <summary>
        /// LN, FC, DO and attribute path joined with "$$", plus sFloat; CdataSet builds its init
        /// calls and mapping paths from this text.
        /// </summary>
        public string sMMSText = "";
        public string sType = "";
        public string sldInst = "";
        /// <summary>
        /// Depth reached by the current search: 0 logical device, 1 logical node, 2
        /// functional-constraint node, 3 data object, and 4 or more for one attribute level each.
        /// </summary>
        private int gnSearchLevel;
        /// <summary>
        /// Holds "$$f" when an SCL daName ended in ".f", otherwise it is empty. It is appended to
        /// the MMS text, and as ".f" to daName on SCL output, but is never part of sDataAttrName or
        /// the reference name.
        /// </summary>
        private string sFloat = "";
        /// <summary>
        /// Dotted DO and DA paths collected during GetName for the SCL doName and daName
        /// attributes.
        /// </summary>
        private string _sSclDOName = "";
        private string _sSclDAName = "";



        public CdataSetEntry()
            : base()
        { }


        #region Entry functions

        /// <summary>
        /// Fills every name field from the source node's ancestry, then builds the reference and
        /// the MMS text. For an attribute, GetName returns a path with a leading "$$" that is cut
        /// off. Example: stVal under Ind1 in GGIO1, FC ST, device LD gives "$$stVal", then "stVal",
        /// reference "LD/GGIO1.ST.Ind1.stVal" and MMS text "GGIO1$$ST$$Ind1$$stVal". A fresh entry
        /// is expected, because GetName prepends to sDataAttrName.
        /// </summary>
        public void NewEntry(TreeNode tnSourceNode)
        {
            tnSourceNodeRef = tnSourceNode;
            sDataAttrName = GetName(tnSourceNode);
            if (tnSourceNode.GetType().Name == "CdataAttribute")
            {
                sDataAttrName = sDataAttrName.Remove(0, 2);
                sReferenceName = sLogicalDeviceName + "/" + sLogicalNodeName + "." + sFunctionalConstraint + "." + sDataObjectName + "." + sDataAttrName.Replace("$$", ".");
                sMMSText = sLogicalNodeName + "$$" + sFunctionalConstraint + "$$" + sDataObjectName + "$$" + sDataAttrName + sFloat;
            }
            else
            {
                sReferenceName = sLogicalDeviceName + "/" + sLogicalNodeName + "." + sFunctionalConstraint + "." + sDataObjectName;
                sMMSText = sLogicalNodeName + "$$" + sFunctionalConstraint + "$$" + sDataObjectName;
            }
            // set Treenodetext with the reference name
            this.Text = sReferenceName;
        }

        /// <summary>
        /// Recursive upward walk keyed on the exact runtime type name, so a subclass of these types
        /// does not match. Each level records its names and recurses on its parent; the walk ends
        /// at a null node or at a node of another type. Attribute names are prepended, so attribute
        /// a holding b yields "$$b" first and then "$$a$$b". Returns the accumulated sDataAttrName,
        /// or "" for a null node.
        /// </summary>
        string GetName(TreeNode tnSourceNode)
        {
            if (tnSourceNode == null)
            {
                return "";
            }
            if (tnSourceNode.GetType().Name == "ClogicalDevice")
            {
                ClogicalDevice clsClogicalDevice = (ClogicalDevice)tnSourceNode;
                this.sLogicalDeviceName = clsClogicalDevice.Text;
                GetName(clsClogicalDevice.Parent);
            }
            else if (tnSourceNode.GetType().Name == "ClogicalNode")
            {
                ClogicalNode clsClogicalNode = (ClogicalNode)tnSourceNode;
                this.sLogicalNodeName = clsClogicalNode.Text;
                this.sLNClassName = clsClogicalNode.sName;
                this.sLNPrefix = clsClogicalNode.sPraefix;
                this.sLNInstanz = clsClogicalNode.nInstanz.ToString();
                GetName(clsClogicalNode.Parent);
            }
            else if (tnSourceNode.GetType().Name == "CdataObject")
            {
                CdataObject clsDataObject = (CdataObject)tnSourceNode;
                // With nested data objects each one overwrites sDataObjectName, which leaves the
                // outermost name, while _sSclDOName collects all of them joined with dots.
                this.sDataObjectName = clsDataObject.sFullName;
                this._sSclDOName = clsDataObject.sFullName + (string.IsNullOrEmpty(this._sSclDOName) ? "" : ".") + this._sSclDOName;
                GetName(clsDataObject.Parent);
            }
            else if (tnSourceNode.GetType().Name == "CdataAttribute")
            {
                CdataAttribute clsDataAttr = (CdataAttribute)tnSourceNode;
                // Type and constraint are taken only while they are still empty, so the starting
                // attribute wins. The plain TreeNode met later overwrites the constraint anyway.
                this.sType = sType.Length == 0 ? clsDataAttr.sType : sType;
                this.sFunctionalConstraint = sFunctionalConstraint.Length == 0 ? clsDataAttr.sFC : sFunctionalConstraint;
                this.sDataAttrName = "$$" + clsDataAttr.sName + this.sDataAttrName;
                this._sSclDAName = clsDataAttr.sName + (string.IsNullOrEmpty(this._sSclDAName) ? "" : ".") + this._sSclDAName;
                GetName(clsDataAttr.Parent);
            }
            else if (tnSourceNode.GetType().Name == "TreeNode")
            {
                // A plain TreeNode in the chain is the functional-constraint level.
                this.sFunctionalConstraint = tnSourceNode.Text;
                GetName(tnSourceNode.Parent);
            }
            return this.sDataAttrName;
        }

        /// <summary>
        /// Finds the first logical node whose class, prefix and instance all match, then its data
        /// object by full name, then descends one attribute per non-empty part of sDataAttrName
        /// split on '$'; the empty parts that "$$" produces are skipped. Once GetDA returns null,
        /// every later step stays null. The result is also null when no LN or DO matches, and only
        /// the first matching LN is searched.
        /// </summary>
        public TreeNode GetRefObject(ClogicalDevice cDevice)
        {
            TreeNode nRetNode = null;
            foreach (ClogicalNode cLN in cDevice.Nodes)
            {
                if (cLN.sName == this.sLNClassName && cLN.sPraefix == this.sLNPrefix && cLN.nInstanz.ToString() == this.sLNInstanz)
                {
                    foreach (CdataObject cDO in cLN.Nodes)
                    {
                        if (cDO.sFullName == this.sDataObjectName)
                        {
                            string[] das = this.sDataAttrName.Split('$');
                            TreeNode parentNode = cDO;
                            foreach (string s_da in das)
                            {
                                if (!String.IsNullOrEmpty(s_da))
                                {
                                    parentNode = this.GetDA(parentNode, s_da);
                                }
                            }
                            nRetNode = parentNode;
                            break;
                        }
                    }
                    break;
                }
            }
            return nRetNode;
        }

        /// <summary>
        /// Returns the first direct CdataAttribute child with that name, or null, also for a null
        /// parent.
        /// </summary>
        CdataAttribute GetDA(TreeNode cParent, string sName)
        {
            if (cParent != null)
            {
                foreach (TreeNode tn in cParent.Nodes)
                {
                    if (tn is CdataAttribute && ((CdataAttribute)tn).sName == sName)
                    {
                        return (CdataAttribute)tn;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Stores the fields that LoadDataFromXML reads back. The source node, sType and sFloat are
        /// not stored; the node is found again by search on load.
        /// </summary>
        public void SaveDataToXML(System.Xml.XmlWriter DeviceDataWriter)
        {
            DeviceDataWriter.WriteElementString("ReferenceName", sReferenceName);
            DeviceDataWriter.WriteElementString("LogicalDeviceName", sLogicalDeviceName);
            DeviceDataWriter.WriteElementString("LogicalNodeName", sLogicalNodeName);
            DeviceDataWriter.WriteElementString("DataObjectName", sDataObjectName);
            DeviceDataWriter.WriteElementString("FunctionalConstraint", sFunctionalConstraint);
            DeviceDataWriter.WriteElementString("DataAttrName", sDataAttrName);
            DeviceDataWriter.WriteElementString("LNClassName", sLNClassName);
            DeviceDataWriter.WriteElementString("LNInstanz", sLNInstanz);
            DeviceDataWriter.WriteElementString("LNPrefix", sLNPrefix);
            DeviceDataWriter.WriteElementString("MMSText", sMMSText);
            DeviceDataWriter.WriteElementString("ldInst", sldInst);
        }

        /// <summary>
        /// Re-derives every name from the source node, so the FCDA reflects the current tree: the
        /// accumulators are emptied, GetName walks again and the leading "$$" is dropped. Without a
        /// source node the walk sets nothing, which leaves doName empty.
        /// </summary>
        public void SaveDataToSCL(System.Xml.XmlWriter DeviceDataWriter, string sDeviceName)
        {
            sDataAttrName = "";
            this._sSclDOName = "";
            this._sSclDAName = "";
            sDataAttrName = GetName(tnSourceNodeRef);
            if (sDataAttrName.Length >= 2)
            {
                sDataAttrName = sDataAttrName.Remove(0, 2);
            }
            DeviceDataWriter.WriteStartElement("FCDA");
            DeviceDataWriter.WriteStartAttribute("ldInst");
            // ldInst comes from the caller's device name, not from sldInst.
            DeviceDataWriter.WriteValue(sDeviceName);
            DeviceDataWriter.WriteStartAttribute("prefix");
            DeviceDataWriter.WriteValue(sLNPrefix);
            DeviceDataWriter.WriteStartAttribute("lnClass");
            DeviceDataWriter.WriteValue(sLNClassName);
            // lnInst is left out for LLN0.
            if (sLNClassName != "LLN0")
            {
                DeviceDataWriter.WriteStartAttribute("lnInst");
                DeviceDataWriter.WriteValue(sLNInstanz);
            }
            DeviceDataWriter.WriteStartAttribute("doName");
            DeviceDataWriter.WriteValue(this._sSclDOName);
            // daName is written only for attribute members; sFloat "$$f" becomes ".f", so "mag" is
            // written as "mag.f".
            if (!string.IsNullOrEmpty(this._sSclDAName))
            {
                DeviceDataWriter.WriteStartAttribute("daName");
                DeviceDataWriter.WriteValue(this._sSclDAName + sFloat.Replace("$$", "."));
            }
            DeviceDataWriter.WriteStartAttribute("fc");
            DeviceDataWriter.WriteValue(sFunctionalConstraint);
            DeviceDataWriter.WriteEndElement();
        }

        /// <summary>
        /// Restores the stored names, sets Text to the reference name and searches for the source
        /// node from the children of the view's first root node, which are compared as logical
        /// devices. The view needs at least one root node, or Nodes[0] throws.
        /// </summary>
        public void LoadDataFromXML(TreeView tvTreeView, System.Xml.XmlNode MainNode)
        {
            foreach (System.Xml.XmlNode subnode in MainNode.ChildNodes)
            {
                switch (subnode.Name)
                {
                    case "ReferenceName":
                        this.sReferenceName = subnode.InnerText;
                        break;
                    case "LogicalDeviceName":
                        this.sLogicalDeviceName = subnode.InnerText;
                        break;
                    case "LogicalNodeName":
                        this.sLogicalNodeName = subnode.InnerText;
                        break;
                    case "DataObjectName":
                        this.sDataObjectName = subnode.InnerText;
                        break;
                    case "FunctionalConstraint":
                        this.sFunctionalConstraint = subnode.InnerText;
                        break;
                    case "DataAttrName":
                        this.sDataAttrName = subnode.InnerText;
                        break;
                    case "LNClassName":
                        this.sLNClassName = subnode.InnerText;
                        break;
                    case "LNInstanz":
                        this.sLNInstanz = subnode.InnerText;
                        break;
                    case "LNPrefix":
                        this.sLNPrefix = subnode.InnerText;
                        break;
                    case "MMSText":
                        this.sMMSText = subnode.InnerText;
                        break;
                    case "ldInst":
                        this.sldInst = subnode.InnerText;
                        break;
                }
            }
            this.Text = sReferenceName;
            gnSearchLevel = 0;
            SearchForTreeNode(tvTreeView.Nodes[0]);
        }

        /// <summary>
        /// Parses one FCDA. A non-element node, or one without attributes, leaves every field and
        /// Text untouched, and the caller uses that to skip it. The LN name becomes prefix +
        /// lnClass + lnInst, e.g. "" + "GGIO" + "1" gives "GGIO1". The device name comes from
        /// sLDName, not from ldInst.
        /// </summary>
        public void LoadDataFromSCL(System.Xml.XmlNode MainNode, string sLDName)
        {
            string sInst = string.Empty;
            if (MainNode.NodeType == System.Xml.XmlNodeType.Element && MainNode.Attributes != null)
            {
                foreach (System.Xml.XmlAttribute attrib in MainNode.Attributes)
                {
                    switch (attrib.Name)
                    {
                        case "ldInst":
                            this.sldInst = attrib.InnerText;
                            break;
                        case "prefix":
                            this.sLNPrefix = attrib.InnerText;
                            break;
                        case "lnClass":
                            this.sLogicalNodeName = attrib.InnerText;
                            break;
                        case "lnInst":
                            sInst = attrib.InnerText;
                            break;
                        case "doName":
                            this.sDataObjectName = attrib.InnerText;
                            if (this.sDataObjectName.IndexOf(".") != -1)
                            {
                                // A doName with a dot is split at the first dot, and the rest goes
                                // in front of any attribute path already read. So "Ind1.stVal"
                                // with daName "q" gives DO "Ind1" and path "stVal.q", whichever
                                // attribute comes first.
                                this.sDataAttrName = this.sDataObjectName.Substring(this.sDataObjectName.IndexOf(".") + 1) + (this.sDataAttrName != "" ? "." + this.sDataAttrName : "");
                                this.sDataObjectName = this.sDataObjectName.Remove(this.sDataObjectName.IndexOf("."));
                            }
                            break;
                        case "daName":
                            sFloat = "";
                            this.sDataAttrName = (this.sDataAttrName != "" ? this.sDataAttrName + "." : "") + attrib.InnerText;
                            // A trailing ".f" moves out of the path into sFloat: daName "mag.f"
                            // leaves path "mag" and sFloat "$$f".
                            if (sDataAttrName.Length >= 2 && sDataAttrName.Substring(sDataAttrName.Length - 2, 2) == ".f")
                            {
                                this.sDataAttrName = sDataAttrName.Remove(sDataAttrName.Length - 2, 2);
                                sFloat = "$$f";
                            }
                            break;
                        case "fc":
                            this.sFunctionalConstraint = attrib.InnerText;
                            break;
                    }
                }

                this.sLogicalNodeName = this.sLNPrefix + this.sLogicalNodeName + sInst;
                this.sLogicalDeviceName = sLDName;

                // The reference keeps dots and the MMS text uses "$$". Example: LD "LD", LN
                // "GGIO1", FC "MX", DO "AnIn1", path "mag" and sFloat "$$f" give reference
                // "LD/GGIO1.MX.AnIn1.mag" and MMS text "GGIO1$$MX$$AnIn1$$mag$$f".
                if (this.sDataAttrName != "")
                {
                    sReferenceName = sLogicalDeviceName + "/" + sLogicalNodeName + "." + sFunctionalConstraint + "." + sDataObjectName + "." + sDataAttrName.Replace("$$", ".");
                    sMMSText = sLogicalNodeName + "$$" + sFunctionalConstraint + "$$" + sDataObjectName + "$$" + sDataAttrName.Replace(".", "$$") + sFloat;
                }
                else
                {
                    sReferenceName = sLogicalDeviceName + "/" + sLogicalNodeName + "." + sFunctionalConstraint + "." + sDataObjectName;
                    sMMSText = sLogicalNodeName + "$$" + sFunctionalConstraint + "$$" + sDataObjectName;
                }
                this.Text = sReferenceName;
            }
        }

        /// <summary>
        /// Searches the tree for the stored path, then re-derives the attribute path from whatever
        /// node tnSourceNodeRef now holds, trimming the leading "$$" only for attribute nodes. A
        /// search that fails before the attribute levels leaves tnSourceNodeRef as it was, which is
        /// null for a never-resolved member that CdataSet then removes.
        /// </summary>
        public void ActuateRefNodes(TreeView tvTreeView)
        {
            gnSearchLevel = 0;
            SearchForTreeNode(tvTreeView.Nodes[0]);
            this.sDataAttrName = "";
            this.GetName(this.tnSourceNodeRef);
            if (this.tnSourceNodeRef != null && this.tnSourceNodeRef.GetType().Name == "CdataAttribute" && this.sDataAttrName.Length >= 2)
            {
                this.sDataAttrName = this.sDataAttrName.Remove(0, 2);
            }
        }

        /// <summary>
        /// Depth-first descent that follows only the first matching child at each level and never
        /// backtracks. A data object member, whose attribute path is empty, stops as soon as its DO
        /// matches, which is when the level has just become 4. An attribute member keeps
        /// descending, CompareTreeNode records each matching attribute, and the descent ends when
        /// no child matches.
        /// </summary>
        void SearchForTreeNode(TreeNode tnMainNode)
        {
            foreach (TreeNode tmpNode in tnMainNode.Nodes)
            {
                if (CompareTreeNode(tmpNode))
                {
                    // Because DataAttributes can have another dataattribut node as parent, the sDataAttrName must be empty
                    if (gnSearchLevel == 4 & sDataAttrName == "")
                    {
                        tnSourceNodeRef = tmpNode;
                        return;
                    }
                    SearchForTreeNode(tmpNode);
                    return;
                }
            }
        }

        /// <summary>
        /// Levels 0 to 3 compare the node's Text, or a data object's sFullName, with the device,
        /// LN, FC and DO names. From level 4 on, a CdataAttribute's sName is compared with the
        /// attribute path split on "$$" or "."; other node types compare as an empty name. The part
        /// index is the level minus 4, held at the last part once the parts run out, so "q.t"
        /// compares "q" at level 4 and "t" at level 5 and beyond. A match raises the level by one.
        /// </summary>
        bool CompareTreeNode(TreeNode tnMainNode)
        {
            string sTreeNodeName = "", sCompareText = "";

            if (gnSearchLevel == 0)
            {
                sTreeNodeName = this.sLogicalDeviceName;
            }
            else if (gnSearchLevel == 1)
            {
                sTreeNodeName = this.sLogicalNodeName;
            }
            else if (gnSearchLevel == 2)
            {
                sTreeNodeName = this.sFunctionalConstraint;
            }
            else if (gnSearchLevel == 3)
            {
                sTreeNodeName = this.sDataObjectName;
            }
            else if (gnSearchLevel >= 4)
            {
                // DataAttribute can have also childnodes
                if (tnMainNode.GetType().Name == "CdataAttribute")
                {
                    sTreeNodeName = ((CdataAttribute)tnMainNode).sName;
                }

                string[] das = this.sDataAttrName.Split(new string[] { "$$", "." }, StringSplitOptions.None);
                if (sTreeNodeName == das[Math.Min(das.Length - 1, this.gnSearchLevel - 4)])
                {
                    tnSourceNodeRef = tnMainNode;
                    gnSearchLevel++;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            sCompareText = tnMainNode.Text;
            if (tnMainNode.GetType().Name == "CdataObject")
            {
                sCompareText = ((CdataObject)tnMainNode).sFullName;
            }
            if (sCompareText == sTreeNodeName)
            {
                gnSearchLevel++;
                return true;
            }

            return false;
        }

        #endregion
    }
}
