/*
 * Edits the GOOSE control blocks held in CGlobal.glGooseBlock through a WinForms user control.
 * ShowGooseBlock fills a list box with the enabled blocks, and _lGoRefList maps each list index
 * back to its block object. Picking an entry sets _cCurrentGCB, copies its fields into the edit
 * controls (GetGooseParameter) and lists its dataset entries in a tree (ShowDataSet). Each edit
 * box writes back through a shared TryToGlobalVar method: KeyUp passes blame false, and Leave or
 * Enter passes blame true. A stored change sets CGlobal.ProjectChanged unless _bLoading is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
using PELTELOR.ElreVia.IEC61850Editor.Customization;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
	/// <summary>
	/// Definition einer GSE-Blockdefinition (GOOSE)
	/// </summary>
	public class uiTabGoosePublisher : UserControl
	{
        /// <summary>
        /// Block that every edit handler reads and writes. ShowGooseBlock and
        /// lbxGoose_List_SelectedIndexChanged set it. It stays null until a list with at least one
        /// entry has been shown.
        /// </summary>
        CgooseBlock _cCurrentGCB = null; //Aktuelle GOOSE-CB
        /// <summary>
        /// While true, edits made by code do not mark the project as changed. The constructor and
        /// InitGooseTab set it around their work.
        /// </summary>
        bool _bLoading = false; //gesetzt, wenn der Tab geladen wird
        /// <summary>
        /// Parallel to lbxGoose_List.Items: list entry i is the block _lGoRefList[i]. Disabled
        /// blocks are skipped, so list indexes differ from glGooseBlock indexes. Example:
        /// glGooseBlock [A enabled, B disabled, C enabled] shows A and C, and selecting index 1
        /// gives C.
        /// </summary>
        List<CgooseBlock> _lGoRefList = new List<CgooseBlock>();

        private IContainer components;
        private GroupBox gpGoose_General;
        private Label lblGoose_Name;
        private Label lblGoose_Dataset;
        private TextBox tbxGoose_ApplID;
        private TextBox tbxGoose_Description;
        private ComboBox cbxGoose_Dataset;
        private Label lblGoose_Description;
        private Label lblGoose_AppID;
        private TextBox tbxGoose_Name;
        private Label lblGoose_ApplicationID;
        private TextBox tbxGoose_ApplicationID;
        private TextBox tbxGoose_MAC;
        private Label lblGoose_MAC;
        private Label lblGoose_VLANActive;
        private TextBox tbxGoose_MaxTime;
        private CheckBox chbxGoose_VLANActive;
        private TextBox tbxGoose_VLAN_Prio;
        private Label lblGoose_VLAN_Prio;
        private Label lblGoose_MaxTime;
        private TextBox tbxGoose_VLAN_ID;
        private Label lblGoose_VLANID;
        private TextBox tbxGoose_ConfigRev;
        private Label lblGoose_ConfigRev;
        private Label lblGoose_NdsCom;
        private CheckBox chbxGoose_NdsCom;
        private Button btnGoose_Loeschen;
        private Button btnGoose_Neu;
        private ListBox lbxGoose_List;
        private ToolTip ttTooltip;
        public TextBox tbxGoose_EthAdapter;
        public Button btnGOOSE_EthAdapter;
        public Label lblGoose_EthernetPort;
        private GroupBox gpGoose_Publisher;
        private TreeView tvSelectedDataset;
        private Label lblGoosePublisher_Dataset;
        private CheckBox chbxGoose_FastGoose;
        private Label lblGoose_FastGoose;
        private TextBox tbxGoose_MinTime;
        private Label lblGoose_MinTime;

        /// <summary>
        /// The customization check decides the visibility of the FastGoose and Ethernet port
        /// controls once, here, and does not check it again.
        /// </summary>
        public uiTabGoosePublisher()
		{
			//Konstruktiv
            _bLoading = true;
			InitializeComponent();
            EnableFastGoose();
            EnableEthernetPortSettings();
            _bLoading = false;
		}


        /// <summary>
        /// Initialisiert die Dataset-Referenz-Box
        /// </summary>
        public void SetDataSetRefBox()
        {
            // Rebuilds the choices from CGlobal.glDataSet with an empty first entry, so a block
            // with no dataset can be shown and a dataset can be unassigned.
            cbxGoose_Dataset.Items.Clear();
            cbxGoose_Dataset.Items.Add(string.Empty);
            //Alle möglichen Daten in die Combobox laden
            foreach (CdataSet cDataSet in CGlobal.glDataSet)
            {
                cbxGoose_Dataset.Items.Add(cDataSet.sFullName);
            }
            //Aktuelle Daten anzeigen
            if(cbxGoose_Dataset.Items.Count > 0 && _cCurrentGCB != null)
            {
                // The combo box uses the DropDownList style, so setting Text selects the entry
                // whose text matches the stored dataset name.
                cbxGoose_Dataset.Text = _cCurrentGCB.sDataset;
            }
            // Refreshes the tree as well, because the list of datasets may have changed.
            ShowDataSet();
        }


        /// <summary>
        /// Initialisiert den Tab.
        /// </summary>
        public void InitGooseTab()
        {
            // Any exception while clearing or showing is swallowed and the tab stays as far as it
            // got, while finally still resets _bLoading.
            try
            {
                _bLoading = true;
                ClearGooseBoxes();
                // Index 0 selects the first enabled block, if there is one.
                ShowGooseBlock(0);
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
        /// Update Datasetnamen der GooseBlockStruktur
        /// </summary>
        public void UpdateDataSetNamesInGB(string sOldDSName, string sNewName)
        {
            // Renames the reference in every block that used the old name, disabled blocks
            // included. It does not set ProjectChanged itself.
            foreach (var gcb in CGlobal.glGooseBlock)
            {
                if (gcb.sDataset == sOldDSName)
                {
                    gcb.sDataset = sNewName;
                }
            }
            //Anzeigen
            ShowGooseBlock(0);
        }

        /// <summary>
        /// Empties the edit fields. The VLAN active checkbox is not touched here; GetGooseParameter
        /// sets it when a block is shown.
        /// </summary>
        void ClearGooseBoxes()
        {
            tbxGoose_Name.Text = "";
            tbxGoose_Description.Text = "";
            tbxGoose_ConfigRev.Text = "";
            cbxGoose_Dataset.Text = "";
            tbxGoose_ApplicationID.Text = "";
            tbxGoose_MaxTime.Text = "";
            tbxGoose_MinTime.Text = "";
            chbxGoose_NdsCom.Checked = false;
            tbxGoose_MAC.Text = "";
            tbxGoose_VLAN_ID.Text = "";
            tbxGoose_VLAN_Prio.Text = "";
            tbxGoose_ApplID.Text = "";
            tbxGoose_EthAdapter.Text = "";
            chbxGoose_FastGoose.Checked = false;
        }


        /// <summary>
        /// Enables or disables editing as a group. The list and the New button are not included, so
        /// a block can still be created when the list is empty.
        /// </summary>
        void SetControlStatus(bool xEnable)
        {
            tbxGoose_Name.Enabled = xEnable;
            tbxGoose_Description.Enabled = xEnable;
            tbxGoose_ConfigRev.Enabled = xEnable;
            cbxGoose_Dataset.Enabled = xEnable;
			tbxGoose_ApplicationID.Enabled = xEnable;
			tbxGoose_MaxTime.Enabled = xEnable;
            tbxGoose_MinTime.Enabled = xEnable;
            chbxGoose_NdsCom.Enabled = xEnable;
			tbxGoose_MAC.Enabled = xEnable;
			tbxGoose_VLAN_ID.Enabled = xEnable;
			tbxGoose_VLAN_Prio.Enabled = xEnable;
			tbxGoose_ApplID.Enabled = xEnable;
            tbxGoose_EthAdapter.Enabled = xEnable;
            chbxGoose_FastGoose.Enabled = xEnable;
            btnGOOSE_EthAdapter.Enabled = xEnable;
			btnGoose_Loeschen.Enabled = xEnable;
        }


        /// <summary>
        /// Precondition: _cCurrentGCB is not null. Copies the block's stored strings into the
        /// controls, turning numeric IDs into the "16#" hex form the edit handlers parse back.
        /// </summary>
        void GetGooseParameter()
        {
            string sMAC = string.Empty;
            tbxGoose_Name.Text = _cCurrentGCB.sName;
			tbxGoose_Description.Text = _cCurrentGCB.sDescription;
			tbxGoose_ConfigRev.Text = _cCurrentGCB.sConfigRev;
			cbxGoose_Dataset.Text = _cCurrentGCB.sDataset;
            tbxGoose_ApplicationID.Text = _cCurrentGCB.sGooseID;
			tbxGoose_MaxTime.Text = _cCurrentGCB.sMaxTime;
            tbxGoose_MinTime.Text = _cCurrentGCB.sMinTime;
            chbxGoose_NdsCom.Checked = _cCurrentGCB.xNdsCom;
			tbxGoose_MAC.Text = _cCurrentGCB.sMAC;
            // VLAN ID is stored as a decimal string and shown in hex. Example: "100" becomes
            // "16#64". An empty or non-numeric stored value makes Convert.ToInt32 throw.
            tbxGoose_VLAN_ID.Text = "16#" + Convert.ToInt32(_cCurrentGCB.sVLAN_ID).ToString("X");
			tbxGoose_VLAN_Prio.Text = _cCurrentGCB.sVLAN_Prio;
			// Same conversion for the application ID. Example: "4096" becomes "16#1000".
			tbxGoose_ApplID.Text = "16#" + Convert.ToInt32(_cCurrentGCB.sAppl_ID).ToString("X");
            chbxGoose_VLANActive.Checked = _cCurrentGCB.xVLANActive;
			tbxGoose_VLAN_ID.Enabled = _cCurrentGCB.xVLANActive;
			tbxGoose_VLAN_Prio.Enabled = _cCurrentGCB.xVLANActive;
            // src mac
            sMAC = _cCurrentGCB.sSrcMAC;
            // Each Insert lengthens the string by one, so the cut points 2, 5, 8, 11, 14 fall
            // between every pair of the original characters. Example: "000102345566" becomes
            // "00-01-02-34-55-66". A stored value shorter than ten characters makes a later Insert
            // throw.
            if (!string.IsNullOrEmpty(sMAC) && sMAC.Length > 0)
            {
                // MAC address is stored as 12byte stream, but we have to display it with hyphen eg: 00-01-02-34-55-66
                sMAC = sMAC.Insert(2, "-").Insert(5, "-").Insert(8, "-").Insert(11, "-").Insert(14, "-");
            }
            tbxGoose_EthAdapter.Text = sMAC;
            chbxGoose_FastGoose.Checked = _cCurrentGCB.bFastGoose;
        }


        /// <summary>
        /// Searches GCB_0, GCB_1, ... for the first name that no block uses, disabled blocks
        /// included. Example: with GCB_0 and GCB_1 taken, it tests 0, 1 and 2 and takes GCB_2.
        /// </summary>
        private void btnGoose_Neu_Click(object sender, EventArgs e)
        {
			//Grundlayout
			string sGooseName = "";
			int iCountCB = 0;
			bool exist = true;
			while(exist)
			{
				sGooseName = "GCB_" + iCountCB;
				exist = false;
		 		foreach(CgooseBlock cSVCB in CGlobal.glGooseBlock)
				{
					if(sGooseName == cSVCB.sName)
					{
						exist = true;
						break;
					}
		   		}
                // Incremented after each test, including the one that ends the loop; only
                // sGooseName is used afterwards.
                iCountCB++;
			}
			CgooseBlock cGCB = new CgooseBlock();
            cGCB.sName = sGooseName;
			// The new block is appended to the end of the global list.
			CGlobal.glGooseBlock.Add(cGCB);
			// Passes the number of entries shown before the rebuild. If the new block is listed,
			// it is the last entry and gets selected; otherwise ShowGooseBlock falls back to index
			// 0.
			ShowGooseBlock(lbxGoose_List.Items.Count);

            if (!_bLoading)
            {
                CGlobal.ProjectChanged = true;
            }
        }


        /// <summary>
        /// Removes the selected block by object, taken through _lGoRefList, rather than by list
        /// position.
        /// </summary>
        private void btnGoose_Loeschen_Click(object sender, EventArgs e)
        {
            //Löschen in der Liste
            if (lbxGoose_List.SelectedIndex != -1 & CGlobal.glGooseBlock.Count != 0)
            {
                // Maps the list position to the block object, since list positions do not match
                // glGooseBlock positions.
                CGlobal.glGooseBlock.Remove(_lGoRefList[lbxGoose_List.SelectedIndex]);
                ClearGooseBoxes();
                // The argument is evaluated before ShowGooseBlock clears the list, so it is the
                // old index minus one. Example: deleting entry 2 selects entry 1. Deleting entry 0
                // gives -1, which ShowGooseBlock turns into 0.
                ShowGooseBlock(lbxGoose_List.SelectedIndex - 1);
            }
            // After the rebuild, an empty list has no selection, and ShowDataSet was not run, so
            // the tree must be cleared here.
            if (lbxGoose_List.SelectedIndex == -1)
            {
                //erase content of tvSelectedDataset
                tvSelectedDataset.Nodes.Clear();
            }
            if (!_bLoading)
            {
                CGlobal.ProjectChanged = true;
            }
        }


		/// <summary>
		/// Returns the block being edited, or null if no block has been shown yet.
		/// </summary>
		public CgooseBlock GetCurrentGooseBlock()
		{
			return _cCurrentGCB;
		}


        private void lbxGoose_List_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A -1 index occurs when the list is cleared or emptied. It is ignored so that
			// _lGoRefList is not indexed with -1.
			if (lbxGoose_List.SelectedIndex < 0)
			{
				return;
			}
			_cCurrentGCB = _lGoRefList[lbxGoose_List.SelectedIndex];
			ShowDataSet();
			GetGooseParameter();
        }


        private void lbxGoose_List_KeyDown(object sender, KeyEventArgs e)
        {
            //Löschen durch drücken der Entf- oder BackSpace-Taste
			if((e.KeyValue == 8) | (e.KeyValue == 46))
			{
 				btnGoose_Loeschen_Click(null, null);
			}
		}


        /// <summary>
        /// Runs only when something changed. It assumes a block is selected whenever glGooseBlock
        /// is not empty, because sMAC is read before the null check below.
        /// </summary>
        private void tbxGoose_MAC_Leave(object sender, EventArgs e)
        {
            if (CGlobal.glGooseBlock.Count != 0)
            {
                if (_cCurrentGCB.sMAC.Equals(tbxGoose_MAC.Text) == false)
                {
                    string sMAC = ((TextBox)sender).Text;
                    TextBox textbox = (TextBox)sender;
                    // Accepts only 01-0C-CD-01-0x-yy, where x is 0 or 1 and yy is any hex pair.
                    // The fixed letters must be upper case. Example: "01-0C-CD-01-00-1A" matches,
                    // but "01-0c-cd-01-00-1A" does not.
                    string sPattern = @"^[0][1]-[0][C]-[C][D]-[0][1]-[0][0-1]-[0-9a-fA-F][0-9a-fA-F]$";

                    if (!Regex.IsMatch(sMAC, sPattern))
                    {
                        MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_MACStringError"), CXMLPrgDescription.GetElementText("sMsg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        // On bad input, keeps the focus in the box and puts the stored value back.
                        textbox.Select();
                        if (_cCurrentGCB != null)
                        {
                            tbxGoose_MAC.Text = _cCurrentGCB.sMAC;
                        }
                    }
                    else
                    {
                        //Änderung übernehmen
                        if (_cCurrentGCB != null)
                            _cCurrentGCB.sMAC = tbxGoose_MAC.Text;
                    }

                    // Marks the project as changed whether the input was stored or rejected.
                    if (!_bLoading)
                    {
                        CGlobal.ProjectChanged = true;
                    }
                }
            }
        }


        private void tbxGoose_MAC_KeyDown(object sender, KeyEventArgs e)
        {
            // Key value 13 (Enter) runs the same check as leaving the box.
            if (e.KeyValue == 13)
            {
                tbxGoose_MAC_Leave(sender, e);
            }
        }


        /// <summary>
        /// Live update while typing: the value is stored only once the text fully matches the
        /// pattern, and no message is shown. Partial input leaves the stored MAC unchanged.
        /// </summary>
        void tbxGoose_MAC_KeyUp(object sender, KeyEventArgs e)
        {
            if (!_bLoading)
            {
                if (CGlobal.glGooseBlock.Count != 0)
                {
                    if (_cCurrentGCB.sMAC.Equals(tbxGoose_MAC.Text) == false)
                    {
                        string sMAC = ((TextBox)sender).Text;
                        TextBox textbox = (TextBox)sender;
                        string sPattern = @"^[0][1]-[0][C]-[C][D]-[0][1]-[0][0-1]-[0-9a-fA-F][0-9a-fA-F]$";

                        if (Regex.IsMatch(sMAC, sPattern))
                        {
                            //Änderung übernehmen
                            if (_cCurrentGCB != null)
                                _cCurrentGCB.sMAC = tbxGoose_MAC.Text;
                        }

                        CGlobal.ProjectChanged = true;
                    }
                }
            }
        }


		void tbxGoose_ApplicationID_Leave(object sender, EventArgs e)
		{
            tbxGoose_ApplicationID_TryToGlobalVar(sender, true);
        }


        void tbxGoose_ApplicationID_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == 13)
            {
                tbxGoose_ApplicationID_Leave(sender, e);
            }
        }


        void tbxGoose_ApplicationID_KeyUp(object sender, KeyEventArgs e)
        {
            tbxGoose_ApplicationID_TryToGlobalVar(sender, false);
        }

        /// <summary>
        /// Shared by KeyUp (blame false) and Leave/Enter (blame true). The text is checked by
        /// CGlobal.CheckNewTextboxValue as a string with the limit 65. If the check fails, the
        /// focus goes back to the box.
        /// </summary>
        void tbxGoose_ApplicationID_TryToGlobalVar(object sender, bool blame)
        {
            if (_cCurrentGCB != null)
            {
                if (_cCurrentGCB.sGooseID.Equals(tbxGoose_ApplicationID.Text) == false)
                {
                    if (CGlobal.CheckNewTextboxValue(sender as TextBox, CGlobal.ENUM_VALUE_CHECK.ENUM_VC_STRING, 65, blame))
                    {
                        _cCurrentGCB.sGooseID = tbxGoose_ApplicationID.Text;
                    }
                    else if((sender != null) && (sender is Control))
                    {
                        (sender as Control).Focus();
                    }

                    if (!_bLoading)
                    {
                        CGlobal.ProjectChanged = true;
                    }
                }
            }
        }


        private void tbxGoose_Name_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == 13)
            {
                tbxGoose_Name_Leave(sender, e);
            }
        }


        private void tbxGoose_Name_Leave(object sender, EventArgs e)
        {
            tbxGoose_Name_TryToGlobalVar(sender, true);
        }


        private void tbxGoose_Name_KeyUp(object sender, KeyEventArgs e)
        {
            tbxGoose_Name_TryToGlobalVar(sender, false);
        }

        /// <summary>
        /// Same pattern as the other TryToGlobalVar methods, with a name limit of 32 and a
        /// uniqueness check added.
        /// </summary>
        void tbxGoose_Name_TryToGlobalVar(object sender, bool blame)
        {
            if (_cCurrentGCB != null)
            {
                if (tbxGoose_Name.Text.Equals(_cCurrentGCB.sName) == false)
                {
                    if (CGlobal.CheckNewTextboxValue(tbxGoose_Name, CGlobal.ENUM_VALUE_CHECK.ENUM_VC_STRING, 32, blame))
                    {
                        //prüfen, ob Name noch nicht vergeben ist
                        foreach (CgooseBlock cGCB in CGlobal.glGooseBlock)
                        {
                            // The current name already differs from the text, so a match here is
                            // always another block, enabled or not. The text is reverted and the
                            // method returns without marking the project as changed.
                            if (cGCB.sName == tbxGoose_Name.Text)
                            {
                                tbxGoose_Name.Text = _cCurrentGCB.sName;
                                return;
                            }
                        }

                        //Änderung übernehmen
                        _cCurrentGCB.sName = tbxGoose_Name.Text;
                        //Liste neu laden
                        ShowGooseBlock(lbxGoose_List.SelectedIndex);
                    }
                    else if ((sender != null) && (sender is Control))
                    {
                        (sender as Control).Focus();
                    }

                    if (!_bLoading)
                    {
                        CGlobal.ProjectChanged = true;
                    }
                }
            }
        }


        void tbxGoose_MinTime_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == Convert.ToChar(13))
            {
                tbxGoose_MinTime_Leave(sender, e);
            }
        }


        void tbxGoose_MinTime_Leave(object sender, EventArgs e)
        {
            tbxGoose_MinTime_TryToGlobalVar(sender, true);
        }

        void tbxGoose_MinTime_KeyUp(object sender, KeyEventArgs e)
        {
            tbxGoose_MinTime_TryToGlobalVar(sender, false);
        }


        /// <summary>
        /// Min time is checked as a number from 0 to UInt32.MaxValue and stored as the text the
        /// user typed.
        /// </summary>
        void tbxGoose_MinTime_TryToGlobalVar(object sender, bool blame)
        {
            if (_cCurrentGCB != null)
            {
                if (_cCurrentGCB.sMinTime.Equals(tbxGoose_MinTime.Text) == false)
                {
                    if (CGlobal.CheckNewTextboxValue(sender as TextBox, 0, UInt32.MaxValue, blame))
                    {
                        _cCurrentGCB.sMinTime = tbxGoose_MinTime.Text;
                    }
                    else if ((sender != null) && (sender is Control))
                    {
                        (sender as Control).Focus();
                    }

                    if (!_bLoading)
                    {
                        CGlobal.ProjectChanged = true;
                    }
                }
            }
        }


        void tbxGoose_IntgPd_Leave(object sender, EventArgs e)
        {
            tbxGoose_IntgPd_TryToGlobalVar(sender, true);
        }


        void tbxGoose_IntgPd_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == Convert.ToChar(13))
            {
                tbxGoose_IntgPd_Leave(sender, e);
            }
        }

        void tbxGoose_IntgPd_KeyUp(object sender, KeyEventArgs e)
        {
            tbxGoose_IntgPd_TryToGlobalVar(sender, false);
        }

        /// <summary>
        /// Handles the max time box; InitializeComponent wires tbxGoose_MaxTime's events to the
        /// IntgPd methods. The range and storage rules are the same as for min time.
        /// </summary>
        void tbxGoose_IntgPd_TryToGlobalVar(object sender, bool blame)
        {
            if (_cCurrentGCB != null)
            {
                if (_cCurrentGCB.sMaxTime.Equals(tbxGoose_MaxTime.Text) == false)
                {
                    if (CGlobal.CheckNewTextboxValue(sender as TextBox, 0, UInt32.MaxValue, blame))
                    {
                        _cCurrentGCB.sMaxTime = tbxGoose_MaxTime.Text;
                    }
                    else if ((sender != null) && (sender is Control))
                    {
                        (sender as Control).Focus();
                    }

                    if (!_bLoading)
                    {
                        CGlobal.ProjectChanged = true;
                    }
                }
            }
        }


        private void tbxGoose_ConfigRev_Leave(object sender, EventArgs e)
        {
            tbxGoose_ConfigRev_TryToGlobalVar(sender, true);
        }


        private void tbxGoose_ConfigRev_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == Convert.ToChar(13))
            {
                tbxGoose_ConfigRev_Leave(sender, e);
            }
        }

        private void tbxGoose_ConfigRev_KeyUp(object sender, KeyEventArgs e)
        {
            tbxGoose_ConfigRev_TryToGlobalVar(sender, false);
        }

        /// <summary>
        /// Config revision is checked as a number from 0 to UInt32.MaxValue and stored as typed
        /// text.
        /// </summary>
        void tbxGoose_ConfigRev_TryToGlobalVar(object sender, bool blame)
        {
            if (_cCurrentGCB != null)
            {
                if (_cCurrentGCB.sConfigRev.Equals(tbxGoose_ConfigRev.Text) == false)
                {
                    if (CGlobal.CheckNewTextboxValue(sender as TextBox, 0, UInt32.MaxValue, blame))
                    {
                        _cCurrentGCB.sConfigRev = tbxGoose_ConfigRev.Text;
                    }
                    else if ((sender != null) && (sender is Control))
                    {
                        (sender as Control).Focus();
                    }
                    if (!_bLoading)
                    {
                        CGlobal.ProjectChanged = true;
                    }
                }
            }
        }


		void tbxGoose_ApplID_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar == Convert.ToChar(13))
			{
 				tbxGoose_ApplID_Leave(sender, e);
			}
		}


        private void tbxGoose_ApplID_KeyUp(object sender, KeyEventArgs e)
        {
            tbxGoose_ApplID_TryToGlobalVar(sender, false);
        }

		void tbxGoose_ApplID_Leave(object sender, EventArgs e)
		{
            tbxGoose_ApplID_TryToGlobalVar(sender, true);
		}

        /// <summary>
        /// The hex check (0 to 0x3FFF) runs before the comparison. Remove(0, 3) drops the
        /// three-character "16#" prefix that GetGooseParameter writes. The value is stored as a
        /// decimal string. Example: "16#1000" is stored as "4096".
        /// </summary>
        void tbxGoose_ApplID_TryToGlobalVar(object sender, bool blame)
        {
            if (_cCurrentGCB != null)
            {
                if (CGlobal.CheckNewHexValue(sender as TextBox, 0, 0x3FFF, blame))
                {
                    // The comparison is made on the parsed number, so "16#01000" counts as equal
                    // to a stored "4096" and does not mark the project as changed.
                    if (_cCurrentGCB.sAppl_ID.Equals(int.Parse(tbxGoose_ApplID.Text.Remove(0, 3), NumberStyles.HexNumber).ToString()) == false)
                    {
                        _cCurrentGCB.sAppl_ID = int.Parse(tbxGoose_ApplID.Text.Remove(0, 3), NumberStyles.HexNumber).ToString();

                        if (!_bLoading)
                        {
                            CGlobal.ProjectChanged = true;
                        }
                    }
                }
                else
                {
                    tbxGoose_ApplID.Focus();
                }
            }
        }


        private void tbxGoose_VLAN_ID_Leave(object sender, EventArgs e)
        {
            tbxGoose_VLAN_ID_TryToGlobalVar(sender, true);
        }


        void tbxGoose_VLAN_ID_KeyPress(object sender, KeyPressEventArgs e)
		{
            if (e.KeyChar == Convert.ToChar(13))
            {
                tbxGoose_VLAN_ID_Leave(sender, e);
            }
		}


        private void tbxGoose_VLAN_ID_KeyUp(object sender, KeyEventArgs e)
        {
            tbxGoose_VLAN_ID_TryToGlobalVar(sender, false);
        }

        /// <summary>
        /// Same conversion as the application ID, limited to 0 to 0xFFF. Example: "16#FFF" is
        /// stored as "4095".
        /// </summary>
        void tbxGoose_VLAN_ID_TryToGlobalVar(object sender, bool blame)
        {
            if (_cCurrentGCB != null)
            {
                if (CGlobal.CheckNewHexValue(sender as TextBox, 0x000, 0xFFF, blame))
                {
                    if (_cCurrentGCB.sVLAN_ID.Equals(int.Parse(tbxGoose_VLAN_ID.Text.Remove(0, 3), NumberStyles.HexNumber).ToString()) == false)
                    {
                        _cCurrentGCB.sVLAN_ID = int.Parse(tbxGoose_VLAN_ID.Text.Remove(0, 3), NumberStyles.HexNumber).ToString();

                        if (!_bLoading)
                        {
                            CGlobal.ProjectChanged = true;
                        }
                    }
                }
                else
                {
                    tbxGoose_VLAN_ID.Focus();
                }
            }
        }


        private void tbxGoose_VLAN_Prio_Leave(object sender, EventArgs e)
        {
            tbxGoose_VLAN_Prio_TryToGlobalVar(sender, true);
        }

        private void tbxGoose_VLAN_Prio_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == Convert.ToChar(13))
            {
                tbxGoose_VLAN_Prio_Leave(sender, e);
            }
        }


        private void tbxGoose_VLAN_Prio_KeyUp(object sender, KeyEventArgs e)
        {
            tbxGoose_VLAN_Prio_TryToGlobalVar(sender, false);
        }

        void tbxGoose_VLAN_Prio_TryToGlobalVar(object sender, bool blame)
        {
            if (_cCurrentGCB != null)
            {
                if (_cCurrentGCB.sVLAN_Prio.Equals(tbxGoose_VLAN_Prio.Text) == false)
                {
                    // Priority must be a number from 0 to 7. It is stored as typed text.
                    if (CGlobal.CheckNewTextboxValue(sender as TextBox, 0, 7u, blame))
                    {
                        _cCurrentGCB.sVLAN_Prio = tbxGoose_VLAN_Prio.Text;
                    }
                    else
                    {
                        tbxGoose_VLAN_Prio.Focus();
                    }

                    if (!_bLoading)
                    {
                        CGlobal.ProjectChanged = true;
                    }
                }
            }
        }


		/// <summary>
		/// The description is not validated; any text is stored.
		/// </summary>
		void tbxGoose_Description_Leave(object sender, EventArgs e)
		{
			if(_cCurrentGCB != null)
            {
                if (_cCurrentGCB.sDescription.Equals(tbxGoose_Description.Text) == false)
                {
                    _cCurrentGCB.sDescription = tbxGoose_Description.Text;

                    if (!_bLoading)
                    {
                        CGlobal.ProjectChanged = true;
                    }
                }
			}
		}


		private void tbxGoose_Description_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar == Convert.ToChar(13))
			{
                tbxGoose_Description_Leave(sender, e);
			}
        }

		private void tbxGoose_Description_KeyUp(object sender, KeyEventArgs e)
		{
			// KeyUp calls Leave directly, so every keystroke stores the description at once.
			tbxGoose_Description_Leave(sender, e);
		}


		/// <summary>
		/// Shared Click handler for three checkboxes, dispatched by comparing sender with each
		/// control.
		/// </summary>
		void Checkbox_Click(object sender, EventArgs e)
		{
			if(_cCurrentGCB != null)
			{
				if(sender == chbxGoose_NdsCom)
				{
					_cCurrentGCB.xNdsCom = chbxGoose_NdsCom.Checked;
				}
				else if(sender == chbxGoose_VLANActive)
				{
					_cCurrentGCB.xVLANActive = chbxGoose_VLANActive.Checked;
					// The VLAN ID and priority boxes are editable only while VLAN is active.
					tbxGoose_VLAN_ID.Enabled = chbxGoose_VLANActive.Checked;
					tbxGoose_VLAN_Prio.Enabled = chbxGoose_VLANActive.Checked;
				}
                else if(sender == chbxGoose_FastGoose)
                {
                    // FastGoose is stored as false unless the customization is loaded. Without it,
                    // EnableFastGoose hides the checkbox anyway.
                    if (CustomizationHelper.IsVeltebexCustomizationLoaded())
                    {
                        _cCurrentGCB.bFastGoose = chbxGoose_FastGoose.Checked;
                    }
                    else
                    {
                        _cCurrentGCB.bFastGoose = false;
                    }
                   
                }
                if (!_bLoading)
				{
					CGlobal.ProjectChanged = true;
				}
			}
		}


        /// <summary>
        /// Loads the text and tooltip for each control from CXMLPrgDescription, using the control
        /// name as the key. The MAC, VLAN ID, VLAN priority and AppID text boxes reuse their
        /// label's tooltip key.
        /// </summary>
        public void SetLanguage()
        {
            btnGoose_Neu.Text = CXMLPrgDescription.GetElementText("btnGoose_Neu");
            ttTooltip.SetToolTip(btnGoose_Neu, CXMLPrgDescription.GetElementToolTip("btnGoose_Neu"));

            btnGoose_Loeschen.Text = CXMLPrgDescription.GetElementText("btnGoose_Loeschen");
            ttTooltip.SetToolTip(btnGoose_Loeschen, CXMLPrgDescription.GetElementToolTip("btnGoose_Loeschen"));

            lblGoose_Name.Text = CXMLPrgDescription.GetElementText("lblGoose_Name");
            ttTooltip.SetToolTip(lblGoose_Name, CXMLPrgDescription.GetElementToolTip("lblGoose_Name"));

            lblGoose_Description.Text = CXMLPrgDescription.GetElementText("lblGoose_Description");
            ttTooltip.SetToolTip(lblGoose_Description, CXMLPrgDescription.GetElementToolTip("lblGoose_Description"));

            lblGoose_ConfigRev.Text = CXMLPrgDescription.GetElementText("lblGoose_ConfigRev");
            ttTooltip.SetToolTip(lblGoose_ConfigRev, CXMLPrgDescription.GetElementToolTip("lblGoose_ConfigRev"));

            lblGoose_Dataset.Text = CXMLPrgDescription.GetElementText("lblGoose_Dataset");
            ttTooltip.SetToolTip(lblGoose_Dataset, CXMLPrgDescription.GetElementToolTip("lblGoose_Dataset"));

            lblGoose_ApplicationID.Text = CXMLPrgDescription.GetElementText("lblGoose_ApplicationID");
            ttTooltip.SetToolTip(lblGoose_ApplicationID, CXMLPrgDescription.GetElementToolTip("lblGoose_ApplicationID"));

            lblGoose_MaxTime.Text = CXMLPrgDescription.GetElementText("lblGoose_MaxTime");
            ttTooltip.SetToolTip(lblGoose_MaxTime, CXMLPrgDescription.GetElementToolTip("lblGoose_MaxTime"));

            lblGoose_MinTime.Text = CXMLPrgDescription.GetElementText("lblGoose_MinTime");
            ttTooltip.SetToolTip(lblGoose_MinTime, CXMLPrgDescription.GetElementToolTip("lblGoose_MinTime"));

            lblGoose_NdsCom.Text = CXMLPrgDescription.GetElementText("lblGoose_NdsCom");
            ttTooltip.SetToolTip(lblGoose_NdsCom, CXMLPrgDescription.GetElementToolTip("lblGoose_NdsCom"));

            lblGoose_MAC.Text = CXMLPrgDescription.GetElementText("lblGoose_MAC");
            ttTooltip.SetToolTip(lblGoose_MAC, CXMLPrgDescription.GetElementToolTip("lblGoose_MAC"));
            ttTooltip.SetToolTip(tbxGoose_MAC, CXMLPrgDescription.GetElementToolTip("lblGoose_MAC"));

            lblGoose_VLANID.Text = CXMLPrgDescription.GetElementText("lblGoose_VLANID");
            ttTooltip.SetToolTip(lblGoose_VLANID, CXMLPrgDescription.GetElementToolTip("lblGoose_VLANID"));
            ttTooltip.SetToolTip(tbxGoose_VLAN_ID, CXMLPrgDescription.GetElementToolTip("lblGoose_VLANID"));

            lblGoose_VLAN_Prio.Text = CXMLPrgDescription.GetElementText("lblGoose_VLAN_Prio");
            ttTooltip.SetToolTip(lblGoose_VLAN_Prio, CXMLPrgDescription.GetElementToolTip("lblGoose_VLAN_Prio"));
            ttTooltip.SetToolTip(tbxGoose_VLAN_Prio, CXMLPrgDescription.GetElementToolTip("lblGoose_VLAN_Prio"));

            lblGoose_AppID.Text = CXMLPrgDescription.GetElementText("lblGoose_AppID");
            ttTooltip.SetToolTip(lblGoose_AppID, CXMLPrgDescription.GetElementToolTip("lblGoose_AppID"));
            ttTooltip.SetToolTip(tbxGoose_ApplID, CXMLPrgDescription.GetElementToolTip("lblGoose_AppID"));

            lblGoose_VLANActive.Text = CXMLPrgDescription.GetElementText("lblGoose_VLANActive");
            ttTooltip.SetToolTip(lblGoose_VLANActive, CXMLPrgDescription.GetElementToolTip("lblGoose_VLANActive"));

            lblGoose_EthernetPort.Text = CXMLPrgDescription.GetElementText("lblGoose_EthernetPort");
            ttTooltip.SetToolTip(lblGoose_EthernetPort, CXMLPrgDescription.GetElementToolTip("lblGoose_EthernetPort"));

            gpGoose_Publisher.Text = CXMLPrgDescription.GetElementText("gpGoose_Publisher");
            gpGoose_General.Text = CXMLPrgDescription.GetElementText("gpGoose_General");

            btnGOOSE_EthAdapter.Text = CXMLPrgDescription.GetElementText("btnGOOSE_EthAdapter");
            ttTooltip.SetToolTip(btnGOOSE_EthAdapter, CXMLPrgDescription.GetElementToolTip("btnGOOSE_EthAdapter"));
        }


        /// <summary>
        /// SelectionChangeCommitted fires only when the user picks an entry, not when code sets
        /// Text. GetGooseParameter can therefore fill the box without writing back. Picking the
        /// empty entry stores an empty dataset name.
        /// </summary>
        void cbxGoose_Dataset_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (_cCurrentGCB != null)
            {
                if (cbxGoose_Dataset.SelectedItem != null)
                {
                    if (_cCurrentGCB.sDataset.Equals(cbxGoose_Dataset.SelectedItem.ToString()) == false)
                    {
                        _cCurrentGCB.sDataset = cbxGoose_Dataset.SelectedItem.ToString();
                        ShowDataSet();

                        if (!_bLoading)
                        {
                            CGlobal.ProjectChanged = true;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Shows the FastGoose selection only when the Veltebex customization is loaded.
        /// </summary>
        private void EnableFastGoose()
        {
            bool activate = CustomizationHelper.IsVeltebexCustomizationLoaded();
            lblGoose_FastGoose.Visible = activate;
            chbxGoose_FastGoose.Visible = activate;
        }


        /// <summary>
        /// The opposite of EnableFastGoose: exactly one of the two groups of controls is visible.
        /// </summary>
        void EnableEthernetPortSettings()
        {
            bool activate = !CustomizationHelper.IsVeltebexCustomizationLoaded();
            lblGoose_EthernetPort.Visible = activate;
            tbxGoose_EthAdapter.Visible = activate;
            btnGOOSE_EthAdapter.Visible = activate;
        }


        /// <summary>
        /// Rebuilds the list box and _lGoRefList together from the enabled blocks, then selects
        /// iIndex.
        /// </summary>
        void ShowGooseBlock(int iIndex)
		{
			lbxGoose_List.Items.Clear();
			_lGoRefList.Clear();
			foreach(CgooseBlock cGCB in CGlobal.glGooseBlock)
			{
                if (cGCB.xEnabled)
                {
                    _lGoRefList.Add(cGCB);
                    lbxGoose_List.Items.Add(cGCB.sName);
                }
			}

			if(lbxGoose_List.Items.Count != 0)
			{
				// An index out of range falls back to the first entry. Example: -1 after deleting
				// entry 0 becomes 0, and 5 with three entries becomes 0.
				if((iIndex < 0) || (iIndex >= lbxGoose_List.Items.Count))
				{
					iIndex = 0;
				}
				// _lGoRefList is already filled at this point, which the SelectedIndexChanged
				// handler needs, because setting SelectedIndex can raise it.
				_cCurrentGCB = _lGoRefList[iIndex];
				lbxGoose_List.SelectedIndex = iIndex;
				ShowDataSet();
				GetGooseParameter();
			}

			// With no enabled blocks, the fields are disabled but not cleared here; callers such
			// as InitGooseTab and the delete handler clear them first.
			SetControlStatus((lbxGoose_List.Items.Count != 0));
		}

		/// <summary>
		/// Lists the selected block's dataset entries as flat tree nodes, found by full name. If
		/// the name matches no dataset, the tree stays empty and the label keeps its previous text.
		/// </summary>
		void ShowDataSet()
		{
			tvSelectedDataset.Nodes.Clear();

			if(_cCurrentGCB != null)
			{
				CdataSet cDataSet = CGlobal.glDataSet.Find(x => (x.sFullName == _cCurrentGCB.sDataset));
				if(cDataSet != null)
				{
					foreach(CdataSetEntry cEntry in cDataSet.gaDataSetEntries)
					{
						tvSelectedDataset.Nodes.Add(cEntry.sReferenceName);
					}
					lblGoosePublisher_Dataset.Text = "DataSet: '" + cDataSet.sFullName + "'";
				}
			}
		}


        /// <summary>
        /// Disposes the designer container, which owns the tooltip, before the base control cleans
        /// up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Designer layout: creates the controls and applies position and text from the resource
        /// file. It also wires the events: the three checkboxes share Checkbox_Click, and the max
        /// time box uses the IntgPd handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(uiTabGoosePublisher));
            this.gpGoose_General = new GroupBox();
            this.tbxGoose_EthAdapter = new TextBox();
            this.btnGOOSE_EthAdapter = new Button();
            this.lblGoose_Name = new Label();
            this.lblGoose_Dataset = new Label();
            this.lblGoose_EthernetPort = new Label();
            this.tbxGoose_ApplID = new TextBox();
            this.tbxGoose_Description = new TextBox();
            this.cbxGoose_Dataset = new ComboBox();
            this.lblGoose_Description = new Label();
            this.lblGoose_AppID = new Label();
            this.tbxGoose_Name = new TextBox();
            this.lblGoose_ApplicationID = new Label();
            this.tbxGoose_ApplicationID = new TextBox();
            this.tbxGoose_MAC = new TextBox();
            this.lblGoose_MAC = new Label();
            this.lblGoose_VLANActive = new Label();
            this.tbxGoose_MaxTime = new TextBox();
            this.chbxGoose_VLANActive = new CheckBox();
            this.tbxGoose_VLAN_Prio = new TextBox();
            this.lblGoose_VLAN_Prio = new Label();
            this.lblGoose_MaxTime = new Label();
            this.tbxGoose_VLAN_ID = new TextBox();
            this.lblGoose_VLANID = new Label();
            this.tbxGoose_ConfigRev = new TextBox();
            this.lblGoose_ConfigRev = new Label();
            this.lblGoose_NdsCom = new Label();
            this.chbxGoose_NdsCom = new CheckBox();
            this.btnGoose_Loeschen = new Button();
            this.btnGoose_Neu = new Button();
            this.lbxGoose_List = new ListBox();
            this.ttTooltip = new ToolTip(this.components);
            this.gpGoose_Publisher = new GroupBox();
            this.tbxGoose_MinTime = new TextBox();
            this.lblGoose_MinTime = new Label();
            this.chbxGoose_FastGoose = new CheckBox();
            this.lblGoose_FastGoose = new Label();
            this.tvSelectedDataset = new TreeView();
            this.lblGoosePublisher_Dataset = new Label();
            this.gpGoose_General.SuspendLayout();
            this.gpGoose_Publisher.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpGoose_General
            // 
            this.gpGoose_General.Controls.Add(this.tbxGoose_EthAdapter);
            this.gpGoose_General.Controls.Add(this.btnGOOSE_EthAdapter);
            this.gpGoose_General.Controls.Add(this.lblGoose_Name);
            this.gpGoose_General.Controls.Add(this.lblGoose_Dataset);
            this.gpGoose_General.Controls.Add(this.lblGoose_EthernetPort);
            this.gpGoose_General.Controls.Add(this.tbxGoose_ApplID);
            this.gpGoose_General.Controls.Add(this.tbxGoose_Description);
            this.gpGoose_General.Controls.Add(this.cbxGoose_Dataset);
            this.gpGoose_General.Controls.Add(this.lblGoose_Description);
            this.gpGoose_General.Controls.Add(this.lblGoose_AppID);
            this.gpGoose_General.Controls.Add(this.tbxGoose_Name);
            this.gpGoose_General.Controls.Add(this.lblGoose_ApplicationID);
            this.gpGoose_General.Controls.Add(this.tbxGoose_ApplicationID);
            this.gpGoose_General.Controls.Add(this.tbxGoose_MAC);
            this.gpGoose_General.Controls.Add(this.lblGoose_MAC);
            resources.ApplyResources(this.gpGoose_General, "gpGoose_General");
            this.gpGoose_General.Name = "gpGoose_General";
            this.gpGoose_General.TabStop = false;
            // 
            // tbxGoose_EthAdapter
            // 
            resources.ApplyResources(this.tbxGoose_EthAdapter, "tbxGoose_EthAdapter");
            this.tbxGoose_EthAdapter.Name = "tbxGoose_EthAdapter";
            // 
            // btnGOOSE_EthAdapter
            // 
            resources.ApplyResources(this.btnGOOSE_EthAdapter, "btnGOOSE_EthAdapter");
            this.btnGOOSE_EthAdapter.Name = "btnGOOSE_EthAdapter";
            this.btnGOOSE_EthAdapter.UseVisualStyleBackColor = true;
            // 
            // lblGoose_Name
            // 
            resources.ApplyResources(this.lblGoose_Name, "lblGoose_Name");
            this.lblGoose_Name.Name = "lblGoose_Name";
            // 
            // lblGoose_Dataset
            // 
            resources.ApplyResources(this.lblGoose_Dataset, "lblGoose_Dataset");
            this.lblGoose_Dataset.Name = "lblGoose_Dataset";
            // 
            // lblGoose_EthernetPort
            // 
            resources.ApplyResources(this.lblGoose_EthernetPort, "lblGoose_EthernetPort");
            this.lblGoose_EthernetPort.Name = "lblGoose_EthernetPort";
            // 
            // tbxGoose_ApplID
            // 
            resources.ApplyResources(this.tbxGoose_ApplID, "tbxGoose_ApplID");
            this.tbxGoose_ApplID.Name = "tbxGoose_ApplID";
            this.tbxGoose_ApplID.KeyPress += new KeyPressEventHandler(this.tbxGoose_ApplID_KeyPress);
            this.tbxGoose_ApplID.KeyUp += new KeyEventHandler(this.tbxGoose_ApplID_KeyUp);
            this.tbxGoose_ApplID.Leave += new EventHandler(this.tbxGoose_ApplID_Leave);
            // 
            // tbxGoose_Description
            // 
            resources.ApplyResources(this.tbxGoose_Description, "tbxGoose_Description");
            this.tbxGoose_Description.Name = "tbxGoose_Description";
            this.tbxGoose_Description.KeyPress += new KeyPressEventHandler(this.tbxGoose_Description_KeyPress);
            this.tbxGoose_Description.KeyUp += new KeyEventHandler(this.tbxGoose_Description_KeyUp);
            this.tbxGoose_Description.Leave += new EventHandler(this.tbxGoose_Description_Leave);
            // 
            // cbxGoose_Dataset
            // 
            this.cbxGoose_Dataset.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxGoose_Dataset.FormattingEnabled = true;
            resources.ApplyResources(this.cbxGoose_Dataset, "cbxGoose_Dataset");
            this.cbxGoose_Dataset.Name = "cbxGoose_Dataset";
            this.cbxGoose_Dataset.SelectionChangeCommitted += new EventHandler(this.cbxGoose_Dataset_SelectionChangeCommitted);
            // 
            // lblGoose_Description
            // 
            resources.ApplyResources(this.lblGoose_Description, "lblGoose_Description");
            this.lblGoose_Description.Name = "lblGoose_Description";
            // 
            // lblGoose_AppID
            // 
            resources.ApplyResources(this.lblGoose_AppID, "lblGoose_AppID");
            this.lblGoose_AppID.Name = "lblGoose_AppID";
            // 
            // tbxGoose_Name
            // 
            resources.ApplyResources(this.tbxGoose_Name, "tbxGoose_Name");
            this.tbxGoose_Name.Name = "tbxGoose_Name";
            this.tbxGoose_Name.KeyDown += new KeyEventHandler(this.tbxGoose_Name_KeyDown);
            this.tbxGoose_Name.KeyUp += new KeyEventHandler(this.tbxGoose_Name_KeyUp);
            this.tbxGoose_Name.Leave += new EventHandler(this.tbxGoose_Name_Leave);
            // 
            // lblGoose_ApplicationID
            // 
            resources.ApplyResources(this.lblGoose_ApplicationID, "lblGoose_ApplicationID");
            this.lblGoose_ApplicationID.Name = "lblGoose_ApplicationID";
            // 
            // tbxGoose_ApplicationID
            // 
            resources.ApplyResources(this.tbxGoose_ApplicationID, "tbxGoose_ApplicationID");
            this.tbxGoose_ApplicationID.Name = "tbxGoose_ApplicationID";
            this.tbxGoose_ApplicationID.KeyDown += new KeyEventHandler(this.tbxGoose_ApplicationID_KeyDown);
            this.tbxGoose_ApplicationID.KeyUp += new KeyEventHandler(this.tbxGoose_ApplicationID_KeyUp);
            this.tbxGoose_ApplicationID.Leave += new EventHandler(this.tbxGoose_ApplicationID_Leave);
            // 
            // tbxGoose_MAC
            // 
            resources.ApplyResources(this.tbxGoose_MAC, "tbxGoose_MAC");
            this.tbxGoose_MAC.Name = "tbxGoose_MAC";
            this.tbxGoose_MAC.KeyDown += new KeyEventHandler(this.tbxGoose_MAC_KeyDown);
            this.tbxGoose_MAC.KeyUp += new KeyEventHandler(this.tbxGoose_MAC_KeyUp);
            this.tbxGoose_MAC.Leave += new EventHandler(this.tbxGoose_MAC_Leave);
            // 
            // lblGoose_MAC
            // 
            resources.ApplyResources(this.lblGoose_MAC, "lblGoose_MAC");
            this.lblGoose_MAC.Name = "lblGoose_MAC";
            // 
            // lblGoose_VLANActive
            // 
            resources.ApplyResources(this.lblGoose_VLANActive, "lblGoose_VLANActive");
            this.lblGoose_VLANActive.Name = "lblGoose_VLANActive";
            // 
            // tbxGoose_MaxTime
            // 
            resources.ApplyResources(this.tbxGoose_MaxTime, "tbxGoose_MaxTime");
            this.tbxGoose_MaxTime.Name = "tbxGoose_MaxTime";
            this.tbxGoose_MaxTime.KeyPress += new KeyPressEventHandler(this.tbxGoose_IntgPd_KeyPress);
            this.tbxGoose_MaxTime.KeyUp += new KeyEventHandler(this.tbxGoose_IntgPd_KeyUp);
            this.tbxGoose_MaxTime.Leave += new EventHandler(this.tbxGoose_IntgPd_Leave);
            // 
            // chbxGoose_VLANActive
            // 
            resources.ApplyResources(this.chbxGoose_VLANActive, "chbxGoose_VLANActive");
            this.chbxGoose_VLANActive.Name = "chbxGoose_VLANActive";
            this.chbxGoose_VLANActive.UseVisualStyleBackColor = true;
            this.chbxGoose_VLANActive.Click += new EventHandler(this.Checkbox_Click);
            // 
            // tbxGoose_VLAN_Prio
            // 
            resources.ApplyResources(this.tbxGoose_VLAN_Prio, "tbxGoose_VLAN_Prio");
            this.tbxGoose_VLAN_Prio.Name = "tbxGoose_VLAN_Prio";
            this.tbxGoose_VLAN_Prio.KeyPress += new KeyPressEventHandler(this.tbxGoose_VLAN_Prio_KeyPress);
            this.tbxGoose_VLAN_Prio.KeyUp += new KeyEventHandler(this.tbxGoose_VLAN_Prio_KeyUp);
            this.tbxGoose_VLAN_Prio.Leave += new EventHandler(this.tbxGoose_VLAN_Prio_Leave);
            // 
            // lblGoose_VLAN_Prio
            // 
            resources.ApplyResources(this.lblGoose_VLAN_Prio, "lblGoose_VLAN_Prio");
            this.lblGoose_VLAN_Prio.Name = "lblGoose_VLAN_Prio";
            // 
            // lblGoose_MaxTime
            // 
            resources.ApplyResources(this.lblGoose_MaxTime, "lblGoose_MaxTime");
            this.lblGoose_MaxTime.Name = "lblGoose_MaxTime";
            // 
            // tbxGoose_VLAN_ID
            // 
            resources.ApplyResources(this.tbxGoose_VLAN_ID, "tbxGoose_VLAN_ID");
            this.tbxGoose_VLAN_ID.Name = "tbxGoose_VLAN_ID";
            this.tbxGoose_VLAN_ID.KeyPress += new KeyPressEventHandler(this.tbxGoose_VLAN_ID_KeyPress);
            this.tbxGoose_VLAN_ID.KeyUp += new KeyEventHandler(this.tbxGoose_VLAN_ID_KeyUp);
            this.tbxGoose_VLAN_ID.Leave += new EventHandler(this.tbxGoose_VLAN_ID_Leave);
            // 
            // lblGoose_VLANID
            // 
            resources.ApplyResources(this.lblGoose_VLANID, "lblGoose_VLANID");
            this.lblGoose_VLANID.Name = "lblGoose_VLANID";
            // 
            // tbxGoose_ConfigRev
            // 
            resources.ApplyResources(this.tbxGoose_ConfigRev, "tbxGoose_ConfigRev");
            this.tbxGoose_ConfigRev.Name = "tbxGoose_ConfigRev";
            this.tbxGoose_ConfigRev.KeyPress += new KeyPressEventHandler(this.tbxGoose_ConfigRev_KeyPress);
            this.tbxGoose_ConfigRev.KeyUp += new KeyEventHandler(this.tbxGoose_ConfigRev_KeyUp);
            this.tbxGoose_ConfigRev.Leave += new EventHandler(this.tbxGoose_ConfigRev_Leave);
            // 
            // lblGoose_ConfigRev
            // 
            resources.ApplyResources(this.lblGoose_ConfigRev, "lblGoose_ConfigRev");
            this.lblGoose_ConfigRev.Name = "lblGoose_ConfigRev";
            // 
            // lblGoose_NdsCom
            // 
            resources.ApplyResources(this.lblGoose_NdsCom, "lblGoose_NdsCom");
            this.lblGoose_NdsCom.Name = "lblGoose_NdsCom";
            // 
            // chbxGoose_NdsCom
            // 
            resources.ApplyResources(this.chbxGoose_NdsCom, "chbxGoose_NdsCom");
            this.chbxGoose_NdsCom.Name = "chbxGoose_NdsCom";
            this.chbxGoose_NdsCom.UseVisualStyleBackColor = true;
            this.chbxGoose_NdsCom.Click += new EventHandler(this.Checkbox_Click);
            // 
            // btnGoose_Loeschen
            // 
            resources.ApplyResources(this.btnGoose_Loeschen, "btnGoose_Loeschen");
            this.btnGoose_Loeschen.Name = "btnGoose_Loeschen";
            this.btnGoose_Loeschen.UseVisualStyleBackColor = true;
            this.btnGoose_Loeschen.Click += new EventHandler(this.btnGoose_Loeschen_Click);
            // 
            // btnGoose_Neu
            // 
            resources.ApplyResources(this.btnGoose_Neu, "btnGoose_Neu");
            this.btnGoose_Neu.Name = "btnGoose_Neu";
            this.btnGoose_Neu.UseVisualStyleBackColor = true;
            this.btnGoose_Neu.Click += new EventHandler(this.btnGoose_Neu_Click);
            // 
            // lbxGoose_List
            // 
            this.lbxGoose_List.FormattingEnabled = true;
            resources.ApplyResources(this.lbxGoose_List, "lbxGoose_List");
            this.lbxGoose_List.Name = "lbxGoose_List";
            this.lbxGoose_List.SelectedIndexChanged += new EventHandler(this.lbxGoose_List_SelectedIndexChanged);
            this.lbxGoose_List.KeyDown += new KeyEventHandler(this.lbxGoose_List_KeyDown);
            // 
            // ttTooltip
            // 
            this.ttTooltip.AutoPopDelay = 5000;
            this.ttTooltip.InitialDelay = 5;
            this.ttTooltip.ReshowDelay = 10;
            // 
            // gpGoose_Publisher
            // 
            this.gpGoose_Publisher.Controls.Add(this.tbxGoose_MinTime);
            this.gpGoose_Publisher.Controls.Add(this.lblGoose_MinTime);
            this.gpGoose_Publisher.Controls.Add(this.chbxGoose_FastGoose);
            this.gpGoose_Publisher.Controls.Add(this.lblGoose_FastGoose);
            this.gpGoose_Publisher.Controls.Add(this.lblGoose_VLANActive);
            this.gpGoose_Publisher.Controls.Add(this.tbxGoose_MaxTime);
            this.gpGoose_Publisher.Controls.Add(this.chbxGoose_VLANActive);
            this.gpGoose_Publisher.Controls.Add(this.tbxGoose_VLAN_Prio);
            this.gpGoose_Publisher.Controls.Add(this.lblGoose_VLAN_Prio);
            this.gpGoose_Publisher.Controls.Add(this.lblGoose_MaxTime);
            this.gpGoose_Publisher.Controls.Add(this.tbxGoose_VLAN_ID);
            this.gpGoose_Publisher.Controls.Add(this.lblGoose_VLANID);
            this.gpGoose_Publisher.Controls.Add(this.tbxGoose_ConfigRev);
            this.gpGoose_Publisher.Controls.Add(this.lblGoose_ConfigRev);
            this.gpGoose_Publisher.Controls.Add(this.lblGoose_NdsCom);
            this.gpGoose_Publisher.Controls.Add(this.chbxGoose_NdsCom);
            resources.ApplyResources(this.gpGoose_Publisher, "gpGoose_Publisher");
            this.gpGoose_Publisher.Name = "gpGoose_Publisher";
            this.gpGoose_Publisher.TabStop = false;
            // 
            // tbxGoose_MinTime
            // 
            resources.ApplyResources(this.tbxGoose_MinTime, "tbxGoose_MinTime");
            this.tbxGoose_MinTime.Name = "tbxGoose_MinTime";
            this.tbxGoose_MinTime.KeyPress += new KeyPressEventHandler(this.tbxGoose_MinTime_KeyPress);
            this.tbxGoose_MinTime.KeyUp += new KeyEventHandler(this.tbxGoose_MinTime_KeyUp);
            this.tbxGoose_MinTime.Leave += new EventHandler(this.tbxGoose_MinTime_Leave);
            // 
            // lblGoose_MinTime
            // 
            resources.ApplyResources(this.lblGoose_MinTime, "lblGoose_MinTime");
            this.lblGoose_MinTime.Name = "lblGoose_MinTime";
            // 
            // chbxGoose_FastGoose
            // 
            resources.ApplyResources(this.chbxGoose_FastGoose, "chbxGoose_FastGoose");
            this.chbxGoose_FastGoose.Name = "chbxGoose_FastGoose";
            this.chbxGoose_FastGoose.UseVisualStyleBackColor = true;
            this.chbxGoose_FastGoose.Click += new EventHandler(this.Checkbox_Click);
            // 
            // lblGoose_FastGoose
            // 
            resources.ApplyResources(this.lblGoose_FastGoose, "lblGoose_FastGoose");
            this.lblGoose_FastGoose.Name = "lblGoose_FastGoose";
            // 
            // tvSelectedDataset
            // 
            resources.ApplyResources(this.tvSelectedDataset, "tvSelectedDataset");
            this.tvSelectedDataset.Name = "tvSelectedDataset";
            // 
            // lblGoosePublisher_Dataset
            // 
            resources.ApplyResources(this.lblGoosePublisher_Dataset, "lblGoosePublisher_Dataset");
            this.lblGoosePublisher_Dataset.Name = "lblGoosePublisher_Dataset";
            // 
            // uiTabGoosePublisher
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblGoosePublisher_Dataset);
            this.Controls.Add(this.tvSelectedDataset);
            this.Controls.Add(this.gpGoose_General);
            this.Controls.Add(this.gpGoose_Publisher);
            this.Controls.Add(this.btnGoose_Loeschen);
            this.Controls.Add(this.btnGoose_Neu);
            this.Controls.Add(this.lbxGoose_List);
            this.Name = "uiTabGoosePublisher";
            this.gpGoose_General.ResumeLayout(false);
            this.gpGoose_General.PerformLayout();
            this.gpGoose_Publisher.ResumeLayout(false);
            this.gpGoose_Publisher.PerformLayout();
            this.ResumeLayout(false);
        }
	}
}
