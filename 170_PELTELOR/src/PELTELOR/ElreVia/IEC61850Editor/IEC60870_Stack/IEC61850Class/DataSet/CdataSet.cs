/*
 * Keeps the ordered member list of one data set under the fixed logical node LLN0, and keeps three
 * things in step with it: the tree view that shows the members, a flat GOOSE subscriber mapping
 * list, and generated init-call text. Members come from dropped tree nodes, from project XML or
 * from SCL. Members loaded from XML resolve their source node while loading; SCL members resolve
 * only when CheckDataSetEntriesForRefNodes runs. Dropping or removing a member rebuilds
 * glGooseRxNameList, which CreateGooseNameList fills by walking each member's source node
 * recursively and bracketing structures with start and stop markers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet
{
    public class CdataSet
    {
        /// <summary>
        /// Members in insertion order, which is also the order of the init calls, the XML and SCL
        /// output and the mapping. A drop skips a member whose Text is already listed, but loading
        /// from XML or SCL adds members without that check.
        /// </summary>
        public List<CdataSetEntry> gaDataSetEntries = new List<CdataSetEntry>();
        public string sName = "";
        /// <summary>
        /// After construction or Rename this is sLogicalNodeName, a dot and sName, e.g. "LLN0.DS1";
        /// LoadDataFromXML sets it straight from the stored Name.
        /// </summary>
        public string sFullName = "";
        /// <summary>
        /// Cleared and refilled by RebuildGooseNameList; a structured member appears as a start
        /// marker, its attribute items and a stop marker.
        /// </summary>
        public List<CgooseBlock.CGooseSubsciberMappingAttr> glGooseRxNameList = new List<CgooseBlock.CGooseSubsciberMappingAttr>();
        /// <summary>
        /// Fixed prefix of sFullName; LoadDataFromXML strips exactly its length plus one character
        /// from the stored full name.
        /// </summary>
        string sLogicalNodeName = "LLN0";

        public CdataSet(string sNewName)
        {
            sName = sNewName;
            sFullName = sLogicalNodeName + "." + sName;
        }


        /// <summary>
        /// Adds a dropped data object or data attribute as a new member and redraws the view; any
        /// other node type adds nothing, but the view is still rebuilt. An attribute reaches the
        /// same SetNewDataSetEntry call in either branch, whether or not a common data class is
        /// found for its type.
        /// </summary>
        public void DropNewTreeNode(TreeView tvTreeView, TreeNode tnSourceNode)
        {
            CXML61850Description.CdesCommonDataClass clsCDC = null;
            if (tnSourceNode.GetType().Name == "CdataAttribute")
            {
                clsCDC = CXML61850Description.GetCDC(((CdataAttribute)tnSourceNode).sType);
            }
            if (tnSourceNode.GetType().Name == "CdataObject" | clsCDC != null)
            {
                SetNewDataSetEntry(tnSourceNode);
            }
            else if (tnSourceNode.GetType().Name == "CdataAttribute")
            {
                SetNewDataSetEntry(tnSourceNode);
            }
            ShowAllNodes(tvTreeView);
        }

        /// <summary>
        /// Builds the entry from the node's ancestry first, then keeps it only if no member has the
        /// same Text (the reference name), so dropping the same stVal twice leaves one member. The
        /// mapping is rebuilt even when nothing was added.
        /// </summary>
        void SetNewDataSetEntry(TreeNode tnSourceNode)
        {
            CdataSetEntry clsNewDataSetEntry = new CdataSetEntry();

            clsNewDataSetEntry.NewEntry(tnSourceNode);

            if (CheckNewNode(clsNewDataSetEntry))
            {
                this.gaDataSetEntries.Add(clsNewDataSetEntry);
            }
            RebuildGooseNameList();
        }

        /// <summary>
        /// Rebuilds the subscriber mapping from the entries in their current order, as after an
        /// add; entries whose source node was not resolved are left out.
        /// </summary>
        public void RebuildGooseNameList()
        {
            int nMemberCounter = 0;

            this.glGooseRxNameList.Clear();
            foreach (CdataSetEntry clsDataSetEntry in this.gaDataSetEntries)
            {
                if (clsDataSetEntry.tnSourceNodeRef != null)
                {
                    // The path for variable names is the MMS text with each "$$" turned into "_",
                    // e.g. "GGIO1$$ST$$Ind1$$stVal" becomes "GGIO1_ST_Ind1_stVal"; the reference
                    // name is passed unchanged.
                    CreateGooseNameList(clsDataSetEntry, nMemberCounter, clsDataSetEntry.tnSourceNodeRef, clsDataSetEntry.sMMSText.Replace("$$", "_"), clsDataSetEntry.sReferenceName, ref this.glGooseRxNameList);
                }
            }
        }

        /// <summary>
        /// Linear scan on Text: returns false at the first equal member and true for an empty list.
        /// </summary>
        bool CheckNewNode(CdataSetEntry clsDataSetEntry)
        {
            for (int i = 0; i < this.gaDataSetEntries.Count; i++)
            {
                if (this.gaDataSetEntries[i].Text == clsDataSetEntry.Text)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Clears the view and adds the member objects themselves as top-level nodes, so the view
        /// order matches the list order and a selected node is the member instance.
        /// </summary>
        public void ShowAllNodes(TreeView tvTreeView)
        {
            tvTreeView.Nodes.Clear();
            foreach (CdataSetEntry clsDataSetEntry in this.gaDataSetEntries)
            {
                tvTreeView.Nodes.Add(clsDataSetEntry);
            }
        }


        /// <summary>
        /// Removes only the first list entry whose text matches the selected node, then removes the
        /// selected node from the view even if no list entry matched, then rebuilds the subscriber
        /// mapping.
        /// </summary>
        public void RemoveNode(TreeView tvDSTreeView)
        {
            if (tvDSTreeView.SelectedNode != null)
            {
                for (int i = 0; i < this.gaDataSetEntries.Count; i++)
                {
                    // look for same node
                    if (gaDataSetEntries[i].Text == tvDSTreeView.SelectedNode.Text)
                    {
                        // remove the entry from the Entry list
                        this.gaDataSetEntries.RemoveAt(i);
                        break;
                    }
                }
                // remove the entry from the tree view
                tvDSTreeView.SelectedNode.Remove();
                RebuildGooseNameList();
            }
        }

        /// <summary>
        /// Writes one init call per member and nothing for an empty data set. The data set name is
        /// the full name with its dot turned into "$$", e.g. "LLN0.DS1" becomes "LLN0$$DS1".
        /// </summary>
        public void Create_CodeForElreVia(System.IO.StreamWriter FileWriter)
        {
            for (int i = 0; i < this.gaDataSetEntries.Count; i++)
            {
                CdataSetEntry clsDataSetEntry = this.gaDataSetEntries[i];
                FileWriter.WriteLine("\tIEC61850_Init_DataSet('" + this.sFullName.Replace(".", "$$") + "', '" + clsDataSetEntry.sMMSText + "', tyMMS_DataExchange);");
            }
        }

        /// <summary>
        /// Builds the same lines as the writer overload, each ending in "\n", as one string;
        /// returns an empty string when there are no members.
        /// </summary>
        public string Create_CodeForElreVia()
        {
            string sContent = "";
            for (int i = 0; i < this.gaDataSetEntries.Count; i++)
            {
                CdataSetEntry clsDataSetEntry = this.gaDataSetEntries[i];
                sContent += "\tIEC61850_Init_DataSet('" + this.sFullName.Replace(".", "$$") + "', '" + clsDataSetEntry.sMMSText + "', tyMMS_DataExchange);\n";
            }
            return sContent;
        }

        /// <summary>
        /// This call form puts tyMMS_DataExchange first and ADR(fbDataSet) second, followed by the
        /// data set name and the member's MMS text; one "\n"-terminated line per member.
        /// </summary>
        public string Create_CodeForElreViaV3()
        {
            string sContent = "";
            for (int i = 0; i < this.gaDataSetEntries.Count; i++)
            {
                CdataSetEntry clsDataSetEntry = this.gaDataSetEntries[i];
                sContent += "\tIEC61850_Init_DataSet(tyMMS_DataExchange, ADR(fbDataSet), '" + this.sFullName.Replace(".", "$$") + "', '" + clsDataSetEntry.sMMSText + "');\n";
            }
            return sContent;
        }

        /// <summary>
        /// Uses the same naming rule as the constructor; members and mapping are left unchanged.
        /// </summary>
        public void Rename(string sNewName)
        {
            sName = sNewName;
            sFullName = sLogicalNodeName + "." + sName;
        }


        /// <summary>
        /// Re-resolves each member's source node in the tree, rebuilds the mapping, then drops
        /// members whose node was not found. The mapping already skips unresolved members, so
        /// building it before the removal gives the same list as building it after.
        /// </summary>
        public void CheckDataSetEntriesForRefNodes(TreeView tvTreeView)
        {
            foreach (CdataSetEntry clsDataSetEntry in this.gaDataSetEntries)
            {
                clsDataSetEntry.ActuateRefNodes(tvTreeView);
            }
            RebuildGooseNameList();
            this.gaDataSetEntries.RemoveAll(e => e.tnSourceNodeRef == null);
        }

        /// <summary>
        /// Writes DataSet &gt; DataSetEntries &gt; one Entry per member. The Name element goes
        /// inside DataSetEntries after the entries, which is the level LoadDataFromXML reads it
        /// from.
        /// </summary>
        public void SaveDataToXML(System.Xml.XmlWriter DeviceDataWriter)
        {
            DeviceDataWriter.WriteStartElement("DataSet", null);
            {
                DeviceDataWriter.WriteStartElement("DataSetEntries", null);
                foreach (CdataSetEntry clsDataSetEntry in this.gaDataSetEntries)
                {
                    DeviceDataWriter.WriteStartElement("Entry");
                    clsDataSetEntry.SaveDataToXML(DeviceDataWriter);
                    DeviceDataWriter.WriteEndElement();
                }
                // source dataset name
                DeviceDataWriter.WriteElementString("Name", this.sFullName);
                DeviceDataWriter.WriteEndElement();
            }
            DeviceDataWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes an SCL DataSet named with sName (without the LLN0 prefix) and one FCDA per
        /// member; a data set with no members writes no element at all.
        /// </summary>
        public void SaveDataToSCL(System.Xml.XmlWriter DeviceDataWriter, string sDeviceName)
        {
            if (this.gaDataSetEntries.Count > 0)
            {
                DeviceDataWriter.WriteStartElement("DataSet");
                DeviceDataWriter.WriteStartAttribute("name");
                DeviceDataWriter.WriteValue(this.sName);
                foreach (CdataSetEntry clsDataSetEntry in this.gaDataSetEntries)
                {
                    clsDataSetEntry.SaveDataToSCL(DeviceDataWriter, sDeviceName);
                }
                DeviceDataWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Each Entry resolves its tree node from tvTreeView while it loads. Members are appended
        /// to any already in the list, and the mapping is not rebuilt here.
        /// </summary>
        public void LoadDataFromXML(TreeView tvTreeView, System.Xml.XmlNode MainNode)
        {
            foreach (System.Xml.XmlNode subnode in MainNode.ChildNodes)
            {
                if (subnode.Name == "DataSetEntries")
                {
                    foreach (System.Xml.XmlNode datasetnode in subnode.ChildNodes)
                    {
                        if (datasetnode.Name == "Entry")
                        {
                            CdataSetEntry clsDataSetEntry = new CdataSetEntry();
                            clsDataSetEntry.LoadDataFromXML(tvTreeView, datasetnode);
                            gaDataSetEntries.Add(clsDataSetEntry);
                        }
                        else if (datasetnode.Name == "Name")
                        {
                            // The strip below turns "LLN0.DS1" into sName "DS1"; a stored name
                            // shorter than five characters makes that Remove throw.
                            this.sFullName = datasetnode.InnerText;
                            // dataset name is defined with LN-Name, dot, dataset name, so we have to remove the LN part
                            sName = this.sFullName.Remove(0, sLogicalNodeName.Length + 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one member per child of the SCL DataSet node and skips children that leave the
        /// entry's Text empty, such as non-element nodes. These members have no source node yet, so
        /// they enter the mapping only after CheckDataSetEntriesForRefNodes.
        /// </summary>
        public void LoadDataFromSCL(System.Xml.XmlNode MainNode, string sLDName)
        {
            foreach (System.Xml.XmlNode subnode in MainNode.ChildNodes)
            {
                CdataSetEntry clsDataSetEntry = new CdataSetEntry();
                clsDataSetEntry.LoadDataFromSCL(subnode, sLDName);
                if (!String.IsNullOrEmpty(clsDataSetEntry.Text))
                {
                    this.gaDataSetEntries.Add(clsDataSetEntry);
                }
            }
        }

        /// <summary>
        /// Recursively appends mapping items for one member's source node. A structured attribute
        /// or a data object becomes a STRUCT_START item, then items for children whose functional
        /// constraint equals the member's, then a STRUCT_STOP item. A leaf attribute with that
        /// constraint becomes one ATTRIBUTE item, and other node types add nothing. Every item
        /// carries iMemberNum.
        /// </summary>
        public static void CreateGooseNameList(CdataSetEntry cDSEntry, int iMemberNum, TreeNode tnSrcNode, string sPath, string sReferenceName, ref List<CgooseBlock.CGooseSubsciberMappingAttr> lGooseRxNameList)
        {
            if (tnSrcNode.GetType().Name == "CdataAttribute")
            {
                CdataAttribute clsDataAttr = (CdataAttribute)tnSrcNode;
                if (tnSrcNode.Nodes.Count != 0)
                {
                    // Structure
                    lGooseRxNameList.Add(new CgooseBlock.CGooseSubsciberMappingAttr(CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.STRUCT_START, iMemberNum, clsDataAttr.sName));
                    foreach (TreeNode tnChildTreeNode in tnSrcNode.Nodes)
                    {
                        if (cDSEntry.sFunctionalConstraint == ((CdataAttribute)tnChildTreeNode).sFC)
                        {
                            // The attribute's name is appended to path and reference only when the
                            // path does not already end with it; it does end with it when the
                            // member itself is this attribute.
                            if (sPath.Substring(sPath.Length - clsDataAttr.sName.Length) != clsDataAttr.sName)
                            {
                                CreateGooseNameList(cDSEntry, iMemberNum, tnChildTreeNode, sPath + "_" + clsDataAttr.sName, sReferenceName + "." + clsDataAttr.sName, ref lGooseRxNameList);
                            }
                            else
                            {
                                CreateGooseNameList(cDSEntry, iMemberNum, tnChildTreeNode, sPath, sReferenceName, ref lGooseRxNameList);
                            }
                        }
                    }
                    lGooseRxNameList.Add(new CgooseBlock.CGooseSubsciberMappingAttr(CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.STRUCT_STOP, iMemberNum, clsDataAttr.sName));
                }
                else
                {
                    if (cDSEntry.sFunctionalConstraint == ((CdataAttribute)tnSrcNode).sFC)
                    {
                        // Single Attribute
                        CgooseBlock.CGooseSubsciberMappingAttr clsGooseSubscriber = new CgooseBlock.CGooseSubsciberMappingAttr();
                        clsGooseSubscriber.Enum_Type = CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.ATTRIBUTE;
                        clsGooseSubscriber.MemberNumber = iMemberNum;
                        // The same end-of-name test, here on the reference. For an object member
                        // Ind1, sPath "GGIO1_ST_Ind1_ty" and reference "LD/GGIO1.ST.Ind1" do not
                        // end with "stVal", so the item becomes "_GOOSE_RX_GGIO1_ST_Ind1_ty_stVal"
                        // with reference "LD/GGIO1.ST.Ind1.stVal". A member that is stVal itself
                        // keeps its path and reference.
                        if (sReferenceName.Substring(sReferenceName.Length - clsDataAttr.sName.Length, clsDataAttr.sName.Length) != clsDataAttr.sName)
                        {
                            clsGooseSubscriber.Name = "_GOOSE_RX_" + sPath + "_" + clsDataAttr.sName;
                            clsGooseSubscriber.ReferenceName = sReferenceName + "." + clsDataAttr.sName;
                        }
                        else
                        {
                            clsGooseSubscriber.Name = "_GOOSE_RX_" + sPath;
                            clsGooseSubscriber.ReferenceName = sReferenceName;
                        }
                        // Types with a known enum description, or named enum in any letter case,
                        // map to the enumerated type; every other type name is appended to
                        // tyIEC61850_AT_.
                        if (CXML61850Description.GetEnum(clsDataAttr.sType) != null || clsDataAttr.sType.ToLower() == "enum")
                        {
                            clsGooseSubscriber.VarType = "tyIEC61850_AT_ENUMERATED";
                        }
                        else
                        {
                            clsGooseSubscriber.VarType = "tyIEC61850_AT_" + clsDataAttr.sType;
                        }
                        clsGooseSubscriber.OriginalType = clsDataAttr.sType;
                        clsGooseSubscriber.UseDefaultName = false;
                        lGooseRxNameList.Add(clsGooseSubscriber);
                    }
                }
            }
            else if (tnSrcNode.GetType().Name == "CdataObject")
            {
                CdataObject clsDataObj = (CdataObject)tnSrcNode;

                // Structure
                lGooseRxNameList.Add(new CgooseBlock.CGooseSubsciberMappingAttr(CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.STRUCT_START, iMemberNum, clsDataObj.sName));
                foreach (TreeNode tnSrcNODE in tnSrcNode.Nodes)                                 // lln0, gocb
                {
                    // Only attribute children count. A structured child is taken when at least one
                    // of its direct attribute children has the member's constraint, and a leaf
                    // child when its own constraint matches; the recursive call filters deeper
                    // levels.
                    if (tnSrcNODE.GetType() == typeof(CdataAttribute))                          // lln0.gocb$SG
                    {
                        bool blFCExits;
                        if (tnSrcNODE.Nodes.Count != 0)                                         // lln0.gocb$SG.Boolean
                        {
                            blFCExits = false;
                            foreach (TreeNode tnSrcNODE2 in tnSrcNODE.Nodes)                    // lln0.gocb$SG.Boolean.stVal
                            {
                                if (tnSrcNODE2.GetType() == typeof(CdataAttribute))
                                {
                                    if (cDSEntry.sFunctionalConstraint == ((CdataAttribute)tnSrcNODE2).sFC)
                                    {
                                        blFCExits = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            blFCExits = false;
                            if (cDSEntry.sFunctionalConstraint == ((CdataAttribute)tnSrcNODE).sFC)   // lln0.gocb$SG.Boolean
                            {
                                blFCExits = true;
                            }
                        }
                        if (blFCExits)
                        {
                            // Children of an object are walked with "_ty" added to the path while
                            // the reference stays at the object, so the leaf branch appends the
                            // attribute name to both.
                            CreateGooseNameList(cDSEntry, iMemberNum, tnSrcNODE, sPath + "_ty", sReferenceName, ref lGooseRxNameList);
                        }
                    }
                }
                // The start and stop pair is added even when no child was taken.
                lGooseRxNameList.Add(new CgooseBlock.CGooseSubsciberMappingAttr(CgooseBlock.ENUM_GOOSE_STRUCT_TYPE.STRUCT_STOP, iMemberNum, clsDataObj.sName));
            }
        }
    }
}
