/*
 * Edits the project's data sets: lbxDSDatasets lists the sets held in CGlobal.glDataSet,
 * tvDSDataset shows the entries of the selected set, and tvDSKonigTreeView shows the model nodes
 * from which entries are added by drag and drop, by double-click or by the right-arrow button. The
 * list index is used directly as the index into CGlobal.glDataSet, so the handlers depend on the
 * list and the global collection staying in the same order; adds, deletes and renames therefore
 * rewrite the list from the collection. Changes are reported through three events and by setting
 * CGlobal.ProjectChanged, except while _bLoading is true. InitDataSetTab fills the tab from
 * CGlobal.glDataSet, and TreeViewSort regroups a model tree by functional constraint and swaps the
 * result into tvDSKonigTreeView.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.Reporting;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
    public partial class uiTabDataset : UserControl
    {
        /// <summary>
        /// Raised from the model tree's AfterSelect with the runtime type name of the selected
        /// node, for example "CdataObject", so subscribers can branch on the kind of node without
        /// casting.
        /// </summary>
        public delegate void TreeNodeSelectedEventHandler(string sNodeType, TreeNode tnSelectedNode);
        public event TreeNodeSelectedEventHandler TreeNodeSelected;

        /// <summary>
        /// Carries the old and new sFullName after a rename. On delete it is raised with an empty
        /// new name for each report block whose sDataset matches the deleted set, once the user has
        /// confirmed the prompt for that block.
        /// </summary>
        public delegate void DataSetNameChangedEventHandler(string sOldName, string sNewName);
        public event DataSetNameChangedEventHandler DataSetNameChanged;

        /// <summary>
        /// Raised with the sFullName of the selected set after an entry is added by double-click or
        /// right-arrow, or removed by key or left-arrow; drag-drop adds and the up/down moves do
        /// not raise it.
        /// </summary>
        public delegate void DataSetChangedEventHandler(string sDataSetName);
        public event DataSetChangedEventHandler DataSetChanged;

        /// <summary>
        /// Last node selected in tvDSKonigTreeView, set only in its AfterSelect handler.
        /// Double-click and the right-arrow button add this node rather than the node under the
        /// mouse, and it stays null until the first selection.
        /// </summary>
        private TreeNode gtnDSCurrentNode = null;

        /// <summary>
        /// True during construction and InitDataSetTab so that programmatic changes do not set
        /// CGlobal.ProjectChanged; it starts true and is cleared once the designer controls exist.
        /// </summary>
        private bool _bLoading = true;
        private const int C_MAX_DS_ENTRY = 200; 

        public uiTabDataset()
        {
            _bLoading = true;
            InitializeComponent();
            _bLoading = false;
        }

        /// <summary>
        /// Refills the data-set list from CGlobal.glDataSet and selects the first set. Any
        /// exception stops the refresh without a message, and the finally block clears _bLoading in
        /// every case so later edits count as project changes again.
        /// </summary>
        public void InitDataSetTab()
        {
            try
            {
                _bLoading = true;

                tbxDataset_DynamicCount.Text = CGlobal.gsDynamicDSSize;

                lbxDSDatasets.Items.Clear();
                foreach (CdataSet objDataSet in CGlobal.glDataSet)
                {
                    lbxDSDatasets.Items.Add(objDataSet.sFullName);
                }
                // Name box and entry tree are cleared first so that, with no data sets, nothing
                // from earlier remains; with at least one set, setting SelectedIndex below raises
                // SelectedIndexChanged, which refills both.
                tbxDataSet_Name.Text = "";
                tvDSDataset.Nodes.Clear();
                if (lbxDSDatasets.Items.Count != 0)
                {
                    lbxDSDatasets.SelectedIndex = 0;
                }

            }
            catch
            {
                return;
            }
            finally
            {
                _bLoading = false;
            }

        }
        /// <summary>
        /// Redraws the entries of the selected set into tvDSDataset for callers outside this
        /// control; does nothing with no selection.
        /// </summary>
        public void ShowSelectedNode()
        {
            if ((lbxDSDatasets.SelectedIndex != -1) && (CGlobal.glDataSet != null))
            {
                CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].ShowAllNodes(tvDSDataset);
            }
        }
        /// <summary>
        /// Creates a set with the first free name of the form DataSet_n, compared against sName of
        /// all existing sets; nothing is created once 100 sets exist.
        /// </summary>
        private void btnDataset_Neu_Click(object sender, EventArgs e)
        {
            if (CGlobal.glDataSet.Count < 100)
            {
                string sNew = "";
                int nCount = 0;
                bool bOK = true;

                // Counts up from 0 until a name matches no set. Example: with DataSet_0 and
                // DataSet_2 present, DataSet_0 is taken, nCount becomes 1, DataSet_1 is free and
                // the loop ends with sNew = "DataSet_1".
                while (bOK)
                {
                    sNew = "DataSet_" + nCount;
                    bOK = false;
                    foreach (CdataSet objDataSet in CGlobal.glDataSet)
                    {
                        if (sNew == objDataSet.sName)
                        {
                            bOK = true;
                        }
                    }
                    nCount++;
                }


                CdataSet objNewDataSet = new CdataSet(sNew);
                // Appended to both the collection and the list, which keeps their indexes aligned
                // without a full refill; the new set is not selected.
                CGlobal.glDataSet.Add(objNewDataSet);
                lbxDSDatasets.Items.Add(objNewDataSet.sFullName);
                if (!_bLoading)
                {
                    CGlobal.ProjectChanged = true;
                }
            }
        }


        /// <summary>
        /// Deletes the selected set after checking every report block that refers to it by its list
        /// text, which is the set's sFullName. Answering No for any block cancels the whole delete,
        /// even when earlier blocks were already answered Yes and reported.
        /// </summary>
        private void btnDataset_Loeschen_Click(object sender, EventArgs e)
        {
            if (lbxDSDatasets.SelectedIndex != -1)
            {
                foreach (CreportBlock objReportBlock in CGlobal.glReportBlock)
                {
                    if (objReportBlock.sDataset == lbxDSDatasets.SelectedItem.ToString())
                    {
                        // The message text gets the report block's name in place of "###".
                        DialogResult result = System.Windows.Forms.MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_DeleteDataset").Replace("###", objReportBlock.sName),
                                                 CXMLPrgDescription.GetElementText("sMsg_Caution"),
                                                 System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation);

                        if (result == DialogResult.No)
                        {
                            return;
                        }
                        if (result == DialogResult.Yes)
                        {
                            // An empty new name tells subscribers that this block's data-set
                            // reference goes away.
                            DataSetNameChanged(objReportBlock.sDataset, "");
                        }
                    }
                }
                // Removed by list index, then the list is rebuilt from the collection so list
                // indexes match collection indexes again; no set is selected afterwards, so the
                // entry tree and name box are cleared here.
                CGlobal.glDataSet.RemoveAt(lbxDSDatasets.SelectedIndex);
                lbxDSDatasets.Items.Clear();
                foreach (CdataSet objDataSet in CGlobal.glDataSet)
                {
                    lbxDSDatasets.Items.Add(objDataSet.sFullName);
                }
                tvDSDataset.Nodes.Clear();
                ShowCapacity();
                tbxDataSet_Name.Text = "";
                if (!_bLoading)
                {
                    CGlobal.ProjectChanged = true;
                }
            }
        }

        /// <summary>
        /// Accepts drags back onto the model tree only when the data carries a CdataObject or
        /// CdataAttribute, matched by type.
        /// </summary>
        private void tvDSKonigTreeView_DragEnter(object sender, DragEventArgs e)
        {
            if ((e.Data.GetDataPresent(typeof(CdataObject))) || (e.Data.GetDataPresent(typeof(CdataAttribute))))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Accepts drops onto the entry tree when the data is present under one of these two format
        /// name strings; any other data shows the no-drop cursor.
        /// </summary>
        private void tvDSDataset_DragEnter(object sender, DragEventArgs e)
        {
            if ((e.Data.GetDataPresent("IEC61850KonfiguratorStack.CdataObject")) || (e.Data.GetDataPresent("IEC61850KonfiguratorStack.CdataAttribute")))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }

        }

        /// <summary>
        /// Starts a drag only with the left button and passes the node itself as data, so the data
        /// format is the node's runtime type and the drop handler can tell data objects from data
        /// attributes.
        /// </summary>
        private void tvDSKonigTreeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                DoDragDrop(e.Item, DragDropEffects.Move | DragDropEffects.Copy);
            }
        }


        /// <summary>
        /// Adds the dropped model node to the selected set, up to 300 entries; the set's
        /// DropNewTreeNode builds the entry in tvDSDataset.
        /// </summary>
        private void tvDSDataset_DragDrop(object sender, DragEventArgs e)
        {

            TreeNode tnLogNode = new TreeNode();

            //Here we unpack the data and reverse the copy process
            if (e.Data.GetDataPresent(typeof(CdataObject)))
            {
                // A data object is refused when any direct child uses image index 5, which is the
                // image keyed Section_DADO.bmp in ilTreeNode.
                tnLogNode = (TreeNode)e.Data.GetData(typeof(CdataObject));
                //Check, whether any iec data attribut is inside
                foreach (TreeNode tnDsCheck in tnLogNode.Nodes)
                {
                    if (tnDsCheck.ImageIndex == 5)
                    {
                        return;
                    }

                }

            }
            else if (e.Data.GetDataPresent(typeof(CdataAttribute)))
            {
                tnLogNode = (TreeNode)e.Data.GetData(typeof(CdataAttribute));
            }

            // Nothing is added with no set selected or once the set holds 300 entries; afterwards
            // the list text is refreshed from sFullName so it shows the set's current full name.
            if ((lbxDSDatasets.SelectedIndex != -1)&&(CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].gaDataSetEntries.Count < 300))
            {
                CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].DropNewTreeNode(tvDSDataset, tnLogNode);
                lbxDSDatasets.Items[lbxDSDatasets.SelectedIndex] = CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].sFullName;
                ShowCapacity();
            }
            // Each top-level entry node is scrolled into view in order, so the tree ends scrolled
            // toward the last entry.
            foreach (TreeNode tn in tvDSDataset.Nodes)
            {
                tn.EnsureVisible();
            }
        }

        /// <summary>
        /// Shows the entries and name of the newly selected set; when the selection is cleared to
        /// -1 only the name box is emptied, and the entry tree keeps its nodes.
        /// </summary>
        private void lbxDSDatasets_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((lbxDSDatasets.SelectedIndex != -1)&&(CGlobal.glDataSet != null))
            {
                CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].ShowAllNodes(tvDSDataset);
            }
            if (lbxDSDatasets.SelectedIndex != -1)
            {
                tbxDataSet_Name.Text = CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].sName;
            }
            else
            {
                tbxDataSet_Name.Text = "";
            }
        }

        /// <summary>
        /// Moves the model tree to the source node of the entry just selected. The cast expects
        /// every node in tvDSDataset to be a CdataSetEntry.
        /// </summary>
        private void tvDSDataset_AfterSelect(object sender, TreeViewEventArgs e)
        {
            CdataSetEntry DataSetEntry = (CdataSetEntry)e.Node;
            tvDSKonigTreeView.BeginUpdate();
            // The root is collapsed before selecting, so branches opened for earlier selections
            // close and only the way to the new source node opens; BeginUpdate/EndUpdate keep the
            // tree from redrawing in between. Setting SelectedNode also raises
            // tvDSKonigTreeView_AfterSelect, which updates gtnDSCurrentNode and raises
            // TreeNodeSelected.
            tvDSKonigTreeView.Nodes[0].Collapse();
            tvDSKonigTreeView.SelectedNode = DataSetEntry.tnSourceNodeRef;
            tvDSKonigTreeView.EndUpdate();
        }

        /// <summary>
        /// Adds gtnDSCurrentNode to the selected set. sender and e are not read, which lets
        /// btnDataset_ToRight_Click call this with nulls.
        /// </summary>
        private void tvDSKonigTreeView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (gtnDSCurrentNode == null)
            {
                return;
            }
            // Only CdataAttribute and CdataObject nodes can become entries; the test is on the
            // runtime type name, so classes derived from them are refused too.
            if ((gtnDSCurrentNode.GetType().Name != "CdataAttribute") & (gtnDSCurrentNode.GetType().Name != "CdataObject"))
            {
                return;
            }
            //Check, whether any iec data attribut is inside
            if (gtnDSCurrentNode.GetType().Name == "CdataObject")
            {
                // Same rule as on drop: an object with a direct child using image index 5 is not
                // added.
                foreach (TreeNode tnDsCheck in gtnDSCurrentNode.Nodes)
                {
                    if (tnDsCheck.ImageIndex == 5)
                    {
                        return;
                    }

                }

            }



            // Same limit of 300 entries as on drop; unlike the drop path, this path also raises
            // DataSetChanged.
            if ((lbxDSDatasets.SelectedIndex != -1) && (CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].gaDataSetEntries.Count < 300))
            {
                CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].DropNewTreeNode(tvDSDataset, gtnDSCurrentNode);
                lbxDSDatasets.Items[lbxDSDatasets.SelectedIndex] = CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].sFullName;
                ShowCapacity();
                if (DataSetChanged != null)
                {
                    DataSetChanged(CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].sFullName);
                }
            }
            foreach (TreeNode tn in tvDSDataset.Nodes)
            {
                tn.EnsureVisible();
            }

            if (!_bLoading)
            {
                CGlobal.ProjectChanged = true;
            }
        }


        /// <summary>
        /// Remembers the selection for double-click and right-arrow adds, and forwards it together
        /// with its runtime type name.
        /// </summary>
        private void tvDSKonigTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            gtnDSCurrentNode = e.Node;
            if (TreeNodeSelected != null)
            {
                TreeNodeSelected(e.Node.GetType().Name, e.Node);
            }
        }


        /// <summary>
        /// Enter commits the name the same way as leaving the box; sender is null here, so a
        /// rejected name does not pull focus back.
        /// </summary>
        private void tbxDataSet_Name_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                tbxDataSet_Name_Leave(null, null);
            }
        }


        /// <summary>
        /// Renames the selected set when the text passes CGlobal.CheckNewTextboxValue as a string
        /// with 32 passed as its size argument and matches no existing sName. The duplicate check
        /// includes the selected set itself, so re-entering its current name does nothing.
        /// </summary>
        private void tbxDataSet_Name_Leave(object sender, EventArgs e)
        {
            if (lbxDSDatasets.SelectedIndex != -1)
            {
                if (CGlobal.CheckNewTextboxValue(tbxDataSet_Name, CGlobal.ENUM_VALUE_CHECK.ENUM_VC_STRING, 32, true))
                {
                    foreach (CdataSet objDataSet in CGlobal.glDataSet)
                    {
                        if (tbxDataSet_Name.Text == objDataSet.sName)
                        {
                            return;
                        }
                    }
                    // The old full name is read before Rename so subscribers receive both names; a
                    // selection index at or past the collection's end stops the rename.
                    string sOldDataSet = "";
                    if (CGlobal.glDataSet.Count > lbxDSDatasets.SelectedIndex)
                    {
                        sOldDataSet = CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].sFullName;
                    }
                    else
                    {
                        return;
                    }

                    if (lbxDSDatasets.SelectedIndex != -1)
                    {
                        CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].Rename(tbxDataSet_Name.Text);
                        // The list item is replaced from the renamed set so its text follows
                        // sFullName.
                        lbxDSDatasets.Items[lbxDSDatasets.SelectedIndex] = CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].sFullName;

                        if (DataSetNameChanged != null)
                        {
                            DataSetNameChanged(sOldDataSet, CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].sFullName);
                        }
                        if (!_bLoading)
                        {
                            CGlobal.ProjectChanged = true;
                        }

                    }
                }
                else
                {
                    // On a rejected name, focus returns to the box that lost it so the user stays
                    // on the value to correct.
                    if ((sender != null) && (sender is Control))
                    {
                        ((Control)sender).Focus();
                    }
                }
            }

        }


        /// <summary>
        /// Applies a rename on every key release, with the same checks as leaving the box but false
        /// as the last argument to CheckNewTextboxValue. Typing a name one character at a time
        /// therefore renames the set and raises DataSetNameChanged at each step that passes.
        /// </summary>
        private void tbxDataSet_Name_KeyUp(object sender, KeyEventArgs e)
        {
            if ((CGlobal.glDataSet.Count == 0) || (lbxDSDatasets.SelectedIndex == -1))
            {
                return;
            }

            // The caret position is saved here and restored at the end, so typing continues at the
            // same place even if the checks or the list update rewrote the box's text.
            int nCursorPos = tbxDataSet_Name.SelectionStart;
            if (CGlobal.CheckNewTextboxValue(tbxDataSet_Name, CGlobal.ENUM_VALUE_CHECK.ENUM_VC_STRING, 32, false))
            {
                foreach (CdataSet objDataSet in CGlobal.glDataSet)
                {
                    if (tbxDataSet_Name.Text == objDataSet.sName)
                    {
                        return;
                    }
                }
                string sOldDataSet = "";
                if (CGlobal.glDataSet.Count > lbxDSDatasets.SelectedIndex)
                {
                    sOldDataSet = CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].sFullName;
                }
                else
                {
                    return;
                }

                if (lbxDSDatasets.SelectedIndex != -1)
                {
                    CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].Rename(tbxDataSet_Name.Text);
                    lbxDSDatasets.Items[lbxDSDatasets.SelectedIndex] = CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].sFullName;

                    if (DataSetNameChanged != null)
                    {
                        DataSetNameChanged(sOldDataSet, CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].sFullName);
                    }
                    if (!_bLoading)
                    {
                        CGlobal.ProjectChanged = true;
                    }

                }
            }
            else
            {
                // When the text fails the check, the project is still marked changed if the text
                // differs from the set's sFullName.
                if (!_bLoading)
                {
                    if ((CGlobal.glDataSet[lbxDSDatasets.SelectedIndex] == null) ||
                        (!CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].sFullName.Equals(tbxDataSet_Name.Text)))
                    {
                        CGlobal.ProjectChanged = true;
                    }
                }
            }
            tbxDataSet_Name.SelectionStart = nCursorPos;
        }


        /// <summary>
        /// Key values 46 and 8 are Delete and Backspace. After RemoveNode the glGooseRxNameList
        /// is rebuilt from the remaining entries, so the mapping follows the entry list.
        /// </summary>
        private void tvDSDataset_KeyDown(object sender, KeyEventArgs e)
        {
            // The set is chosen by the list selection; which entry goes is left to RemoveNode,
            // which receives the whole tree.
            if ((e.KeyValue == 46 | e.KeyValue == 8) && (tvDSDataset.SelectedNode != null))
            {
                CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].RemoveNode(tvDSDataset);
                if (DataSetChanged != null)
                {
                    DataSetChanged(CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].sFullName);
                }
            }
        }


        /// <summary>
        /// Same add as double-clicking the model tree; any exception from it is swallowed so the
        /// click itself never fails.
        /// </summary>
        private void btnDataset_ToRight_Click(object sender, EventArgs e)
        {
            try
            {
                tvDSKonigTreeView_MouseDoubleClick(null, null);
            }
            catch { }
        }


        /// <summary>
        /// Same removal as the Delete key. With no entry selected nothing is removed; with no data
        /// set selected, the indexing throws and the catch turns the click into a no-op.
        /// </summary>
        private void btnDataset_ToLeft_Click(object sender, EventArgs e)
        {
            if (tvDSDataset.SelectedNode == null)
                return;
            try
            {
                CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].RemoveNode(tvDSDataset);
                if (DataSetChanged != null)
                {
                    DataSetChanged(CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].sFullName);
                }
                if (!_bLoading)
                {
                    CGlobal.ProjectChanged = true;
                }
                // Unlike the Delete key path, this path also marks the project changed.
                ShowCapacity();
            }
            catch { }
        }

        /// <summary>
        /// Enter, key value 13, runs the same validation as leaving the box.
        /// </summary>
        private void tbxDataset_DynamicCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == 13)
            {
                tbxDataset_DynamicCount_Leave(sender, e);
            }
        }

        /// <summary>
        /// Validates the dynamic-size box with CGlobal.CheckNewTextboxValue, passing 0 and 50u as
        /// its check arguments; a rejected value puts focus back on the box. The cast expects
        /// sender to be the TextBox, which holds for both callers.
        /// </summary>
        private void tbxDataset_DynamicCount_Leave(object sender, EventArgs e)
        {
            if (!CGlobal.CheckNewTextboxValue((TextBox)sender, 0, 50u, true))
            {
                if ((sender != null) && (sender is Control))
                {
                    ((Control)sender).Focus();
                }
            }
        }


        /// <summary>
        /// Builds a copy of tvAuswahl in which, when xSortbyFC is true, the attributes below each
        /// logical node are regrouped under one node per functional constraint, then puts that copy
        /// into tvDSKonigTreeView. With xSortbyFC false the copy is the clone of the first root as
        /// it stands.
        /// </summary>
        public void TreeViewSort(bool xSortbyFC, TreeView tvAuswahl)
        {
            TreeView tvTemp = new TreeView();
            TreeNode tnLogLDevice;
            TreeNode tnLogNode;
            int nKBIx = 0;
            int nLDIx = 0;
            int nLNIx = 0;
            int nDAIx = 0;

            // Only the first root is cloned, with its subtree; the loops below index tvTemp and
            // tvAuswahl in parallel, so both trees must have the same shape down to the logical
            // nodes.
            tnLogLDevice = (TreeNode)tvAuswahl.Nodes[0].Clone();
            tvTemp.Nodes.Add(tnLogLDevice);
            try
            {
                if (xSortbyFC == true)
                {

                    // tnLD walks the roots, tnLN their children, tnDo the next level, which is
                    // cast to ClogicalNode, and tnFc the children of those, cast to CdataObject,
                    // whose own children are the attributes being regrouped.
                    foreach (TreeNode tnLD in tvAuswahl.Nodes)
                    {
                        // Expansion state is copied onto the matching node of the copy at each
                        // level so the rebuilt tree opens as the old one did.
                        if (tnLD.IsExpanded)
                        {
                            tvTemp.Nodes[nKBIx].Expand();
                        }

                        nLDIx = 0;
                        foreach (TreeNode tnLN in tvAuswahl.Nodes[nKBIx].Nodes)
                        {
                            if (tnLN.IsExpanded)
                            {
                                tvTemp.Nodes[nKBIx].Nodes[nLDIx].Expand();
                            }

                            nLNIx = 0;
                            foreach (TreeNode tnDo in tvAuswahl.Nodes[nKBIx].Nodes[nLDIx].Nodes)
                            {
                                if (tnDo.IsExpanded)
                                {
                                    tvTemp.Nodes[nKBIx].Nodes[nLDIx].Nodes[nLNIx].Expand();
                                }

                                tnLogNode = tvTemp.Nodes[nKBIx].Nodes[nLDIx].Nodes[nLNIx];
                                // The logical-node fields are set on the copy explicitly so it
                                // carries them whatever Clone itself sets; its children are then
                                // cleared and refilled with FC groups.
                                ClogicalNode clsTempNode = (ClogicalNode)tnDo;
                                ClogicalNode clsNewNode = (ClogicalNode)tnLogNode;
                                clsNewNode.sName = clsTempNode.sName;
                                clsNewNode.sGroup = clsTempNode.sGroup;
                                clsNewNode.sPraefix = clsTempNode.sPraefix;
                                clsNewNode.sType = clsTempNode.sType;
                                clsNewNode.sNorm = clsTempNode.sNorm;
                                clsNewNode.sEdition = clsTempNode.sEdition;
                                clsNewNode.sDescription = clsTempNode.sDescription;
                                clsNewNode.nInstanz = clsTempNode.nInstanz;
                                tnLogNode.Nodes.Clear();

                                nDAIx = 0;
                                // nDAIx follows tnFc's position so the inner loop reads the
                                // attributes of the same child.
                                foreach (TreeNode tnFc in tvAuswahl.Nodes[nKBIx].Nodes[nLDIx].Nodes[nLNIx].Nodes)
                                {
                                    foreach (TreeNode tnCdataSSS in tvAuswahl.Nodes[nKBIx].Nodes[nLDIx].Nodes[nLNIx].Nodes[nDAIx].Nodes)
                                    {
                                        CdataAttribute clsTempAttribute = (CdataAttribute)tnCdataSSS;
                                        CdataObject clsDataObject = (CdataObject)tnFc;

                                        // Example: an object with attributes a (FC ST), b (FC ST)
                                        // and c (FC CF) ends up as ST > object > a, b and CF >
                                        // object > c under the logical node.
                                        DSTreeView_SortNewAttribute(clsTempAttribute, clsDataObject, tnLogNode);
                                    }
                                    nDAIx++;
                                }
                                nLNIx++;
                            }
                            nLDIx++;
                        }
                        nKBIx++;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Any exception while regrouping is ignored, and whatever the copy holds at that point
            // still replaces the model tree.
            tvDSKonigTreeView.Nodes.Clear();
            TreeNode[] tnKBs;
            tnKBs = new TreeNode[tvTemp.Nodes.Count];

            // The nodes are moved to an array and removed from tvTemp before AddRange, because a
            // TreeNode can belong to only one TreeView at a time.
            tvTemp.Nodes.CopyTo(tnKBs, 0);
            tvTemp.Nodes.Clear();
            tvDSKonigTreeView.Nodes.AddRange(tnKBs);

            // Every set checks its entries against the new tree, since the nodes now shown are new
            // objects and tvDSDataset_AfterSelect selects through each entry's tnSourceNodeRef.
            foreach (CdataSet objDS in CGlobal.glDataSet)
            {
                objDS.CheckDataSetEntriesForRefNodes(tvDSKonigTreeView);
            }

        }

        /// <summary>
        /// Places one attribute of clsDataObject under tnNewLogicalNode as FC &gt; object &gt;
        /// attribute, reusing an FC node with the same text and an object with the same sFullName
        /// when present. An attribute with empty sFC is treated as a container, and each of its
        /// children is placed by DSTreeView_SortNewSubAttribute.
        /// </summary>
        private void DSTreeView_SortNewAttribute(CdataAttribute clsDataAttribute, CdataObject clsDataObject, TreeNode tnNewLogicalNode)
        {
            bool bFCExist = false;
            bool bDOExist = false;
            TreeNode tnNewFC = new TreeNode();
            CdataObject clsNewDO = new CdataObject();
            CdataAttribute clsNewDA = new CdataAttribute();
            if (clsDataAttribute.sFC == "")
            {
                foreach (TreeNode tnDA in clsDataAttribute.Nodes)
                {
                    DSTreeView_SortNewSubAttribute((CdataAttribute)tnDA, clsDataObject, tnNewLogicalNode);
                }
            }
            else
            {
                // FC ermitteln
                foreach (TreeNode tnFC in tnNewLogicalNode.Nodes)
                {
                    if (tnFC.Text == clsDataAttribute.sFC)
                    {
                        tnNewFC = tnFC;
                        bFCExist = true;
                        break;
                    }
                }
                // Create new FC node
                if (bFCExist == false)
                {
                    // New FC nodes are plain TreeNodes whose text is the FC and whose image 6 is
                    // the one keyed Section_FC.bmp.
                    tnNewFC = new TreeNode(clsDataAttribute.sFC);
                    tnNewFC.ImageIndex = 6;
                    tnNewFC.SelectedImageIndex = 6;
                    tnNewLogicalNode.Nodes.Add(tnNewFC);
                }
                foreach (TreeNode tnDO in tnNewFC.Nodes)
                {
                    CdataObject clsDataObject1 = (CdataObject)tnDO;
                    if (clsDataObject1.sFullName == clsDataObject.sFullName)
                    {
                        clsNewDO = clsDataObject1;
                        bDOExist = true;
                        break;
                    }
                }
                // Create new DO node
                if (bDOExist == false)
                {
                    // A new object node is made from Clone with its children cleared and its
                    // fields set from clsDataObject, so each FC group gets its own object node
                    // holding only the attributes of that FC.
                    clsNewDO = (CdataObject)clsDataObject.Clone();
                    clsNewDO.Nodes.Clear();

                    clsNewDO.nInstanz = clsDataObject.nInstanz;
                    clsNewDO.nSortIx = clsDataObject.nSortIx;
                    clsNewDO.sCDC = clsDataObject.sCDC;
                    clsNewDO.sDescription = clsDataObject.sDescription;
                    clsNewDO.sFullName = clsDataObject.sFullName;
                    clsNewDO.sName = clsDataObject.sName;
                    clsNewDO.sOption = clsDataObject.sOption;
                    clsNewDO.sSCLInstanz = clsDataObject.sSCLInstanz;

                    tnNewFC.Nodes.Add(clsNewDO);
                }
                clsNewDA = (CdataAttribute)clsDataAttribute.CloneMe();
                clsNewDO.Nodes.Add(clsNewDA);
            }
        }


        /// <summary>
        /// Places an attribute whose parent is an attribute with empty sFC, as FC &gt; object &gt;
        /// parent &gt; attribute. The parent is looked up by sName inside the object and made from
        /// clsParent with its children cleared when missing; an attribute that itself has an empty
        /// sFC hands each child down to DSTreeView_SortNewSub1Attribute.
        /// </summary>
        private void DSTreeView_SortNewSubAttribute(CdataAttribute clsDataAttribute, CdataObject clsDataObject, TreeNode tnNewLogicalNode)
        {
            bool bFCExist = false;
            bool bDOExist = false;
            bool bDANameExist = false;
            TreeNode tnNewFC = new TreeNode();
            CdataObject clsDO = new CdataObject();
            CdataAttribute clsDA = new CdataAttribute();
            CdataAttribute clsSUBDA = new CdataAttribute();
            CdataAttribute clsParent = (CdataAttribute)clsDataAttribute.Parent;
            if (clsDataAttribute.sFC == "")
            {
                foreach (TreeNode tnDA in clsDataAttribute.Nodes)
                {
                    DSTreeView_SortNewSub1Attribute((CdataAttribute)tnDA, clsDataObject, tnNewLogicalNode);
                }
            }
            else
            {
                //FC ermitteln
                foreach (TreeNode tnFC in tnNewLogicalNode.Nodes)
                {
                    if (tnFC.Text == clsDataAttribute.sFC)
                    {
                        tnNewFC = tnFC;
                        bFCExist = true;
                        break;
                    }
                }
                // Create new FC node
                if (bFCExist == false)
                {
                    tnNewFC = new TreeNode(clsDataAttribute.sFC);
                    tnNewFC.ImageIndex = 6;
                    tnNewFC.SelectedImageIndex = 6;
                    tnNewLogicalNode.Nodes.Add(tnNewFC);

                    // With a new FC node no object can exist under it yet, so object, parent and
                    // attribute are all created without searching.
                    clsDO = (CdataObject)clsDataObject.Clone();
                    clsDO.Nodes.Clear();

                    clsDO.nInstanz = clsDataObject.nInstanz;
                    clsDO.nSortIx = clsDataObject.nSortIx;
                    clsDO.sCDC = clsDataObject.sCDC;
                    clsDO.sDescription = clsDataObject.sDescription;
                    clsDO.sFullName = clsDataObject.sFullName;
                    clsDO.sName = clsDataObject.sName;
                    clsDO.sOption = clsDataObject.sOption;
                    clsDO.sSCLInstanz = clsDataObject.sSCLInstanz;


                    tnNewFC.Nodes.Add(clsDO);

                    CdataAttribute clsNewDA = (CdataAttribute)clsParent.CloneMe();
                    clsNewDA.Nodes.Clear();
                    clsDO.Nodes.Add(clsNewDA);

                    clsSUBDA = (CdataAttribute)clsDataAttribute.CloneMe();
                    clsNewDA.Nodes.Add(clsSUBDA);
                }
                else
                {
                    foreach (TreeNode tnDO in tnNewFC.Nodes)
                    {
                        CdataObject clsDataObject1 = (CdataObject)tnDO;
                        if (clsDataObject1.sFullName == clsDataObject.sFullName)
                        {
                            clsDO = clsDataObject1;
                            bDOExist = true;
                            break;
                        }
                    }
                    // Create new DO node
                    if (bDOExist == false)
                    {
                        clsDO = (CdataObject)clsDataObject.Clone();
                        clsDO.Nodes.Clear();

                        clsDO.nInstanz = clsDataObject.nInstanz;
                        clsDO.nSortIx = clsDataObject.nSortIx;
                        clsDO.sCDC = clsDataObject.sCDC;
                        clsDO.sDescription = clsDataObject.sDescription;
                        clsDO.sFullName = clsDataObject.sFullName;
                        clsDO.sName = clsDataObject.sName;
                        clsDO.sOption = clsDataObject.sOption;
                        clsDO.sSCLInstanz = clsDataObject.sSCLInstanz;

                        tnNewFC.Nodes.Add(clsDO);

                        CdataAttribute clsNewDA = (CdataAttribute)clsParent.CloneMe();
                        clsNewDA.Nodes.Clear();
                        clsDO.Nodes.Add(clsNewDA);

                        clsSUBDA = (CdataAttribute)clsDataAttribute.CloneMe();
                        clsNewDA.Nodes.Add(clsSUBDA);
                    }
                    else
                    {
                        // The foreach casts every child of the object to CdataAttribute, which
                        // holds because only attribute nodes are added beneath object nodes in
                        // these methods.
                        foreach (CdataAttribute clsDA1 in clsDO.Nodes)
                        {
                            if (clsDA1.sName == clsParent.sName)
                            {
                                clsDA = clsDA1;
                                bDANameExist = true;
                                break;
                            }
                        }
                        //Falls SDO-Name noch nicht vorhanden ist
                        if (bDANameExist == false)
                        {
                            CdataAttribute clsNewDA = (CdataAttribute)clsParent.CloneMe();
                            clsNewDA.Nodes.Clear();
                            clsDO.Nodes.Add(clsNewDA);

                            clsSUBDA = (CdataAttribute)clsDataAttribute.CloneMe();
                            clsNewDA.Nodes.Add(clsSUBDA);
                        }
                        else
                        {
                            clsSUBDA = (CdataAttribute)clsDataAttribute.CloneMe();
                            clsDA.Nodes.Add(clsSUBDA);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Places an attribute two levels below an attribute with empty sFC, as FC &gt; object &gt;
        /// grandparent &gt; parent &gt; attribute, with clsDataAttribute.Parent.Parent as the
        /// grandparent. sFC is not tested for being empty here, so the attribute is grouped under
        /// its own sFC whatever it holds.
        /// </summary>
        private void DSTreeView_SortNewSub1Attribute(CdataAttribute clsDataAttribute, CdataObject clsDataObject, TreeNode tnNewLogicalNode)
        {
            bool bFCExist = false;
            bool bDOExist = false;
            bool bSDOExist = false;
            bool bDAExist = false;
            TreeNode tnNewFC = new TreeNode();
            CdataObject clsNewDO = new CdataObject();
            CdataAttribute clsNewDA = new CdataAttribute();
            CdataAttribute clsNewSDA = new CdataAttribute();
            CdataAttribute clsSUBDA = new CdataAttribute();
            CdataAttribute clsSUBSDA = new CdataAttribute();
            CdataAttribute clsParent = (CdataAttribute)clsDataAttribute.Parent;
            CdataAttribute clsParentParent = (CdataAttribute)clsDataAttribute.Parent.Parent; ;


            //NEW subsub Data
            foreach (TreeNode tnFC in tnNewLogicalNode.Nodes)
            {
                if (tnFC.Text == clsDataAttribute.sFC)
                {
                    tnNewFC = tnFC;
                    bFCExist = true;
                    break;
                }
            }
            // Create new FC node
            if (bFCExist == false)
            {
                tnNewFC = new TreeNode(clsDataAttribute.sFC);
                tnNewFC.ImageIndex = 6;
                tnNewFC.SelectedImageIndex = 6;
                tnNewLogicalNode.Nodes.Add(tnNewFC);

                clsNewDO = (CdataObject)clsDataObject.Clone();
                clsNewDO.Nodes.Clear();

                clsNewDO.nInstanz = clsDataObject.nInstanz;
                clsNewDO.nSortIx = clsDataObject.nSortIx;
                clsNewDO.sCDC = clsDataObject.sCDC;
                clsNewDO.sDescription = clsDataObject.sDescription;
                clsNewDO.sFullName = clsDataObject.sFullName;
                clsNewDO.sName = clsDataObject.sName;
                clsNewDO.sOption = clsDataObject.sOption;
                clsNewDO.sSCLInstanz = clsDataObject.sSCLInstanz;

                tnNewFC.Nodes.Add(clsNewDO);

                clsNewDA = (CdataAttribute)clsParentParent.CloneMe();
                clsNewDA.Nodes.Clear();
                clsNewDO.Nodes.Add(clsNewDA);

                clsSUBDA = (CdataAttribute)clsParent.CloneMe();
                clsSUBDA.Nodes.Clear();
                clsNewDA.Nodes.Add(clsSUBDA);

                clsSUBSDA = (CdataAttribute)clsDataAttribute.CloneMe();
                clsSUBDA.Nodes.Add(clsSUBSDA);
            }
            else
            {
                // Here the loop variable is typed CdataObject, so every node under an FC node is
                // expected to be an object.
                foreach (CdataObject clsDataObject1 in tnNewFC.Nodes)
                {
                    if (clsDataObject1.sFullName == clsDataObject.sFullName)
                    {
                        clsNewDO = clsDataObject1;
                        bDOExist = true;
                        break;
                    }
                }
                // Create new DO node
                if (bDOExist == false)
                {
                    clsNewDO = (CdataObject)clsDataObject.Clone();
                    clsNewDO.Nodes.Clear();

                    clsNewDO.nInstanz = clsDataObject.nInstanz;
                    clsNewDO.nSortIx = clsDataObject.nSortIx;
                    clsNewDO.sCDC = clsDataObject.sCDC;
                    clsNewDO.sDescription = clsDataObject.sDescription;
                    clsNewDO.sFullName = clsDataObject.sFullName;
                    clsNewDO.sName = clsDataObject.sName;
                    clsNewDO.sOption = clsDataObject.sOption;
                    clsNewDO.sSCLInstanz = clsDataObject.sSCLInstanz;

                    tnNewFC.Nodes.Add(clsNewDO);

                    clsNewDA = (CdataAttribute)clsParentParent.CloneMe();
                    clsNewDA.Nodes.Clear();
                    clsNewDO.Nodes.Add(clsNewDA);

                    clsSUBDA = (CdataAttribute)clsParent.CloneMe();
                    clsSUBDA.Nodes.Clear();
                    clsNewDA.Nodes.Add(clsSUBDA);

                    clsSUBSDA = (CdataAttribute)clsDataAttribute.CloneMe();
                    clsSUBDA.Nodes.Add(clsSUBSDA);
                }
                else
                {
                    // The grandparent is matched by sName among the object's children, then the
                    // parent by sName under it; only the missing levels are created.
                    foreach (CdataAttribute clsNewDA1 in clsNewDO.Nodes)
                    {
                        if (clsNewDA1.sName == clsParentParent.sName)
                        {
                            clsNewDA = clsNewDA1;
                            bSDOExist = true;
                            break;
                        }

                    }
                    // Create new SDO node
                    if (bSDOExist == false)
                    {
                        clsNewDA = (CdataAttribute)clsParentParent.CloneMe();
                        clsNewDA.Nodes.Clear();
                        clsNewDO.Nodes.Add(clsNewDA);

                        clsSUBDA = (CdataAttribute)clsParent.CloneMe();
                        clsSUBDA.Nodes.Clear();
                        clsNewDA.Nodes.Add(clsSUBDA);

                        clsSUBSDA = (CdataAttribute)clsDataAttribute.CloneMe();
                        clsSUBDA.Nodes.Add(clsSUBSDA);
                    }
                    else
                    {
                        foreach (CdataAttribute clsDA1 in clsNewDA.Nodes)
                        {
                            if (clsDA1.sName == clsParent.sName)
                            {
                                clsNewSDA = clsDA1;
                                bDAExist = true;
                                break;
                            }
                        }

                        if (bDAExist == false)
                        {
                            clsSUBDA = (CdataAttribute)clsParent.CloneMe();
                            clsSUBDA.Nodes.Clear();
                            clsNewDA.Nodes.Add(clsSUBDA);

                            clsSUBSDA = (CdataAttribute)clsDataAttribute.CloneMe();
                            clsSUBDA.Nodes.Add(clsSUBSDA);
                        }
                        else
                        {
                            clsSUBSDA = (CdataAttribute)clsDataAttribute.CloneMe();
                            clsNewSDA.Nodes.Add(clsSUBSDA);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Moves the selected entry up one place by taking out the entry before it and re-inserting
        /// that one at the selected index. Example with [A, B, C] and C selected at index 2: B is
        /// taken from index 1, leaving [A, C], and inserted at 2, giving [A, C, B].
        /// </summary>
        private void btnDataset_EntryUp_Click(object sender, EventArgs e)
        {
            if (tvDSDataset.SelectedNode != null && tvDSDataset.SelectedNode.Index != -1)
            {
                // Tree index and entry index are used interchangeably, so tvDSDataset must show
                // the entries in gaDataSetEntries order; the first entry cannot move up.
                if ((lbxDSDatasets.SelectedIndex != -1) && (tvDSDataset.SelectedNode.Index != 0) && (CGlobal.glDataSet != null))
                {
                    TreeNode tnSelected = tvDSDataset.SelectedNode;
                    CdataSetEntry copyref = CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].gaDataSetEntries[tvDSDataset.SelectedNode.Index - 1];
                    CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].gaDataSetEntries.RemoveAt(tvDSDataset.SelectedNode.Index - 1);
                    CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].gaDataSetEntries.Insert(tvDSDataset.SelectedNode.Index, copyref);
                    // After the reorder the name list is rebuilt and the tree redrawn from the
                    // entries, then the moved node is selected again; Select gives focus back to
                    // the tree so repeated clicks keep working on it.
                    CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].RebuildGooseNameList();
                    CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].ShowAllNodes(tvDSDataset);
                    tvDSDataset.SelectedNode = tnSelected;
                }
                tvDSDataset.Select();
            }
        }


        /// <summary>
        /// Mirror of the up move: the entry after the selected one is taken out and inserted at the
        /// selected index. Example with [A, B, C] and A selected at index 0: B is taken from index
        /// 1, leaving [A, C], and inserted at 0, giving [B, A, C]; the last entry cannot move down.
        /// </summary>
        private void btnDataset_EntryDown_Click(object sender, EventArgs e)
        {
            if (tvDSDataset.SelectedNode != null && tvDSDataset.SelectedNode.Index != -1)
            {
                if ((lbxDSDatasets.SelectedIndex != -1) && (tvDSDataset.SelectedNode.Index < (tvDSDataset.Nodes.Count - 1)) && (CGlobal.glDataSet != null))
                {
                    TreeNode tnSelected = tvDSDataset.SelectedNode;
                    CdataSetEntry copyref = CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].gaDataSetEntries[tvDSDataset.SelectedNode.Index + 1];
                    CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].gaDataSetEntries.RemoveAt(tvDSDataset.SelectedNode.Index + 1);
                    CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].gaDataSetEntries.Insert(tvDSDataset.SelectedNode.Index, copyref);
                    CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].RebuildGooseNameList();
                    CGlobal.glDataSet[lbxDSDatasets.SelectedIndex].ShowAllNodes(tvDSDataset);
                    tvDSDataset.SelectedNode = tnSelected;
                }
                tvDSDataset.Select();
            }
        }
        private void ShowCapacity()
        {
        }

        /// <summary>
        /// Hides and disables only the dynamic-size label and box; the static label stays as it is.
        /// </summary>
        public void MakeDataSetUnvisible()
        {
            lblDataSet_Dynamic.Enabled = false;
            lblDataSet_Dynamic.Visible = false;

            tbxDataset_DynamicCount.Enabled = false;
            tbxDataset_DynamicCount.Visible = false;
        }

        /// <summary>
        /// Set Text, Tooltip of all controls to the chosen language in dialog
        /// </summary>
        public void SetLanguage()
        {
            // Texts and tooltips are looked up in CXMLPrgDescription under each control's name;
            // the dynamic-size box uses the tooltip key of lblDataSet_Dynamic, and controls not
            // named here keep their resource texts.
            btnDataset_Neu.Text = CXMLPrgDescription.GetElementText("btnDataset_Neu");
            ttTooltip.SetToolTip(btnDataset_Neu, CXMLPrgDescription.GetElementToolTip("btnDataset_Neu"));

            btnDataset_Loeschen.Text = CXMLPrgDescription.GetElementText("btnDataset_Loeschen");
            ttTooltip.SetToolTip(btnDataset_Loeschen, CXMLPrgDescription.GetElementToolTip("btnDataset_Loeschen"));

            ttTooltip.SetToolTip(tbxDataset_DynamicCount, CXMLPrgDescription.GetElementToolTip("lblDataSet_Dynamic"));

            lblDataSet_Dynamic.Text = CXMLPrgDescription.GetElementText("lblDataSet_Dynamic");
            ttTooltip.SetToolTip(lblDataSet_Dynamic, CXMLPrgDescription.GetElementToolTip("lblDataSet_Dynamic"));

            lblDataSet_Static.Text = CXMLPrgDescription.GetElementText("lblDataSet_Static");
            ttTooltip.SetToolTip(lblDataSet_Static, CXMLPrgDescription.GetElementToolTip("lblDataSet_Static"));

        }

    }
}
