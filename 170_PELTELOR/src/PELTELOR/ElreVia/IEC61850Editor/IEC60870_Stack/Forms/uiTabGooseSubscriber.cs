/*
 * A user control for editing the GOOSE subscriber blocks held in CGlobal.glGooseBlock, covering
 * both blocks created here and blocks imported from an SCL file. ShowGooseBlock rebuilds the list
 * box from every block whose xEnabled is false and makes one of them _cCurrentGCB.
 * GetGooseParameter then copies that block into the edit boxes and the variable-mapping grid. Edit
 * handlers write changed values back to _cCurrentGCB and set CGlobal.ProjectChanged unless
 * _bLoading is true. The grid rows come from the mapping list that CreateSubscriberNameList builds
 * out of the selected data set, and each row keeps its mapping entry in its Tag. SetLanguage must
 * run before any grid update, because the grid columns are created only there.
 */
namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
  using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
  using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE;
  using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Misc;
  using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.IO;
  using System.Linq;
  using System.Windows.Forms;

  /// <summary>
  /// Editor tab for subscriber GOOSE blocks; all block data lives in the shared CGlobal lists, and
  /// this control only holds the selection and view state.
  /// </summary>
  public class uiTabGooseSubscriber : UserControl
  {
    #region Private Member

    /// <summary>
    /// The block currently shown and edited. The edit handlers and grid handlers all read and write
    /// this object, so it must point to an entry of _lGoRefList whenever the list is not empty.
    /// </summary>
    private CgooseBlock _cCurrentGCB;
    /// <summary>
    /// While true, edits caused by filling controls from code do not mark the project as changed.
    /// </summary>
    private bool _bLoading;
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
    private Button btnGoose_Loeschen;
    private Button btnGoose_Neu;
    private ListBox lbxGoose_List;
    private ToolTip ttTooltip;
    public TextBox tbxGoose_EthAdapter;
    public Button btnGOOSE_EthAdapter;
    public Label lblGoose_EthernetPort;
    private Button btnGoose_ImportGoose;
    private DataGridView dgvGooseVarMapping;
    /// <summary>
    /// Shared by every grid column header and cell style created in the Create*Column helpers.
    /// </summary>
    private Font _ftCellFont = new Font("Tahoma", 8F, FontStyle.Regular);
    private Panel plTop;
    private Label lblGoose_SubsImported;
    private CheckBox chbxGoose_SubsImported;
    /// <summary>
    /// Parallel to lbxGoose_List.Items: entry i is the block shown at list index i. ShowGooseBlock
    /// rebuilds both lists together, so list-box indices can be used directly on this list.
    /// </summary>
    private List<CgooseBlock> _lGoRefList = new List<CgooseBlock>();
    private List<int> list = new List<int>();
    #endregion Private Member

    /// <summary>
    /// _bLoading stays true across designer setup so that events raised while building the controls
    /// do not flag the project as changed.
    /// </summary>
    public uiTabGooseSubscriber()
    {
      this._bLoading = true;

      InitializeComponent();

      this.EnableEthernetPortSettings();

      // When the customization is loaded, blocks can only be imported: the button that creates a
      // new empty block is disabled and hidden.
      if (Customization.CustomizationHelper.IsVeltebexCustomizationLoaded())
      {
        this.btnGoose_Neu.Enabled = false;
        this.btnGoose_Neu.Visible = false;
      }

      this._bLoading = false;
    }

    /// <summary>
    /// Refills the data set drop-down with an empty first entry followed by the full name of every
    /// data set in CGlobal.glDataSet, then re-selects the current block's data set. Imported blocks
    /// are left on the empty entry, which matches GetGooseParameter.
    /// </summary>
    public void SetDataSetRefBox()
    {
      cbxGoose_Dataset.Items.Clear();
      // The empty entry lets the user choose "no data set"; committing it stores an empty
      // sDataset, which matches no data set and so clears the block's mapping list.
      cbxGoose_Dataset.Items.Add(string.Empty);

      foreach (CdataSet cDataSet in CGlobal.glDataSet)
      {
        cbxGoose_Dataset.Items.Add(cDataSet.sFullName);
      }

      if (cbxGoose_Dataset.Items.Count > 0 && _cCurrentGCB != null && !_cCurrentGCB.xImported)
        cbxGoose_Dataset.Text = _cCurrentGCB.sDataset;
    }

    /// <summary>
    /// Full refresh that shows the first block in the list. Exceptions are swallowed, and the
    /// finally block always resets _bLoading so later edits are tracked again.
    /// </summary>
    public void InitGooseTab()
    {
      try
      {
        this._bLoading = true;

        this.ClearGooseBoxes();

        this.ShowGooseBlock(0);
      }
      catch
      {
      }
      finally
      {
        this._bLoading = false;
      }
    }

    /// <summary>
    /// The Ethernet port label, text box and button are hidden together when the customization is
    /// loaded and shown otherwise.
    /// </summary>
    private void EnableEthernetPortSettings()
    {
      bool _visible = !Customization.CustomizationHelper.IsVeltebexCustomizationLoaded();

      this.lblGoose_EthernetPort.Visible = _visible;
      this.tbxGoose_EthAdapter.Visible = _visible;
      this.btnGOOSE_EthAdapter.Visible = _visible;
    }

    /// <summary>
    /// Methode to renamed a DataSet in the Goose block list
    /// </summary>
    /// <param name="sOldDSName"></param>
    /// <param name="sNewName"></param>
    public void UpdateDataSetNamesInGB(string sOldDSName, string sNewName)
    {
      // Any block that pointed to the old data set name now points to the new one. The grid is
      // then redrawn and the selection goes back to the first list entry.
      foreach (CgooseBlock cGB in CGlobal.glGooseBlock)
      {
        if (cGB.sDataset == sOldDSName)
          cGB.sDataset = sNewName;
      }

      DataGridView_Update();
      ShowGooseBlock(0);
    }

    /// <summary>
    /// Update the Varibale Mapping List if a Goose block is renamed
    /// </summary>
    /// <param name="sNewName"></param>
    public void UpdateGooseBlock(string sNewName)
    {
      // Blocks are matched by their data set name. Each matching block is made current while
      // CreateSubscriberNameList rebuilds its mapping, and the grid is then redrawn for the
      // selected block.
      foreach (CgooseBlock cGB in CGlobal.glGooseBlock)
      {
        if (cGB.sDataset == sNewName && !cGB.xImported && cGB.xSubscriber)
        {
          // The selected block is saved and then restored, because CreateSubscriberNameList works
          // only on _cCurrentGCB.
          CgooseBlock cSelectedGCB = this._cCurrentGCB;
          this._cCurrentGCB = cGB;
          this.CreateSubscriberNameList();
          this._cCurrentGCB = cSelectedGCB;

          this.DataGridView_Update();
        }
      }
    }

    /// <summary>
    /// If a GDAName is changed in the DataSet, the Goose Variable mapping must be updated
    /// </summary>
    /// <param name="sOldName"></param>
    /// <param name="sNewName"></param>
    public void UpdateGooseSubsciberListRefNames(string sOldName, string sNewName)
    {
      foreach (CgooseBlock cGB in CGlobal.glGooseBlock)
      {
        //find only Goose Block with a Dataset that really exists.
        if (CGlobal.glDataSet.Find(C => C.sFullName == cGB.sDataset) != null)
        {
          foreach (CgooseBlock.CGooseSubsciberMappingAttr cSub in cGB.glSubsMappingList)
          {
            // Plain substring replacement over the whole reference. For example, with old "GGIO1"
            // and new "GGIO2", "LD0/GGIO1.Ind1" becomes "LD0/GGIO2.Ind1". Only blocks whose data
            // set is still in CGlobal.glDataSet are touched.
            cSub.ReferenceName = cSub.ReferenceName.Replace(sOldName, sNewName);
          }
        }
      }

      ShowGooseBlock(this.lbxGoose_List.SelectedIndex);
    }

    /// <summary>
    /// Called with false when the list is empty, so no field can be edited without a current block.
    /// The list box and the new and import buttons are not affected.
    /// </summary>
    private void SetControlStatus(bool xEnable)
    {
      tbxGoose_Name.Enabled = xEnable;
      tbxGoose_Description.Enabled = xEnable;
      cbxGoose_Dataset.Enabled = xEnable;
      tbxGoose_ApplicationID.Enabled = xEnable;
      tbxGoose_MAC.Enabled = xEnable;
      tbxGoose_ApplID.Enabled = xEnable;
      tbxGoose_EthAdapter.Enabled = xEnable;
      this.dgvGooseVarMapping.Enabled = xEnable;

      this.btnGOOSE_EthAdapter.Enabled = xEnable;
      this.btnGoose_Loeschen.Enabled = xEnable;
    }

    /// <summary>
    /// Empties the edit boxes and grid rows but leaves _cCurrentGCB and the import check box
    /// unchanged.
    /// </summary>
    private void ClearGooseBoxes()
    {
      tbxGoose_Name.Text = "";
      tbxGoose_Description.Text = "";
      cbxGoose_Dataset.Text = "";
      tbxGoose_ApplicationID.Text = "";
      tbxGoose_MAC.Text = "";
      tbxGoose_ApplID.Text = "";
      tbxGoose_EthAdapter.Text = "";
      dgvGooseVarMapping.Rows.Clear();
    }

    /// <summary>
    /// Copies every field of _cCurrentGCB into the edit controls and then redraws the grid. Setting
    /// the combo box Text here does not raise SelectionChangeCommitted, so the mapping list is not
    /// rebuilt.
    /// </summary>
    private void GetGooseParameter()
    {
      String sMAC = String.Empty;
      tbxGoose_Name.Text = _cCurrentGCB.sName;
      tbxGoose_Description.Text = _cCurrentGCB.sDescription;

      // Imported blocks carry their data set reference from the SCL file, which is not one of the
      // project data sets in the drop-down, so the box is left blank and disabled.
      if (_cCurrentGCB.xImported)
        cbxGoose_Dataset.Text = "";
      else
        cbxGoose_Dataset.Text = _cCurrentGCB.sDataset;

      tbxGoose_ApplicationID.Text = _cCurrentGCB.sGooseID;
      tbxGoose_MAC.Text = _cCurrentGCB.sMAC;
      // The application ID is stored without a prefix and shown with "16#";
      // tbxGoose_ApplID_TryToGlobalVar removes those three characters again before parsing.
      tbxGoose_ApplID.Text = "16#" + _cCurrentGCB.sAppl_ID;
      chbxGoose_SubsImported.Checked = _cCurrentGCB.xImported;
      cbxGoose_Dataset.Enabled = !_cCurrentGCB.xImported;

      sMAC = _cCurrentGCB.sSrcMAC;
      // The stored source MAC has no separators. Inserting at 2, 5, 8, 11 and 14 accounts for each
      // earlier insertion, so "0A1B2C3D4E5F" becomes "0A-1B-2C-3D-4E-5F".
      if (sMAC != null && sMAC.Length > 0)
        sMAC = sMAC.Insert(2, "-").Insert(5, "-").Insert(8, "-").Insert(11, "-").Insert(14, "-");

      tbxGoose_EthAdapter.Text = sMAC;

      DataGridView_Update();
    }

    private void btnGoose_Neu_Click(object sender, EventArgs e)
    {
      string sNeuerName = "";
      int x = 0;
      Boolean xVorhanden = true;

      // Searches upward from Subs_0 for the first name no block uses. With Subs_0 and Subs_1
      // taken, x runs 0, 1, 2 and the new block gets Subs_2.
      while (xVorhanden)
      {
        sNeuerName = "Subs_" + x;
        xVorhanden = false;

        foreach (CgooseBlock cItem in CGlobal.glGooseBlock)
        {
          if (sNeuerName == cItem.sName)
          {
            xVorhanden = true;
            break;
          }
        }

        x = x + 1;
      }

      CgooseBlock cGooseItem = new CgooseBlock();
      // xEnabled false is what makes ShowGooseBlock list the block in this tab, and xSubscriber
      // marks it as a subscriber.
      cGooseItem.xEnabled = false;

      cGooseItem.xSubscriber = true;
      cGooseItem.sName = sNeuerName;

      CGlobal.glGooseBlock.Add(cGooseItem);

      // The new block is appended last to the global list and is not enabled, so after the rebuild
      // it sits at the old item count; passing that count selects it.
      this.ShowGooseBlock(this.lbxGoose_List.Items.Count);

      if (!this._bLoading)
        CGlobal.ProjectChanged = true;
    }

    private void btnGoose_Loeschen_Click(object sender, EventArgs e)
    {
      // The block is looked up through _lGoRefList because list-box indices do not match indices
      // in CGlobal.glGooseBlock when that list also holds enabled blocks.
      if ((this.lbxGoose_List.SelectedIndex != -1) && (CGlobal.glGooseBlock.Count != 0))
      {
        CGlobal.glGooseBlock.Remove(this._lGoRefList[lbxGoose_List.SelectedIndex]);

        ClearGooseBoxes();

        // Selects the entry before the deleted one. Deleting index 0 gives -1, which
        // ShowGooseBlock turns into 0.
        ShowGooseBlock(this.lbxGoose_List.SelectedIndex - 1);
      }

      if (!this._bLoading)
        CGlobal.ProjectChanged = true;
    }

    private void lbxGoose_List_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.lbxGoose_List.SelectedIndex < 0)
        return;
      // Skips the reload when ShowGooseBlock has already set _cCurrentGCB before changing
      // SelectedIndex, so the boxes are not filled twice.
      if (this._cCurrentGCB != this._lGoRefList[this.lbxGoose_List.SelectedIndex])
      {
        this._cCurrentGCB = this._lGoRefList[this.lbxGoose_List.SelectedIndex];

        this.GetGooseParameter();
      }
    }

    private void lbxGoose_List_KeyDown(object sender, KeyEventArgs e)
    {
      // Delete Key and back Key
      if (e.KeyValue == 46 || e.KeyValue == 8)
        btnGoose_Loeschen_Click(null, null);
    }

    public CgooseBlock GetCurrentGooseBlock()
    {
      return _cCurrentGCB;
    }

    /// <summary>
    /// Checks the MAC when the box loses focus or Enter is pressed. Nothing happens if the text
    /// still equals the stored value; an invalid text shows an error, keeps focus in the box and
    /// puts the stored value back.
    /// </summary>
    private void tbxGoose_MAC_Leave(object sender, EventArgs e)
    {
      if (CGlobal.glGooseBlock.Count != 0 && !this._cCurrentGCB.sMAC.Equals(this.tbxGoose_MAC.Text))
      {
        TextBox Box_Sender = (TextBox)sender;

        // Accepts only 01-0C-CD-01-00-xx or 01-0C-CD-01-01-xx with a hex last octet. The fixed
        // letters must be upper case, while the last octet may be either case, so
        // "01-0C-CD-01-01-af" passes and "01-0c-CD-01-00-00" fails.
        string sRegEx = "^[0][1]-[0][C]-[C][D]-[0][1]-[0][0-1]-[0-9a-fA-F][0-9a-fA-F]$";

        if (System.Text.RegularExpressions.Regex.IsMatch(Box_Sender.Text, sRegEx) == false)
        {
          System.Windows.Forms.MessageBox.Show(CXMLPrgDescription.GetElementText("sMsg_MACStringError"), CXMLPrgDescription.GetElementText("sMsg_Error"),
                                                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
          this.tbxGoose_MAC.Focus();

          if (_cCurrentGCB != null)
            this.tbxGoose_MAC.Text = this._cCurrentGCB.sMAC;
        }
        else
        {
          if (_cCurrentGCB != null)
            _cCurrentGCB.sMAC = this.tbxGoose_MAC.Text;
        }

        if (!this._bLoading)
          CGlobal.ProjectChanged = true;
      }
    }

    private void tbxGoose_MAC_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
        tbxGoose_MAC_Leave(sender, e);
    }

    /// <summary>
    /// Runs on every key release: the text is stored as soon as it matches the same pattern, with
    /// no error message while the user is still typing. The project is flagged as changed whenever
    /// the text differs from the stored value.
    /// </summary>
    private void tbxGoose_MAC_KeyUp(object sender, KeyEventArgs e)
    {
      if (!this._bLoading)
      {
        if (CGlobal.glGooseBlock.Count != 0 && !this._cCurrentGCB.sMAC.Equals(this.tbxGoose_MAC.Text))
        {
          TextBox Box_Sender = (TextBox)sender;

          string sRegEx = "^[0][1]-[0][C]-[C][D]-[0][1]-[0][0-1]-[0-9a-fA-F][0-9a-fA-F]$";

          if (System.Text.RegularExpressions.Regex.IsMatch(Box_Sender.Text, sRegEx) == true)
          {
            if (_cCurrentGCB != null)
              _cCurrentGCB.sMAC = this.tbxGoose_MAC.Text;
          }

          CGlobal.ProjectChanged = true;
        }
      }
    }

    private void tbxGoose_ApplicationID_Leave(object sender, EventArgs e)
    {
      tbxGoose_ApplicationID_TryToGlobalVar(sender, true);
    }

    private void tbxGoose_ApplicationID_KeyDown(object sender, KeyEventArgs e)
    {
      // Enter
      if (e.KeyValue == 13)
        tbxGoose_ApplicationID_TryToGlobalVar(sender, true);
    }

    private void tbxGoose_ApplicationID_KeyUp(object sender, KeyEventArgs e)
    {
      tbxGoose_ApplicationID_TryToGlobalVar(sender, false);
    }

    /// <summary>
    /// Both key and focus handlers share this path. The flag is true on leave and Enter and false
    /// on each key release; the name check uses a limit of 65. If the check fails, focus returns to
    /// the box and the old value stays in the block.
    /// </summary>
    private void tbxGoose_ApplicationID_TryToGlobalVar(object sender, Boolean blame)
    {
      if (_cCurrentGCB != null && !this._cCurrentGCB.sGooseID.Equals(this.tbxGoose_ApplicationID.Text))
      {
        // The block is updated only when the check accepts the text, but the project is flagged as
        // changed either way once the text differed.
        if (CGlobal.CheckNewTextboxValue((TextBox)sender, CGlobal.ENUM_VALUE_CHECK.ENUM_VC_OBJECTNAME, 65, blame))
          this._cCurrentGCB.sGooseID = this.tbxGoose_ApplicationID.Text;
        else if (sender != null && sender is Control)
          ((Control)sender).Focus();

        if (!this._bLoading)
          CGlobal.ProjectChanged = true;
      }
    }

    private void tbxGoose_Name_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Enter Key
      if (e.KeyChar == '\r')
        tbxGoose_Name_Leave_1(sender, e);
    }

    private void tbxGoose_Name_KeyUp(object sender, KeyEventArgs e)
    {
      tbxGoose_Name_TryToGlobalVar(sender, true);
    }

    private void tbxGoose_Name_Leave_1(object sender, EventArgs e)
    {
      tbxGoose_Name_TryToGlobalVar(sender, false);
    }

    /// <summary>
    /// Applies a rename through a check with a limit of 32. This pair passes true from key release
    /// and false from leaving the box, the reverse of the ApplicationID and ApplID handlers.
    /// </summary>
    private void tbxGoose_Name_TryToGlobalVar(object sender, Boolean blame)
    {
      if (_cCurrentGCB != null && this.tbxGoose_Name.Text.Equals(this._cCurrentGCB.sName) == false)
      {
        if (CGlobal.CheckNewTextboxValue(tbxGoose_Name, CGlobal.ENUM_VALUE_CHECK.ENUM_VC_STRING, 32, blame))
        {
          // Names must be unique over all blocks, including ones not shown here; a duplicate puts
          // the old name back and stops without marking the project changed.
          foreach (CgooseBlock cItem in CGlobal.glGooseBlock)
          {
            if (cItem.sName == this.tbxGoose_Name.Text)
            {
              this.tbxGoose_Name.Text = _cCurrentGCB.sName;
              return;
            }
          }

          //Name was refactored, so change the Name
          _cCurrentGCB.sName = tbxGoose_Name.Text;

          // Rebuilds the list so the new name appears, keeping the same entry selected.
          this.ShowGooseBlock(this.lbxGoose_List.SelectedIndex);
        }
        else if (sender != null && sender is Control)
          ((Control)sender).Focus();

        if (!this._bLoading)
          CGlobal.ProjectChanged = true;
      }
    }

    private void tbxGoose_ApplID_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Enter Key
      if (e.KeyChar == '\r')
        tbxGoose_ApplID_Leave(sender, e);
    }

    private void tbxGoose_ApplID_Leave(object sender, EventArgs e)
    {
      tbxGoose_ApplID_TryToGlobalVar(sender, true);
    }

    private void tbxGoose_ApplID_KeyUp(object sender, KeyEventArgs e)
    {
      tbxGoose_ApplID_TryToGlobalVar(sender, false);
    }

    /// <summary>
    /// Does nothing without a current block. A value the hex check rejects sends focus back to the
    /// box without changing the block.
    /// </summary>
    private void tbxGoose_ApplID_TryToGlobalVar(object sender, Boolean blame)
    {
      if (_cCurrentGCB != null)
      {
        if (CGlobal.CheckNewHexValue((TextBox)sender, 0, 16383u, blame))
        {
          // The first three characters are dropped as the "16#" prefix that GetGooseParameter
          // writes. The rest is read as hex and stored as four hex digits, as the SCL import
          // stores it and the subscriber code reads it, so "16#1A" is stored as "001A". The
          // bounds 0 and 16383 (16#3FFF) go to CheckNewHexValue, and the value is stored only
          // when that check accepts it.
          if (!this._cCurrentGCB.sAppl_ID.Equals(int.Parse(tbxGoose_ApplID.Text.Remove(0, 3),
                                                           System.Globalization.NumberStyles.HexNumber).ToString("X4")))
          {
            _cCurrentGCB.sAppl_ID = int.Parse(tbxGoose_ApplID.Text.Remove(0, 3), System.Globalization.NumberStyles.HexNumber).ToString("X4");

            if (!this._bLoading)
              CGlobal.ProjectChanged = true;
          }
        }
        else
          tbxGoose_ApplID.Focus();
      }
    }

    /// <summary>
    /// The description is not validated; every key release and Enter copies it into the block as
    /// soon as it differs.
    /// </summary>
    private void tbxGoose_Description_Leave(object sender, EventArgs e)
    {
      if (_cCurrentGCB != null && this._cCurrentGCB.sDescription.Equals(this.tbxGoose_Description.Text) == false)
      {
        this._cCurrentGCB.sDescription = this.tbxGoose_Description.Text;

        if (this._bLoading == false)
          CGlobal.ProjectChanged = true;
      }
    }

    private void tbxGoose_Description_KeyUp(object sender, KeyEventArgs e)
    {
      tbxGoose_Description_Leave(sender, e);
    }

    private void tbxGoose_Description_KeyPress(object sender, KeyPressEventArgs e)
    {
      // Enter Key
      if (e.KeyChar == '\r')
        tbxGoose_Description_Leave(sender, e);
    }

    /// <summary>
    /// Rebuilds the current block's mapping list from the rx entries of its data set, keeping the
    /// user's variable names for references that still exist. If the data set cannot be found, the
    /// list ends up empty and the grid is not redrawn here.
    /// </summary>
    private void CreateSubscriberNameList()
    {
      //temp mapping list - otherwise real mapping list will always be empty (because of clear)
      if (_cCurrentGCB == null)
        return;

      // Looks up the data set by full name; an empty or unknown sDataset gives null.
      CdataSet cDataset = CGlobal.glDataSet.Find(C => C.sFullName == _cCurrentGCB.sDataset);

      List<Tuple<string, string, bool>> tempSubsList = new List<Tuple<string, string, bool>>();

      //prserv user defined names
      foreach (CgooseBlock.CGooseSubsciberMappingAttr clsMappingList in _cCurrentGCB.glSubsMappingList)
      {
        // Only entries that already have a variable name are kept, with their default-name flag;
        // entries without one get the data set's defaults again.
        if (clsMappingList.VarName != null)
          tempSubsList.Add(new Tuple<string, string, bool>(clsMappingList.ReferenceName,
                                                           clsMappingList.VarName,
                                                           clsMappingList.UseDefaultName));
      }

      //clear SubsMappingList
      _cCurrentGCB.glSubsMappingList.Clear();

      //refresh
      if (cDataset != null && _cCurrentGCB != null)
      {
        // Builds a new entry for each data set entry, so the data set's own list is not changed.
        // For example, if the old list held "LD0/GGIO1.Ind1" mapped to "MyVar", the new entry for
        // that reference gets VarName "MyVar" and its old UseDefaultName.
        foreach (CgooseBlock.CGooseSubsciberMappingAttr clsGooseDataset in cDataset.glGooseRxNameList)
        {
          CgooseBlock.CGooseSubsciberMappingAttr clsSubsMappingList = new CgooseBlock.CGooseSubsciberMappingAttr();
          //cLibItem.Name kommt von glGooseRxNameList, von der Selectierten Datenqelle
          clsSubsMappingList.Name = clsGooseDataset.Name;
          clsSubsMappingList.ReferenceName = clsGooseDataset.ReferenceName;
          clsSubsMappingList.VarType = clsGooseDataset.VarType;
          clsSubsMappingList.OriginalType = clsGooseDataset.OriginalType;
          clsSubsMappingList.UseDefaultName = clsGooseDataset.UseDefaultName;

          // Starts with no variable name; a name appears only if the lookup below finds an earlier
          // entry with the same reference.
          clsSubsMappingList.VarName = null;
          clsSubsMappingList.Enum_Type = clsGooseDataset.Enum_Type;
          clsSubsMappingList.MemberNumber = clsGooseDataset.MemberNumber;

          //do not heave address from other_stack if an element was connected
          Tuple<string, string, bool> temp = tempSubsList.Where(x => x.Item1.Equals(clsGooseDataset.ReferenceName)).FirstOrDefault();

          // The first kept entry with the same reference wins; references that were dropped from
          // the data set lose their names.
          if (temp != null)
          {
            clsSubsMappingList.VarName = temp.Item2;
            clsSubsMappingList.UseDefaultName = temp.Item3;
          }

          //add list for goose block
          _cCurrentGCB.glSubsMappingList.Add(clsSubsMappingList);
        }

        DataGridView_Update();
      }
    }

    /// <summary>
    /// Fetches the text and tooltip for each control from the language file, using the control's
    /// name as the key.
    /// </summary>
    public void SetLanguage()
    {
      this.btnGoose_Neu.Text = CXMLPrgDescription.GetElementText("btnGoose_Neu");
      this.ttTooltip.SetToolTip(this.btnGoose_Neu, CXMLPrgDescription.GetElementToolTip("btnGoose_Neu"));

      this.btnGoose_Loeschen.Text = CXMLPrgDescription.GetElementText("btnGoose_Loeschen");
      this.ttTooltip.SetToolTip(this.btnGoose_Loeschen, CXMLPrgDescription.GetElementToolTip("btnGoose_Loeschen"));

      this.lblGoose_Name.Text = CXMLPrgDescription.GetElementText("lblGoose_Name");
      this.ttTooltip.SetToolTip(this.lblGoose_Name, CXMLPrgDescription.GetElementToolTip("lblGoose_Name"));

      this.lblGoose_Description.Text = CXMLPrgDescription.GetElementText("lblGoose_Description");
      this.ttTooltip.SetToolTip(this.lblGoose_Description, CXMLPrgDescription.GetElementToolTip("lblGoose_Description"));

      this.lblGoose_Dataset.Text = CXMLPrgDescription.GetElementText("lblGoose_Dataset");
      this.ttTooltip.SetToolTip(this.lblGoose_Dataset, CXMLPrgDescription.GetElementToolTip("lblGoose_Dataset"));

      this.lblGoose_ApplicationID.Text = CXMLPrgDescription.GetElementText("lblGoose_ApplicationID");
      this.ttTooltip.SetToolTip(this.lblGoose_ApplicationID, CXMLPrgDescription.GetElementToolTip("lblGoose_ApplicationID"));

      this.lblGoose_MAC.Text = CXMLPrgDescription.GetElementText("lblGoose_MAC");
      this.ttTooltip.SetToolTip(this.lblGoose_MAC, CXMLPrgDescription.GetElementToolTip("lblGoose_MAC"));
      this.ttTooltip.SetToolTip(this.tbxGoose_MAC, CXMLPrgDescription.GetElementToolTip("lblGoose_MAC"));

      this.lblGoose_AppID.Text = CXMLPrgDescription.GetElementText("lblGoose_AppID");
      this.ttTooltip.SetToolTip(this.lblGoose_AppID, CXMLPrgDescription.GetElementToolTip("lblGoose_AppID"));
      this.ttTooltip.SetToolTip(this.tbxGoose_ApplID, CXMLPrgDescription.GetElementToolTip("lblGoose_AppID"));

      this.lblGoose_EthernetPort.Text = CXMLPrgDescription.GetElementText("lblGoose_EthernetPort");
      this.ttTooltip.SetToolTip(this.lblGoose_EthernetPort, CXMLPrgDescription.GetElementToolTip("lblGoose_EthernetPort"));

      this.gpGoose_General.Text = CXMLPrgDescription.GetElementText("gpGoose_General");

      this.btnGOOSE_EthAdapter.Text = CXMLPrgDescription.GetElementText("btnGOOSE_EthAdapter");
      this.ttTooltip.SetToolTip(this.btnGOOSE_EthAdapter, CXMLPrgDescription.GetElementToolTip("btnGOOSE_EthAdapter"));

      this.btnGoose_ImportGoose.Text = CXMLPrgDescription.GetElementText("btnGoose_ImportGoose");
      this.ttTooltip.SetToolTip(this.btnGoose_ImportGoose, CXMLPrgDescription.GetElementToolTip("btnGoose_ImportGoose"));

      this.lblGoose_SubsImported.Text = CXMLPrgDescription.GetElementText("lblGoose_SubsImported");
      this.ttTooltip.SetToolTip(this.lblGoose_SubsImported, CXMLPrgDescription.GetElementToolTip("lblGoose_SubsImported"));
      this.ttTooltip.SetToolTip(this.chbxGoose_SubsImported, CXMLPrgDescription.GetElementToolTip("lblGoose_SubsImported"));

      // Rebuilds all grid columns with the new header texts. This removes every existing row, so
      // the grid stays empty until the next DataGridView_Update.
      this.DataGridView_Init();
    }

    /// <summary>
    /// Central refresh: rebuilds the list box and _lGoRefList, selects iIndex, loads that block and
    /// enables the controls. An iIndex below 0 or past the end selects the first entry.
    /// </summary>
    private void ShowGooseBlock(int iIndex)
    {
      this.lbxGoose_List.Items.Clear();
      this._lGoRefList.Clear();

      // Only blocks that are not enabled are listed in this tab; the order follows
      // CGlobal.glGooseBlock.
      foreach (CgooseBlock cGB in CGlobal.glGooseBlock)
      {
        if (!cGB.xEnabled)
        {
          this._lGoRefList.Add(cGB);
          this.lbxGoose_List.Items.Add(cGB.sName);
        }
      }

      if (this.lbxGoose_List.Items.Count != 0)
      {
        if (iIndex < 0 || iIndex >= this.lbxGoose_List.Items.Count)
          iIndex = 0;

        // _cCurrentGCB is set before SelectedIndex so that the SelectedIndexChanged handler finds
        // it unchanged and does not load the block a second time.
        this._cCurrentGCB = this._lGoRefList[iIndex];
        this.lbxGoose_List.SelectedIndex = iIndex;

        this.GetGooseParameter();

        this.Update();
      }

      // With no entries, the edit controls are disabled and the earlier _cCurrentGCB is left as it
      // was.
      this.SetControlStatus(this.lbxGoose_List.Items.Count != 0);
    }

    /// <summary>
    /// SelectionChangeCommitted fires only when the user picks an entry, not when code sets Text,
    /// so loading a block never rebuilds its mapping. A new data set rebuilds the mapping list and
    /// then redraws the grid.
    /// </summary>
    private void cbxGoose_Dataset_SelectionChangeCommitted(object sender, EventArgs e)
    {
      if (_cCurrentGCB != null && this.cbxGoose_Dataset.SelectedItem != null && this._cCurrentGCB.sDataset.Equals(this.cbxGoose_Dataset.SelectedItem.ToString()) == false)
      {
        this._cCurrentGCB.sDataset = this.cbxGoose_Dataset.SelectedItem.ToString();

        this.CreateSubscriberNameList();
        this.DataGridView_Update();

        if (!this._bLoading)
          CGlobal.ProjectChanged = true;
      }
    }

    /// <summary>
    /// Opens the platform's input assistant for primitive type classes and returns the chosen type
    /// name. It returns "" when nothing is chosen or the call throws.
    /// </summary>
    private string InputAssistant()
    {
      try
      {
        string sCurType = ConfigHelper.InvokeInputAssistant(PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication,
                                    "Primitive Type Classes", ConfigHelper.PrimitiveTypeClasses, false, this);

        if (!string.IsNullOrEmpty(sCurType))
        {
          return sCurType;
        }
        else
        {
          return "";
        }
      }
      catch (Exception)
      {
        // user pressed abort (and didn't return suitable data type) -> no input assistant
        return "";
      }
    }

    /// <summary>
    /// Imports blocks from an SCL file. Only the .icd, .scd and .cid extensions (in any case) are
    /// read; choosing an .xml or other file closes the dialog with no effect.
    /// </summary>
    private void btnGoose_ImportGoose_Click(object sender, EventArgs e)
    {
      OpenFileDialog scl_file_dialog = new OpenFileDialog();
      scl_file_dialog.Filter = CXMLPrgDescription.GetElementText("sMsg_SCLFiles") + " (*.icd,*.scd,*.cid)|*.icd;*.scd;*.cid|" +
                          CXMLPrgDescription.GetElementText("sMsg_XMLFiles") + " (*.xml)|*.xml|" +
                          CXMLPrgDescription.GetElementText("sMsg_AllFiles") + " (*.*)|*.*";
      scl_file_dialog.Title = "Import";

      if (scl_file_dialog.ShowDialog(this) == DialogResult.OK)
      {
        FileInfo fileInfo = new FileInfo(scl_file_dialog.FileName);
        string sFileExt = Path.GetExtension(scl_file_dialog.FileName).ToLower();

        // The extension was lowered first, so ".ICD" is read as well.
        if (sFileExt.Equals(".icd") || sFileExt.Equals(".scd") || sFileExt.Equals(".cid"))
        {
          CGoooseBlockImport cGoooseBlockImport = new CGoooseBlockImport();
          FormGooseBlockImport dlgGooseImport = new FormGooseBlockImport();
          // The reader fills the dialog's tree view while parsing, so the tree must be attached
          // before ReadSCLFile runs.
          cGoooseBlockImport.ProjectTree = dlgGooseImport.tvImportTreeView;
          
          cGoooseBlockImport.ReadSCLFile(scl_file_dialog.FileName);

          if (dlgGooseImport.ShowDialog() == DialogResult.OK)
          {
            int iCount = 0;

            // SelectedDataset and SelectedGooseBlock are read in step through iCount, so the n-th
            // data set is paired with the n-th selected block.
            if (dlgGooseImport.SelectedDataset != null)
            {
              foreach (CdataSet cDataset in dlgGooseImport.SelectedDataset)
              {
                CgooseBlock cNewgooseBlock = SetNewMappingList(cDataset);

                // Header fields come from the SCL block; the mapping entries come from
                // SetNewMappingList.
                cNewgooseBlock.sDataset = dlgGooseImport.SelectedGooseBlock[iCount].sDataset;
                cNewgooseBlock.sDescription = dlgGooseImport.SelectedGooseBlock[iCount].sDescription;
                cNewgooseBlock.sMAC = dlgGooseImport.SelectedGooseBlock[iCount].sMAC;
                cNewgooseBlock.sConfigRev = dlgGooseImport.SelectedGooseBlock[iCount].sConfigRev;
                cNewgooseBlock.sAppl_ID = dlgGooseImport.SelectedGooseBlock[iCount].sAppl_ID;
                cNewgooseBlock.sGooseID = dlgGooseImport.SelectedGooseBlock[iCount].sGooseID;
                cNewgooseBlock.xEnabled = false;
                cNewgooseBlock.xSubscriber = true;
                cNewgooseBlock.sName = dlgGooseImport.SelectedGooseBlock[iCount].sName;

                // Marks the block as imported: GetGooseParameter then shows the data set box blank
                // and disabled, and UpdateGooseBlock skips this block.
                cNewgooseBlock.xImported = true;
                cNewgooseBlock.ImportedServerName = dlgGooseImport.CurServerName;
                cNewgooseBlock.ImportedDeviceName = dlgGooseImport.CurDeviceName;

                DataGridView_Update();
                CGlobal.glGooseBlock.Add(cNewgooseBlock);
                this.lbxGoose_List.Items.Add(cNewgooseBlock.sName);

                // Rebuilds the list from the global list, so the item added just above is replaced
                // by the rebuilt entries, and keeps the current selection.
                this.ShowGooseBlock(this.lbxGoose_List.SelectedIndex);

                iCount++;
              }
            }

            if (!this._bLoading)
              CGlobal.ProjectChanged = true;
          }
        }
      }
    }// End Import icd file

    /// <summary>
    /// Creating CGooseBlock
    /// </summary>
    /// <param name="cDataset"></param>
    private CgooseBlock SetNewMappingList(CdataSet cDataset)
    {
      // Creates a block whose mapping list holds the same entry objects as the data set's rx name
      // list, in the same order. The header fields are filled in by the caller.
      CgooseBlock cGoooseBlock = new CgooseBlock();
      CgooseBlock.CGooseSubsciberMappingAttr cGooseSubsciberMappingAttr;
      cGoooseBlock.glSubsMappingList.Clear();

      foreach (CgooseBlock.CGooseSubsciberMappingAttr GoooseRxMappingList in cDataset.glGooseRxNameList)
      {
        cGooseSubsciberMappingAttr = GoooseRxMappingList;

        cGoooseBlock.glSubsMappingList.Add(cGooseSubsciberMappingAttr);
      }

      return cGoooseBlock;
    }

    /// <summary>
    /// Draws one grid row per mapping entry whose Enum_Type is 0 and stores the entry in the row's
    /// Tag for the edit handlers. Does nothing to the rows without a current block, and flags the
    /// project as changed whenever it runs while not loading.
    /// </summary>
    private void DataGridView_Update()
    {
      if (_cCurrentGCB != null)
      {
        int ColumnNr;
        int iCount = 1;

        dgvGooseVarMapping.Rows.Clear();

        foreach (CgooseBlock.CGooseSubsciberMappingAttr clsDataMapping in _cCurrentGCB.glSubsMappingList)
        {
          // Entries with any other Enum_Type stay in the mapping list but get no row, so row
          // numbers count only the entries that are shown.
          if (clsDataMapping.Enum_Type == 0)
          {
            // An entry without a variable name cannot keep the default-name flag, so such rows
            // always start unchecked.
            if (string.IsNullOrEmpty(clsDataMapping.VarName))
              clsDataMapping.UseDefaultName = false;

            object[] cObject = {
                                          iCount++,
                                          clsDataMapping.ReferenceName,
                                          clsDataMapping.OriginalType,
                                          clsDataMapping.VarName,
                                          clsDataMapping.UseDefaultName
                                        };

            ColumnNr = dgvGooseVarMapping.Rows.Add(cObject);

            dgvGooseVarMapping.Rows[ColumnNr].Tag = clsDataMapping;

            // Default-named rows get a generated, read-only name, which is also written back to
            // the entry.
            if (clsDataMapping.UseDefaultName)
            {
              string sTemp = "";
              // iCount was already incremented past this row, so iCount - 2 is its zero-based row
              // index. The third shown row displays 3 and gets "<block>_Entry2", the same index
              // CellContentClick uses.
              sTemp = CreateMappingAutoVar((iCount - 2), _cCurrentGCB.sName);

              DataGridViewRow row = dgvGooseVarMapping.Rows[(dgvGooseVarMapping.RowCount - 1)];
              row.Cells["Column3"].Value = sTemp;
              row.Cells["Column3"].ReadOnly = true;

              clsDataMapping.VarName = sTemp;
            }
          }
        }

        if (!this._bLoading)
          CGlobal.ProjectChanged = true;
      }

      if (dgvGooseVarMapping.Columns.Count > 4)
        dgvGooseVarMapping.Columns[4].SortMode = DataGridViewColumnSortMode.NotSortable;
    }

    /// <summary>
    /// Recreates the five columns. The handlers rely on their order: 3 is the editable variable
    /// name and 4 is the default-name check box; "Column3" is also looked up by name.
    /// </summary>
    private void DataGridView_Init()
    {
      dgvGooseVarMapping.Columns.Clear();

      // Columns 0 to 2 (number, reference, original type) are read-only text; only the name and
      // the check box can be edited.
      CreateTextColumn("Column0", CXMLPrgDescription.GetElementText("dgvGooseVarMapping_Column1"), true, 50, typeof(int));
      CreateTextColumn("Column1", CXMLPrgDescription.GetElementText("dgvGooseVarMapping_Column2"), true, 250, typeof(string));
      CreateTextColumn("Column2", CXMLPrgDescription.GetElementText("dgvGooseVarMapping_Column3"), true, 100, typeof(string));
      CreateTextColumn("Column3", CXMLPrgDescription.GetElementText("dgvGooseVarMapping_Column4"), false, 150, typeof(string));
      this.CreateCheckboxColumn("Column4", CXMLPrgDescription.GetElementText("dgvGooseVarMapping_Column5_UseDefaultName"), false, 80);

      dgvGooseVarMapping.Columns[4].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
    }

    /// <summary>
    /// Builds a text cell with the given tag, value and back color. The check box and button
    /// versions below work the same way and also center their content.
    /// </summary>
    private DataGridViewTextBoxCell NewTextBoxCell(Color colorBackColor, object Tag, object Value)
    {
      DataGridViewTextBoxCell TCell = new DataGridViewTextBoxCell()
      {
        Tag = Tag,
        Value = Value,
        Style =
          {
            BackColor = colorBackColor
          }
      };

      return TCell;
    }

    private DataGridViewCheckBoxCell NewCheckboxCell(Color colorBackColor, object Tag, object Value)
    {
      DataGridViewCheckBoxCell TCell = new DataGridViewCheckBoxCell()
      {
        Tag = Tag,
        Value = Value,
        Style =
          {
            Alignment = DataGridViewContentAlignment.MiddleCenter,
            BackColor = colorBackColor
          }
      };

      return TCell;
    }

    private DataGridViewButtonCell NewButtonCell(Color colorBackColor, object Tag, object Value)
    {
      DataGridViewButtonCell TCell = new DataGridViewButtonCell()
      {
        Tag = Tag,
        Value = Value,
        Style =
          {
            Alignment = DataGridViewContentAlignment.MiddleCenter,
            BackColor = colorBackColor,
            Padding = new Padding(0)
          }
      };

      return TCell;
    }

    /// <summary>
    /// Adds a button column. The read-only flag is only stored in Tag; the column's ReadOnly
    /// property is not set.
    /// </summary>
    private void CreateButtonColumn(string sColumnName, string sColumnText, bool xReadonly, int Width)
    {
      DataGridViewButtonColumn oCol = new DataGridViewButtonColumn();

      oCol.DataPropertyName = sColumnName;
      oCol.HeaderText = sColumnText;
      oCol.UseColumnTextForButtonValue = false;
      oCol.ValueType = typeof(string);
      oCol.Name = sColumnName;
      oCol.DefaultCellStyle.Font = this._ftCellFont;
      oCol.SortMode = DataGridViewColumnSortMode.Automatic;
      oCol.Width = Width;
      oCol.Tag = xReadonly;
      dgvGooseVarMapping.Columns.Add(oCol);
    }

    /// <summary>
    /// Adds a text column whose ReadOnly is set from xReadonly, with the shared font, padding and
    /// left alignment.
    /// </summary>
    private void CreateTextColumn(string sColumnName, string sColumnText, bool xReadonly, int Width, Type ColumnType)
    {
      DataGridViewTextBoxColumn oCol = new DataGridViewTextBoxColumn();

      oCol.HeaderText = sColumnText;            // Text der in der Spaltenüberschrift
      oCol.HeaderCell.Style.Font = this._ftCellFont;
      oCol.Name = sColumnName;

      oCol.DefaultCellStyle.Font = this._ftCellFont;
      oCol.DefaultCellStyle.Padding = new System.Windows.Forms.Padding(6, 4, 6, 4);
      oCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      oCol.Width = Width;                       // Breite der Spalte
      oCol.ValueType = ColumnType;
      oCol.ReadOnly = xReadonly;

      dgvGooseVarMapping.Columns.Add(oCol);     // Spalte wird zur Tabelle hinzugefügt
    }

    /// <summary>
    /// Adds a check box column. As with buttons, xReadonly only goes to Tag, so the column stays
    /// clickable; its value type is string.
    /// </summary>
    private void CreateCheckboxColumn(string sColumnName, string sColumnText, bool xReadonly, int Width)
    {
      DataGridViewCheckBoxColumn oCol = new DataGridViewCheckBoxColumn();

      oCol.DataPropertyName = sColumnName;
      oCol.HeaderText = sColumnText;
      oCol.ValueType = typeof(string);
      oCol.Name = sColumnName;
      oCol.DefaultCellStyle.Font = this._ftCellFont;
      oCol.DefaultCellStyle.Padding = new System.Windows.Forms.Padding(6, 4, 6, 4);
      oCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      oCol.SortMode = DataGridViewColumnSortMode.Automatic;
      oCol.Width = Width;
      oCol.Tag = xReadonly;
      dgvGooseVarMapping.Columns.Add(oCol);
    }

    /// <summary>
    /// Adds a combo box column with the shared font; xReadonly is stored only in Tag.
    /// </summary>
    private void CreateComboboxColumn(string sColumnName, string sColumnText, bool xReadonly, int Width)
    {
      DataGridViewComboBoxColumn oCol = new DataGridViewComboBoxColumn();

      oCol.DataPropertyName = sColumnName;
      oCol.HeaderText = sColumnText;
      oCol.ValueType = typeof(string);
      oCol.Name = sColumnName;
      oCol.DefaultCellStyle.Font = this._ftCellFont;
      oCol.SortMode = DataGridViewColumnSortMode.Automatic;
      oCol.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
      oCol.Width = Width;
      oCol.Tag = xReadonly;
      dgvGooseVarMapping.Columns.Add(oCol);
    }

    private void dgvGooseVarMapping_CellClick(object sender, DataGridViewCellEventArgs e)
    {
      if (e.ColumnIndex != -1 && e.RowIndex != -1)
      {
        var cObj = GetCurrentGooseBlock();

        int iColumn = e.ColumnIndex;
      }
    }

    /// <summary>
    /// Only the variable name column (3) is handled. The row's Tag gives the mapping entry created
    /// in DataGridView_Update.
    /// </summary>
    private void dgvGooseVarMapping_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
      CgooseBlock.CGooseSubsciberMappingAttr cGooseMapping = (CgooseBlock.CGooseSubsciberMappingAttr)this.dgvGooseVarMapping.Rows[e.RowIndex].Tag;

      int iColumn = e.ColumnIndex;

      switch (iColumn)
      {
        case 3:
          // A non-null string value is filtered and written back to the cell and the entry; a
          // cleared cell sets the entry's VarName to "".
          if (dgvGooseVarMapping.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null && cGooseMapping != null)
          {
            if (dgvGooseVarMapping.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.GetType() == typeof(string))
            {
              dgvGooseVarMapping[e.ColumnIndex, e.RowIndex].Value = CheckNewTextboxValue(dgvGooseVarMapping[e.ColumnIndex, e.RowIndex].Value.ToString());

              cGooseMapping.VarName = dgvGooseVarMapping[e.ColumnIndex, e.RowIndex].Value.ToString();

            }

            if (!this._bLoading)
              CGlobal.ProjectChanged = true;
          }
          else if (cGooseMapping != null)
            cGooseMapping.VarName = "";

          break;
      }
    }

    /// <summary>
    /// Keeps only characters allowed in a variable name. Letters and '_' are kept anywhere, digits
    /// and '.' only after a kept character, and '%' only as the first character. For example
    /// "1a-b.2" becomes "ab.2", and "%IX0.1" is kept unchanged.
    /// </summary>
    private string CheckNewTextboxValue(string sValue)
    {
      int iCount = 0;
      string sResult = "";

      foreach (char cChar in sValue)
      {
        if ((cChar >= 'A') & (cChar <= 'Z') || (cChar >= 'a') & (cChar <= 'z'))
        {
          sResult += cChar;
          iCount++;
        }
        else if ((iCount != 0) && (cChar >= '0') && (cChar <= '9'))
        {
          sResult += cChar;
          iCount++;
        }
        else if (cChar == '_')
        {
          sResult += cChar;
          iCount++;
        }
        else if ((iCount != 0) && (cChar == '.'))
        {
          sResult += cChar;
          iCount++;
        }
        else if ((iCount == 0) && (cChar == '%'))
        {
          sResult += cChar;
          iCount++;
        }
      }

      return sResult;
    }

    /// <summary>
    /// Handles clicks on the default-name check box (column 4); it is also called by the paste code
    /// with a null sender.
    /// </summary>
    private void dgvGooseVarMapping_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
      if (e.ColumnIndex != -1 && e.RowIndex != -1)
      {
        CgooseBlock.CGooseSubsciberMappingAttr cGooseMapping = (CgooseBlock.CGooseSubsciberMappingAttr)this.dgvGooseVarMapping.Rows[e.RowIndex].Tag;
        CgooseBlock cGooseBlock = GetCurrentGooseBlock();

        int iColumn = e.ColumnIndex;

        switch (iColumn)
        {
          case 4:
            if (cGooseMapping != null)
            {
              // Uses the pending editing value because the cell's Value is not committed yet when
              // the click event fires; paste sets this value before calling.
              bool b_Value = (bool)(dgvGooseVarMapping[e.ColumnIndex, e.RowIndex] as DataGridViewCheckBoxCell).EditingCellFormattedValue;

              cGooseMapping.UseDefaultName = b_Value;

              if (cGooseMapping.UseDefaultName == true)
              {
                string sTemp = "";
                // The zero-based row index gives the same name DataGridView_Update generates for
                // that row, for example "Subs_0_Entry1" for the second row.
                sTemp = CreateMappingAutoVar(e.RowIndex, cGooseBlock.sName);

                dgvGooseVarMapping.Rows[e.RowIndex].Cells["Column3"].Value = sTemp;
                cGooseMapping.VarName = dgvGooseVarMapping.Rows[e.RowIndex].Cells["Column3"].Value.ToString();
                dgvGooseVarMapping.Rows[e.RowIndex].Cells["Column3"].ReadOnly = true;
              }
              else
              {
                // Turning the default off makes the name cell editable again and clears the name
                // in both the grid and the entry.
                dgvGooseVarMapping.Rows[e.RowIndex].Cells["Column3"].ReadOnly = false;
                dgvGooseVarMapping.Rows[e.RowIndex].Cells["Column3"].Value = string.Empty;
                cGooseMapping.VarName = dgvGooseVarMapping.Rows[e.RowIndex].Cells["Column3"].Value.ToString();
              }
            }

            if (!this._bLoading)
              CGlobal.ProjectChanged = true;
            break;
        }
      }
    }

    /// <summary>
    /// Default variable name, for example block "Subs_0" and index 2 give "Subs_0_Entry2".
    /// </summary>
    private static string CreateMappingAutoVar(int nIndex, string sGCBName)
    {
      return String.Format("{0}_Entry{1}", sGCBName, nIndex);
    }

    /// <summary>
    /// Copies the selected cells as tab-separated text. The tab after each line break and a leading
    /// tab are removed, and a final CRLF is added, so "\tA\tB\r\n\tC" becomes "A\tB\r\nC\r\n".
    /// </summary>
    private void dataGrid_copy2Clipboard()
    {
      DataObject clipboardContent = dgvGooseVarMapping.GetClipboardContent();
      if (clipboardContent == null)
        return;

      // Assumes the grid offers Unicode text for the selection.
      String temp = ((String)clipboardContent.GetData(DataFormats.UnicodeText)).Replace("\r\n\t", "\r\n");
      if (temp.Length > 0 && temp[0] == '\t')
        temp = temp.Substring(1);

      temp += "\r\n";
      Clipboard.SetDataObject(temp);
    }

    /// <summary>
    /// Pastes tab-separated lines with the top-left corner of the selection as the anchor. Only
    /// columns 3 and 4 take values; cells in other columns are only selected again afterwards.
    /// </summary>
    private void dataGrid_pasteFromClipboard()
    {
      if (dgvGooseVarMapping.CurrentCell == null)
        return;

      int iSelectColumn = dgvGooseVarMapping.CurrentCell.ColumnIndex;
      int iSelectRow = dgvGooseVarMapping.CurrentCell.RowIndex;

      // The anchor is the lowest column and lowest row among the selected cells, starting from the
      // current cell.
      foreach (DataGridViewCell iCell in dgvGooseVarMapping.SelectedCells)
      {
        if (iCell.ColumnIndex < iSelectColumn)
          iSelectColumn = iCell.ColumnIndex;

        if (iCell.RowIndex < iSelectRow)
          iSelectRow = iCell.RowIndex;
      }

      // Returns without change when the clipboard holds no Unicode text.
      string stringOfData_temp = (string)Clipboard.GetDataObject().GetData(DataFormats.UnicodeText);

      if (stringOfData_temp == null)
      {
        return;
      }

      string[] data_lines = stringOfData_temp.Split(new string[] { "\r\n" }, StringSplitOptions.None);
      List<DataGridViewCell> lSelectedCells = new List<DataGridViewCell>();            // Neu-Selektierung der Grid-Zellen

      // workaround - nach cut & paste wird sonst in die nächste Zelle übertragen - es scheint so als würde der letzter Eintrag (leer) zu viel sein
      int iCountRows = 0;

      // A final empty line, as made by a CRLF at the end of the copied text, is not counted as a
      // row: "A\r\n" splits into "A" and "", giving one row.
      if (data_lines.Length != 0)
        iCountRows = (((data_lines[data_lines.Length - 1].CompareTo("") == 0) ? (data_lines.Length - 1) : (data_lines.Length)));
        
        for (int i = 0; i < iCountRows; i++)
        {
          // Lines past the last grid row are dropped, as are items past the last column.
          if ((iSelectRow + i) >= dgvGooseVarMapping.Rows.Count)
              break;

          string[] data_items = data_lines[i].Split(new char[] { '\t' });

          for (int j = 0; j < data_items.Length; j++)
          {
            if ((iSelectColumn + j) >= this.dgvGooseVarMapping.ColumnCount)
              break;

            lSelectedCells.Add(dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j]);

            DataGridViewCheckBoxCell CHKCell;
            DataGridViewCellEventArgs e;

            switch (iSelectColumn + j)
            {
              // When the check box value for the same row follows the name, it is applied first.
              // "true" makes the name generated and read-only, so the pasted text is then skipped;
              // "false" clears the name and makes it editable, so the text is then written.
              case 3: //Use DefaultName
                // The check box is toggled through CellContentClick only when its state really
                // changes, just as a user click would.
                if ((iSelectColumn + j + 1) < dgvGooseVarMapping.ColumnCount && j + 1 < data_items.Length)
                {
                  CHKCell = (this.dgvGooseVarMapping[iSelectColumn + j + 1, iSelectRow + i] as DataGridViewCheckBoxCell);
                  e = new DataGridViewCellEventArgs(iSelectColumn + j + 1, iSelectRow + i);

                  if (data_items[j + 1].ToLowerInvariant() == "true")
                  {
                    if ((dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j + 1].Value == null) ||
                        (("" + dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j + 1].Value).ToLowerInvariant() != "true"))
                    {
                      CHKCell.EditingCellFormattedValue = true;

                      dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j + 1].Value = data_items[j + 1];

                      dgvGooseVarMapping_CellContentClick(null, e);
                    }
                  }

                  if (data_items[j + 1].ToLowerInvariant() == "false")
                  {
                    if ((dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j + 1].Value != null) &&
                        (("" + dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j + 1].Value).ToLowerInvariant() != "false"))
                    {
                      CHKCell.EditingCellFormattedValue = false;

                      dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j + 1].Value = data_items[j + 1];

                      dgvGooseVarMapping_CellContentClick(null, e);
                    }
                  }
                }

                //Check for Textbox ReadOnly
                if (dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j].ReadOnly == false)
                {
                  // The text is filtered the same way as typed input and written only if it
                  // differs from the cell; CellEndEdit then stores it in the entry.
                  var temp = CheckNewTextboxValue(data_items[j]);
                  e = new DataGridViewCellEventArgs(iSelectColumn + j, iSelectRow + i);

                  if (((dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j].Value != null) || (temp.Length > 0)) &&
                   ((dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j].Value == null) || (((string)dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j].Value).CompareTo(temp) != 0)))
                  {
                    dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j].Value = CheckNewTextboxValue(data_items[j]);
                    dgvGooseVarMapping_CellEndEdit(null, e);
                  }
                }
                break;


              case 4: //UseDefault
                // Runs only when the paste starts in column 4; a paste starting in column 3 has
                // already handled column 4 above, so it is not applied twice.
                if (iSelectColumn >= 4)
                {
                  CHKCell = (this.dgvGooseVarMapping[iSelectColumn + j, iSelectRow + i] as DataGridViewCheckBoxCell);
                  e = new DataGridViewCellEventArgs(iSelectColumn + j, iSelectRow + i);

                  if (data_items[j].ToLowerInvariant() == "true" &&
                     (dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j].Value.ToString().ToLowerInvariant() != "true"))
                  {
                    CHKCell.EditingCellFormattedValue = true;

                    dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j].Value = data_items[j];

                    dgvGooseVarMapping_CellContentClick(null, e);
                  }

                  if (data_items[j].ToLowerInvariant() == "false" &&
                     (dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j].Value.ToString().ToLowerInvariant() != "false"))
                  {
                    CHKCell.EditingCellFormattedValue = false;

                    dgvGooseVarMapping.Rows[iSelectRow + i].Cells[iSelectColumn + j].Value = data_items[j];

                    dgvGooseVarMapping_CellContentClick(null, e);
                  }
                }
                break;
            }
          }
        }

        // The cells that received data are selected again so the user can see what was pasted.
        foreach (DataGridViewCell gridCell in lSelectedCells)
        {
          gridCell.Selected = true;
        }
    }

    /// <summary>
    /// The clipboard and select-all commands apply only while the grid has focus; paste, copy and
    /// selectAll below check these properties first.
    /// </summary>
    public bool pastePossible
    {
      get
      {

        return dgvGooseVarMapping.Focused;
      }
    }

    public bool copyPossible
    {
      get
      {
        return dgvGooseVarMapping.Focused;
      }
    }

    public bool selectAllPossible
    {
      get
      {
        return dgvGooseVarMapping.Focused;
      }
    }


    public void paste()
    {
      if (pastePossible)
        dataGrid_pasteFromClipboard();
    }

    public void copy()
    {
      if (copyPossible)
        dataGrid_copy2Clipboard();
    }

    public void selectAll()
    {
      if (this.selectAllPossible)
        dgvGooseVarMapping.SelectAll();
    }

    /// <summary>
    /// Ctrl or Shift with Delete copies the selection; Ctrl or Shift with Insert pastes. Neither
    /// removes any cell contents.
    /// </summary>
    private void dgvGooseVarMapping_KeyDown(object sender, KeyEventArgs e)
    {

      if ((e.Shift && e.KeyCode == Keys.Delete) || (e.Control && e.KeyCode == Keys.Delete))
      {

        dataGrid_copy2Clipboard();
      }

      if ((e.Shift && e.KeyCode == Keys.Insert) || (e.Control && e.KeyCode == Keys.Insert))
      {
        dataGrid_pasteFromClipboard();

      }
    }

    private void dgvGooseVarMapping_SelectionChanged(object sender, EventArgs e)
    {

    }

    #region Component Designer
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Disposes the designer container, which owns the tooltip component.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    ///内容をコードエディタで変更しないでください。
    /// 変更する場合は，プロパティエディタで行ってください。
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(uiTabGooseSubscriber));
      this.gpGoose_General = new GroupBox();
      this.lblGoose_SubsImported = new Label();
      this.chbxGoose_SubsImported = new CheckBox();
      this.cbxGoose_Dataset = new ComboBox();
      this.lblGoose_Dataset = new Label();
      this.tbxGoose_EthAdapter = new TextBox();
      this.btnGOOSE_EthAdapter = new Button();
      this.lblGoose_Name = new Label();
      this.lblGoose_EthernetPort = new Label();
      this.tbxGoose_ApplID = new TextBox();
      this.tbxGoose_Description = new TextBox();
      this.lblGoose_Description = new Label();
      this.lblGoose_AppID = new Label();
      this.tbxGoose_Name = new TextBox();
      this.lblGoose_ApplicationID = new Label();
      this.tbxGoose_ApplicationID = new TextBox();
      this.tbxGoose_MAC = new TextBox();
      this.lblGoose_MAC = new Label();
      this.btnGoose_Loeschen = new Button();
      this.btnGoose_Neu = new Button();
      this.lbxGoose_List = new ListBox();
      this.ttTooltip = new ToolTip(this.components);
      this.btnGoose_ImportGoose = new Button();
      this.dgvGooseVarMapping = new DataGridView();
      this.plTop = new Panel();
      this.gpGoose_General.SuspendLayout();
      ((ISupportInitialize)(this.dgvGooseVarMapping)).BeginInit();
      this.plTop.SuspendLayout();
      this.SuspendLayout();
      // 
      // gpGoose_General
      // 
      this.gpGoose_General.Controls.Add(this.lblGoose_SubsImported);
      this.gpGoose_General.Controls.Add(this.chbxGoose_SubsImported);
      this.gpGoose_General.Controls.Add(this.cbxGoose_Dataset);
      this.gpGoose_General.Controls.Add(this.lblGoose_Dataset);
      this.gpGoose_General.Controls.Add(this.tbxGoose_EthAdapter);
      this.gpGoose_General.Controls.Add(this.btnGOOSE_EthAdapter);
      this.gpGoose_General.Controls.Add(this.lblGoose_Name);
      this.gpGoose_General.Controls.Add(this.lblGoose_EthernetPort);
      this.gpGoose_General.Controls.Add(this.tbxGoose_ApplID);
      this.gpGoose_General.Controls.Add(this.tbxGoose_Description);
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
      // lblGoose_SubsImported
      // 
      resources.ApplyResources(this.lblGoose_SubsImported, "lblGoose_SubsImported");
      this.lblGoose_SubsImported.Name = "lblGoose_SubsImported";
      // 
      // chbxGoose_SubsImported
      // 
      resources.ApplyResources(this.chbxGoose_SubsImported, "chbxGoose_SubsImported");
      this.chbxGoose_SubsImported.Name = "chbxGoose_SubsImported";
      this.chbxGoose_SubsImported.UseVisualStyleBackColor = true;
      // 
      // cbxGoose_Dataset
      // 
      this.cbxGoose_Dataset.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbxGoose_Dataset.FormattingEnabled = true;
      resources.ApplyResources(this.cbxGoose_Dataset, "cbxGoose_Dataset");
      this.cbxGoose_Dataset.Name = "cbxGoose_Dataset";
      this.cbxGoose_Dataset.SelectionChangeCommitted += new EventHandler(this.cbxGoose_Dataset_SelectionChangeCommitted);
      // 
      // lblGoose_Dataset
      // 
      resources.ApplyResources(this.lblGoose_Dataset, "lblGoose_Dataset");
      this.lblGoose_Dataset.Name = "lblGoose_Dataset";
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
      this.tbxGoose_Name.KeyPress += new KeyPressEventHandler(this.tbxGoose_Name_KeyPress);
      this.tbxGoose_Name.KeyUp += new KeyEventHandler(this.tbxGoose_Name_KeyUp);
      this.tbxGoose_Name.Leave += new EventHandler(this.tbxGoose_Name_Leave_1);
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
      // btnGoose_ImportGoose
      // 
      resources.ApplyResources(this.btnGoose_ImportGoose, "btnGoose_ImportGoose");
      this.btnGoose_ImportGoose.Name = "btnGoose_ImportGoose";
      this.btnGoose_ImportGoose.UseVisualStyleBackColor = true;
      this.btnGoose_ImportGoose.Click += new EventHandler(this.btnGoose_ImportGoose_Click);
      // 
      // dgvGooseVarMapping
      // 
      this.dgvGooseVarMapping.AllowUserToAddRows = false;
      this.dgvGooseVarMapping.AllowUserToDeleteRows = false;
      this.dgvGooseVarMapping.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      resources.ApplyResources(this.dgvGooseVarMapping, "dgvGooseVarMapping");
      this.dgvGooseVarMapping.EditMode = DataGridViewEditMode.EditOnKeystroke;
      this.dgvGooseVarMapping.Name = "dgvGooseVarMapping";
      this.dgvGooseVarMapping.RowTemplate.Height = 30;
      this.dgvGooseVarMapping.CellClick += new DataGridViewCellEventHandler(this.dgvGooseVarMapping_CellClick);
      this.dgvGooseVarMapping.CellContentClick += new DataGridViewCellEventHandler(this.dgvGooseVarMapping_CellContentClick);
      this.dgvGooseVarMapping.CellEndEdit += new DataGridViewCellEventHandler(this.dgvGooseVarMapping_CellEndEdit);
      this.dgvGooseVarMapping.SelectionChanged += new EventHandler(this.dgvGooseVarMapping_SelectionChanged);
      this.dgvGooseVarMapping.KeyDown += new KeyEventHandler(this.dgvGooseVarMapping_KeyDown);
      // 
      // plTop
      // 
      this.plTop.Controls.Add(this.gpGoose_General);
      this.plTop.Controls.Add(this.lbxGoose_List);
      this.plTop.Controls.Add(this.btnGoose_Neu);
      this.plTop.Controls.Add(this.btnGoose_ImportGoose);
      this.plTop.Controls.Add(this.btnGoose_Loeschen);
      resources.ApplyResources(this.plTop, "plTop");
      this.plTop.Name = "plTop";
      // 
      // uiTabGooseSubscriber
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.dgvGooseVarMapping);
      this.Controls.Add(this.plTop);
      this.Name = "uiTabGooseSubscriber";
      this.gpGoose_General.ResumeLayout(false);
      this.gpGoose_General.PerformLayout();
      ((ISupportInitialize)(this.dgvGooseVarMapping)).EndInit();
      this.plTop.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
