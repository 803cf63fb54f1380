/*
 * Lets the user pick a logical device from a project tree and one of its GOOSE blocks, then
 * resolves that block's dataset entries to tree nodes for a GOOSE receive name list. Selecting a
 * tree node finds the enclosing ClogicalDevice, lists its goose blocks in the grid and shows the
 * first row's dataset entries. Clicking a row shows the entries of that row's dataset. OK runs
 * GetDataSets, which fills SelectedGooseBlock and SelectedDataset, records the server and device
 * names and decides the DialogResult. The form never fills tvImportTreeView itself; the field is
 * internal so code in the same assembly can load nodes into it before showing the dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
  /// <summary>
  /// Results are read from the public properties after the dialog closes, and only when
  /// DialogResult is OK.
  /// </summary>
  public class FormGooseBlockImport : Form
  {

    /// <summary>
    ///  Gesellte Datasets
    /// </summary>
    public List<PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet.CdataSet> SelectedDataset { get; set; }

    /// <summary>
    ///  Gesellte GseControl bzw. GoCBs:
    ///  Die Struktur der IEC61850-Struktur ist da welche die ausgewählte Datenobjekt wiederspiegelt. 
    ///  d.h. sie bildet den mms-Namen!
    /// </summary>
    public List<PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE.CgooseBlock> SelectedGooseBlock { get; set; }

    /// <summary>
    /// Zugehöriges LD
    /// </summary>
    public ClogicalDevice SelectedLogicalDevice { get; set; }

    /// <summary>
    /// Set by GetDataSets to the sName of the CServer that is the parent of the selected logical
    /// device.
    /// </summary>
    private string _sScurServerName;
    /// <summary>
    /// Zugegorige Server
    /// </summary>
    public string CurServerName
    {
      get
      {
        if (_sCurDeviceName == null)
        {
          _sCurDeviceName = string.Empty;
        }

        return _sScurServerName;
      }
    }

    /// <summary>
    /// Set at the end of GetDataSets to the Text of the selected logical device.
    /// </summary>
    private string _sCurDeviceName;

    public string CurDeviceName
    {
      get
      {
        if (_sScurServerName == null)
        {
          _sScurServerName = string.Empty;
        }

        return _sCurDeviceName;
      }
    }

    /// <summary>
    /// Font for cell's cell-style
    /// </summary>
    private Font _ftCellFont = new Font("Tahoma", 8, FontStyle.Regular);

    /// <summary>
    /// InitializeComponent must run first because DataGridView_Init adds columns to a grid it
    /// creates, and SetLanguage writes to its labels.
    /// </summary>
    public FormGooseBlockImport()
    {
      InitializeComponent();
      DataGridView_Init();
      SetLanguage();
    }

    /// <summary>
    /// Änderung der Bezeichnung.
    /// </summary>
    public void SetLanguage()
    {
      // Each text is looked up with the control's Name as the key, so renaming a control also
      // changes which text it gets.
      lblGooseImport_Help.Text = CXMLPrgDescription.GetElementText(this.lblGooseImport_Help.Name);
      this.Text = CXMLPrgDescription.GetElementText(this.Name);
      this.lblGooseImport_SelectedDataSet.Text = CXMLPrgDescription.GetElementText(this.lblGooseImport_SelectedDataSet.Name);
      this.lblGooseImport_ProjectConfiguration.Text = CXMLPrgDescription.GetElementText(this.lblGooseImport_ProjectConfiguration.Name);
      this.lblGooseImport_GooseBlocks.Text = CXMLPrgDescription.GetElementText(this.lblGooseImport_GooseBlocks.Name);
    }

    /// <summary>
    /// Behandlung der Auswahl an einem Treenode.
    /// </summary>
    private void tvImportTreeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
      // The old device's rows go before anything else, so a selection with no logical device above
      // it leaves the grid empty.
      dgvGooseBlocks.Rows.Clear();

      // Resets the label to its bare text; dgvGooseBlocks_CellClick appends the dataset name again
      // if a row resolves.
      this.lblGooseImport_SelectedDataSet.Text = PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden.CXMLPrgDescription.GetElementText(this.lblGooseImport_SelectedDataSet.Name);

      //wenn eine andere Gerätenbaumstruktur selektiert wurde dann den Entry-List-
      //Text-Fenster leeren (gleichnamige LD's im Nachbard-Projekt)
      if ((tvImportTreeView.SelectedNode.GetType() == typeof(ClogicalDevice)) || (tvImportTreeView.SelectedNode.GetType() == typeof(CServer)))
      {
        tvDatasetEntries.Nodes.Clear();
      }

      // Level 0 is a root node, which has no logical device above it, so SelectedLogicalDevice
      // keeps its previous value.
      if (tvImportTreeView.SelectedNode.Level >= 1)
      {
        //Logisches GerätNode finden.
        ClogicalDevice LDNode = null;
        TreeNode currentNode = tvImportTreeView.SelectedNode;
        // Walks upward from the selected node, starting with the node itself, until it meets a
        // ClogicalDevice or passes the root. Selecting a logical node, for example, stops one step
        // up at its device.
        while (currentNode != null)
        {
          LDNode = currentNode as ClogicalDevice;
          if (LDNode != null)
          {
            break;
          }

          currentNode = currentNode.Parent;
        }

        //behandeln eines Gerätenknoten
        if (LDNode != null)
        {
          SelectedLogicalDevice = LDNode;
          // Grid rows are built in ListGooseBlock order, which lets GetDataSets use a row index as
          // a list index.
          DataGridView_Update(LDNode.ListGooseBlock);
        }
      }

      //Banipulation der Zeilen
      var cell = new DataGridViewCellEventArgs(0, 0);
      // Simulates a click on row 0 so the entries of the first goose block's dataset are shown at
      // once; the handler returns early when the grid is empty.
      dgvGooseBlocks_CellClick(this.dgvGooseBlocks, cell);
    }

    /// <summary>
    /// Aktionen werden auf diesem Button geprüft.
    /// </summary>
    private void Button_Click(object sender, EventArgs e)
    {
      // Both buttons share this handler, so the sender decides which branch runs.
      if ((sender == this.btnKonfigurationOk))
      {
        //ist etwas im TreeNode-Menengenstruktur
        try 
        {
          this.SelectedDataset = this.GetDataSets();
        }
        catch (Exception)
        {
          // Any exception from GetDataSets clears both selections, which leads to the Cancel
          // branch below.
          this.SelectedDataset = null;
          this.SelectedGooseBlock = null;
        }

        //wurde etwas ausgewählt
        if (this.SelectedGooseBlock != null && this.SelectedGooseBlock.Count > 0)
        {
          // OK needs at least one collected goose block; SelectedDataset can still be empty when
          // that block's dataset name matched no dataset.
          this.DialogResult = DialogResult.OK;
          this.Close();
        }
        else 
        {
          this.DialogResult = DialogResult.Cancel;
          this.Close();
        }
       
      }

      if ((sender == this.btnKonfigurationCancel))
      {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
      }
    }

    /// <summary>
    /// Erstellung der Entry-Liste 
    /// </summary>
    /// <returns>Anggesellte DataSets</returns>
    private List<CdataSet> GetDataSets()
    {
      // Running number passed to CreateGooseNameList; it keeps counting across every entry of
      // every selected row, so entries get increasing numbers 0, 1, 2 and so on.
      int Index = 0;
      var selectedDatasetList = new List<PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet.CdataSet>();
      // A fresh list on every call, so a second OK does not add to the previous result.
      this.SelectedGooseBlock = new List<PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE.CgooseBlock>();

      // The grid allows single full-row selection only, so this loop sees at most one row.
      foreach (DataGridViewRow rRow in this.dgvGooseBlocks.SelectedRows)
      {
        PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.DataSet.CdataSet acDataSet = null;

        //der Zugehörigem DataSet und GCB anhand der selektierten Bezeichnung finden.
        if ((rRow.Index != -1 && this.SelectedLogicalDevice != null && (rRow.Index <= this.SelectedLogicalDevice.ListGooseBlock.Count)))
        {
          //vielleicht ist kein gültiges CXML-Projekt vorhanden
          //damit Szenarion abgesichert ist Auswahl veringern.
          //sonst wird später einen Fehler bei den zugehörigen GseControl-Blocks nicht gefunden

          this.SelectedGooseBlock.Add(this.SelectedLogicalDevice.ListGooseBlock[rRow.Index]);

          // Pairs the goose block with the dataset whose sFullName equals the block's sDataset;
          // Find yields null when none matches, and the block is then kept without a dataset.
          acDataSet = this.SelectedLogicalDevice.ListDataSet.Find((x) => (x.sFullName == this.SelectedLogicalDevice.ListGooseBlock[rRow.Index].sDataset));
        }

        if (acDataSet != null)
        {
          //Server-Object ermitteln welches das das eigentliche Gerät (hier MainNode) symbolisiert
          if (this.SelectedLogicalDevice != null && this.SelectedLogicalDevice.Parent != null)
          {
            // The logical device's parent node is taken as the server; a parent of another type
            // leaves the server name unchanged.
            var server = this.SelectedLogicalDevice.Parent as CServer;
            if (server != null)
            {
              this._sScurServerName = server.sName;
            }
          }
          //gehe jede Listenklausel des DaSets durch und suche  GseControl-Bloecken nach
          //ihren Namen (hier GcbName) und was für einen Datentyp sie haben
          foreach (CdataSetEntry dsEntry in acDataSet.gaDataSetEntries)
          {
            //An alle refferenzierte Server: nach den
            //DataSetEntry Variablen suchen {logischen Gerätenamen, DataObject und DataAttribut}
            //die LogicalDevices, die in IEC-Browser alle sind
            foreach (ClogicalDevice acLogicalDevice in this.SelectedLogicalDevice.Parent.Nodes)
            {
              // Entries may name any logical device under the same server, so every sibling device
              // of the selected one is searched by name, not only the selected device.
              if (acLogicalDevice.sName == dsEntry.sLogicalDeviceName)
              {
                foreach (ClogicalNode acLogicalNode in acLogicalDevice.Nodes)
                {
                  // Logical nodes are matched on their displayed Text, while devices and objects
                  // are matched on sName.
                  if (acLogicalNode.Text == dsEntry.sLogicalNodeName)
                  {
                    //jetzte objekt node ermitteln {die Verzewigung geht bis zum Attribut selbst}
                    TreeNode acLogicalNode_Node = GetObjectNode(acLogicalNode, dsEntry.sDataObjectName);
                    //ist es ein Direktes Attribut
                    if (dsEntry.sDataAttrName == "")
                    {
                      // With no attribute name the entry points at the data object node itself;
                      // "$$" in the MMS text becomes "_", so "A$$B" turns into "A_B".
                      CdataSet.CreateGooseNameList(dsEntry, Index++, acLogicalNode_Node, dsEntry.sMMSText.Replace("$$", "_"), dsEntry.sReferenceName, ref acDataSet.glGooseRxNameList);
                    }
                    else
                    {
                      // wenn Attribut in der Baumstruktur vorhanden dann   
                      CdataAttribute att = ((CdataAttribute)GetObjectNode(acLogicalNode_Node, dsEntry.sDataAttrName));
                      // For attributes dots are replaced too, so "A$$B.c" becomes "A_B_c". The
                      // name list is passed by ref and grows inside the dataset object itself.
                      CdataSet.CreateGooseNameList(dsEntry, Index++, att, dsEntry.sMMSText.Replace("$$", "_").Replace(".", "_"), dsEntry.sReferenceName, ref acDataSet.glGooseRxNameList);
                    }
                  }
                }
              }
            }
          }

          // The dataset is added once per selected row, after all its entries were written into
          // its name list.
          selectedDatasetList.Add(acDataSet);
        }
      }


      //Anpassen zugehörige Geräte-Textbox
      this._sCurDeviceName = SelectedLogicalDevice.Text;

      return selectedDatasetList;
    }

    /// <summary>
    /// Suchen der Node nach einem Namen der Entry.
    /// </summary>
    /// <param name="tnMainNode"><see cref="LogicalNode"/> im IEC-Browser im Projekt.</param>
    /// <param name="sName">z.B. Q0CSWI1$ST$Pos --> DataObject is Pos und Att is ST</param>
    private TreeNode GetObjectNode(TreeNode tnMainNode, string sName)
    {
      TreeNode tnReturn = null;

      // A dotted name is split at its first dot and the rest is resolved one level deeper by
      // recursion. For "Pos.stVal" the child named "Pos" is found and "stVal" is then searched
      // below it; "a.b.c" takes two recursive steps.
      if (sName.IndexOf(".") != -1)
      {
        //vor dem Punkt (DO-Art da DA noch nicht vorhanden ist)
        string sDoName = sName.Substring(0, sName.IndexOf("."));

        //nach dem Punkt (DA)
        string sDaName = sName.Substring(sName.IndexOf(".") + 1, sName.Length - sName.IndexOf(".") - 1);

        foreach (TreeNode tnNode in tnMainNode.Nodes)
        {
          //wenn man at einem node tiefer im BaumStruktur ist
          if (tnNode.GetType() == typeof(CdataObject))
          {
            // Only exact types count here, so a subclass of CdataObject or CdataAttribute is
            // skipped.
            if (sDoName == ((CdataObject)tnNode).sName)
            {
              tnReturn = GetObjectNode(tnNode, sDaName);
              break;
            }
          }
          //wenn man am Attribut-Knote ist und kann nicht tiefer gehen
          else if ((tnNode.GetType() == typeof(CdataAttribute)) && (sDoName == ((CdataAttribute)tnNode).sName))
          {
            // Attribute nodes can hold further attributes, so a dotted name keeps descending
            // through them as well.
            tnReturn = GetObjectNode(tnNode, sDaName);
            break;
          }
        }
      }
      else
      {
        //arbeite auf I61850Objekten
        foreach (I61850Object obj in tnMainNode.Nodes)
        {
          if (sName == obj.sName)
          {
            tnReturn = (TreeNode)obj;
            break;
          }
        }
      }

      return tnReturn;
    }

    /// <summary>
    /// Sendeantaktiv Gseblock so das sie zur Verfuegung gestellt werden.
    /// </summary>
    private void DataGridView_Update(List<PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.IEC61850Class.GOOSE.CgooseBlock> lGooseBlocks)
    {
      this.dgvGooseBlocks.Rows.Clear();

      //get current selected Server IEC-Datapoints
      int index = 1;
      foreach (var acGooseBlock in lGooseBlocks)
      {
        var Entry = new List<object[]>();

        // Value order must match the column order from DataGridView_Init. dgvGooseBlocks_CellClick
        // reads the dataset name from index 3.
        object[] obj = { index++, acGooseBlock.sName, acGooseBlock.sDescription, acGooseBlock.sDataset, acGooseBlock.sGooseID, acGooseBlock.sAppl_ID, acGooseBlock.sMAC, null };
        Entry.Add(obj);

        foreach (var arrayObject in Entry)
        {
          this.dgvGooseBlocks.Rows.Add(arrayObject);
        }
      }
    }

    /// <summary>
    /// Die Tabelle verwaltet Sendeaktive Gooseblocks 
    /// </summary>
    private void DataGridView_Init()
    {
      // The header texts come from keys dgvGooseBlocks_Column1 to dgvGooseBlocks_Column7; only the
      // first column is typed as int.
      this.CreateTextColumn("Column1", PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden.CXMLPrgDescription.GetElementText("dgvGooseBlocks_Column1"), true, 30, typeof(int));
      this.CreateTextColumn("Column2", PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden.CXMLPrgDescription.GetElementText("dgvGooseBlocks_Column2"), true, 150, typeof(string));
      this.CreateTextColumn("Column3", PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden.CXMLPrgDescription.GetElementText("dgvGooseBlocks_Column3"), true, 100, typeof(string));
      this.CreateTextColumn("Column4", PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden.CXMLPrgDescription.GetElementText("dgvGooseBlocks_Column4"), true, 200, typeof(string));
      this.CreateTextColumn("Column5", PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden.CXMLPrgDescription.GetElementText("dgvGooseBlocks_Column5"), true, 100, typeof(string));
      this.CreateTextColumn("Column6", PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden.CXMLPrgDescription.GetElementText("dgvGooseBlocks_Column6"), true, 50, typeof(string));
      this.CreateTextColumn("Column7", PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden.CXMLPrgDescription.GetElementText("dgvGooseBlocks_Column7"), true, 150, typeof(string));
      // Index 6 is the seventh, last column, so it takes up whatever width the fixed-width columns
      // leave.
      this.dgvGooseBlocks.Columns[6].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
    }

    /// <summary>
    /// Erstelle die Spalte zum Controlliren der Eialblockauswahl
    /// </summary>
    /// <param name="sColumnName"></param>
    /// <param name="sColumnText"></param>
    /// <param name="xReadonly"></param>
    /// <param name="Width"></param>
    private void CreateTextColumn(string sColumnName, string sColumnText, bool xReadonly, int Width, Type ColumnType)
    {
      //object cell:
      var column = new DataGridViewTextBoxColumn();

      //Header Text der spalte
      column.HeaderText = sColumnText;
      // All columns share one Font instance held by the form.
      column.HeaderCell.Style.Font = this._ftCellFont;

      column.Name = sColumnName;

      //Style of Dependent on fields:
      column.DefaultCellStyle.Font = this._ftCellFont;
      column.DefaultCellStyle.Padding = new Padding(6, 4, 6, 4);
      column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;

      //Verhalten
      column.Width = Width;
      column.ValueType = ColumnType;
      column.ReadOnly = xReadonly;
      // With sorting off, rows stay in ListGooseBlock order, which GetDataSets relies on when it
      // uses the row index as a list index.
      column.SortMode = DataGridViewColumnSortMode.NotSortable;

      this.dgvGooseBlocks.Columns.Add(column);
    }

    /// <summary>
    /// Selektiere Zelle im DatenTable
    /// </summary>
    private void dgvGooseBlocks_CellClick(object sender, DataGridViewCellEventArgs e)
    {
      
      //Anpassen des Labels welchen Dataset aktuell selektiert wurde.
      this.lblGooseImport_SelectedDataSet.Text = CXMLPrgDescription.GetElementText(this.lblGooseImport_SelectedDataSet.Name);

      // Clicks on the header row give index -1. This handler also runs from
      // tvImportTreeView_AfterSelect before any device is chosen, hence the null and empty checks.
      if (this.SelectedLogicalDevice == null || (e.RowIndex == -1) || this.dgvGooseBlocks.Rows.Count == 0)
      {
        return;
      }

      // The entry view is cleared only past the guard, so a header click keeps the current
      // entries.
      tvDatasetEntries.Nodes.Clear();
      // The dataset is found again by the name shown in column 3, not through the goose block
      // object.
      var myDataset = this.SelectedLogicalDevice.ListDataSet.Find((x) => (x.sFullName == this.dgvGooseBlocks[3, e.RowIndex].Value.ToString()));
      // No match leaves the entry view empty and the label without a dataset name.
      if (myDataset != null)
      {

        foreach (CdataSetEntry acEntry in myDataset.gaDataSetEntries)
        {
          // Entries appear as flat top-level nodes showing only their reference names.
          tvDatasetEntries.Nodes.Add(acEntry.sReferenceName);
        }

        //Anpassen des Labels welchen Dataset aktuell selektiert wurde.
        this.lblGooseImport_SelectedDataSet.Text = CXMLPrgDescription.GetElementText(this.lblGooseImport_SelectedDataSet.Name) + ": '" + myDataset.sFullName + "'";

      }

    }

    #region Windows Form-Designer generated code
    /// <code>Required by the Windows Form Designer</code>
    private System.ComponentModel.IContainer components = null;
    /// <code>
    /// Clean up any resources being used.
    /// </code>
    protected override void Dispose(bool disposing)
    {
      // components holds the ImageList created in InitializeComponent, so it is released here
      // together with the form.
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }
    internal System.Windows.Forms.TreeView tvImportTreeView;
    private System.Windows.Forms.ImageList ilTreeNode;
    private System.Windows.Forms.Splitter spSplitter1;
    private System.Windows.Forms.DataGridView dgvGooseBlocks;
    private System.Windows.Forms.Panel plRight;
    private System.Windows.Forms.Button btnKonfigurationOk;
    private System.Windows.Forms.Button btnKonfigurationCancel;
    private System.Windows.Forms.Label lblGooseImport_Help;
    private System.Windows.Forms.Panel plDataset;
    private System.Windows.Forms.TreeView tvDatasetEntries;
    private System.Windows.Forms.Splitter splitter1;
    private System.Windows.Forms.Label lblGooseImport_SelectedDataSet;
    private System.Windows.Forms.Label lblGooseImport_ProjectConfiguration;
    private System.Windows.Forms.Label lblGooseImport_GooseBlocks;
    private System.Windows.Forms.Panel plBottom;

    /// <summary>
    /// Wires AfterSelect and CellClick, and points both buttons to Button_Click. The grid is
    /// read-only with single full-row selection, and tree images are keyed by level names from
    /// server down to functional constraint.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormGooseBlockImport));
      this.tvImportTreeView = new System.Windows.Forms.TreeView();
      this.ilTreeNode = new System.Windows.Forms.ImageList(this.components);
      this.spSplitter1 = new System.Windows.Forms.Splitter();
      this.dgvGooseBlocks = new System.Windows.Forms.DataGridView();
      this.plRight = new System.Windows.Forms.Panel();
      this.btnKonfigurationCancel = new System.Windows.Forms.Button();
      this.btnKonfigurationOk = new System.Windows.Forms.Button();
      this.lblGooseImport_Help = new System.Windows.Forms.Label();
      this.plDataset = new System.Windows.Forms.Panel();
      this.tvDatasetEntries = new System.Windows.Forms.TreeView();
      this.lblGooseImport_SelectedDataSet = new System.Windows.Forms.Label();
      this.splitter1 = new System.Windows.Forms.Splitter();
      this.lblGooseImport_ProjectConfiguration = new System.Windows.Forms.Label();
      this.lblGooseImport_GooseBlocks = new System.Windows.Forms.Label();
      this.plBottom = new System.Windows.Forms.Panel();
      ((System.ComponentModel.ISupportInitialize)(this.dgvGooseBlocks)).BeginInit();
      this.plRight.SuspendLayout();
      this.plDataset.SuspendLayout();
      this.plBottom.SuspendLayout();
      this.SuspendLayout();
      // 
      // tvImportTreeView
      // 
      this.tvImportTreeView.AllowDrop = true;
      resources.ApplyResources(this.tvImportTreeView, "tvImportTreeView");
      this.tvImportTreeView.HideSelection = false;
      this.tvImportTreeView.ImageList = this.ilTreeNode;
      this.tvImportTreeView.Name = "tvImportTreeView";
      this.tvImportTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvImportTreeView_AfterSelect);
      // 
      // ilTreeNode
      // 
      this.ilTreeNode.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilTreeNode.ImageStream")));
      this.ilTreeNode.TransparentColor = System.Drawing.Color.White;
      this.ilTreeNode.Images.SetKeyName(0, "Section_Server.bmp");
      this.ilTreeNode.Images.SetKeyName(1, "Section_LD.bmp");
      this.ilTreeNode.Images.SetKeyName(2, "Section_LN.bmp");
      this.ilTreeNode.Images.SetKeyName(3, "Section_DO.bmp");
      this.ilTreeNode.Images.SetKeyName(4, "Section_DA.bmp");
      this.ilTreeNode.Images.SetKeyName(5, "Section_DADO.bmp");
      this.ilTreeNode.Images.SetKeyName(6, "Section_FC.bmp");
      // 
      // spSplitter1
      // 
      resources.ApplyResources(this.spSplitter1, "spSplitter1");
      this.spSplitter1.Name = "spSplitter1";
      this.spSplitter1.TabStop = false;
      // 
      // dgvGooseBlocks
      // 
      this.dgvGooseBlocks.AllowUserToAddRows = false;
      this.dgvGooseBlocks.AllowUserToDeleteRows = false;
      this.dgvGooseBlocks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      resources.ApplyResources(this.dgvGooseBlocks, "dgvGooseBlocks");
      this.dgvGooseBlocks.MultiSelect = false;
      this.dgvGooseBlocks.Name = "dgvGooseBlocks";
      this.dgvGooseBlocks.ReadOnly = true;
      this.dgvGooseBlocks.RowTemplate.Height = 30;
      this.dgvGooseBlocks.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgvGooseBlocks.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvGooseBlocks_CellClick);
      // 
      // plRight
      // 
      this.plRight.Controls.Add(this.btnKonfigurationCancel);
      this.plRight.Controls.Add(this.btnKonfigurationOk);
      resources.ApplyResources(this.plRight, "plRight");
      this.plRight.Name = "plRight";
      // 
      // btnKonfigurationCancel
      // 
      resources.ApplyResources(this.btnKonfigurationCancel, "btnKonfigurationCancel");
      this.btnKonfigurationCancel.Name = "btnKonfigurationCancel";
      this.btnKonfigurationCancel.UseVisualStyleBackColor = true;
      this.btnKonfigurationCancel.Click += new System.EventHandler(this.Button_Click);
      // 
      // btnKonfigurationOk
      // 
      resources.ApplyResources(this.btnKonfigurationOk, "btnKonfigurationOk");
      this.btnKonfigurationOk.Name = "btnKonfigurationOk";
      this.btnKonfigurationOk.UseVisualStyleBackColor = true;
      this.btnKonfigurationOk.Click += new System.EventHandler(this.Button_Click);
      // 
      // lblGooseImport_Help
      // 
      this.lblGooseImport_Help.BackColor = System.Drawing.Color.Silver;
      this.lblGooseImport_Help.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      resources.ApplyResources(this.lblGooseImport_Help, "lblGooseImport_Help");
      this.lblGooseImport_Help.Name = "lblGooseImport_Help";
      // 
      // plDataset
      // 
      this.plDataset.Controls.Add(this.tvDatasetEntries);
      this.plDataset.Controls.Add(this.lblGooseImport_SelectedDataSet);
      resources.ApplyResources(this.plDataset, "plDataset");
      this.plDataset.Name = "plDataset";
      // 
      // tvDatasetEntries
      // 
      resources.ApplyResources(this.tvDatasetEntries, "tvDatasetEntries");
      this.tvDatasetEntries.Name = "tvDatasetEntries";
      // 
      // lblGooseImport_SelectedDataSet
      // 
      resources.ApplyResources(this.lblGooseImport_SelectedDataSet, "lblGooseImport_SelectedDataSet");
      this.lblGooseImport_SelectedDataSet.Name = "lblGooseImport_SelectedDataSet";
      // 
      // splitter1
      // 
      resources.ApplyResources(this.splitter1, "splitter1");
      this.splitter1.Name = "splitter1";
      this.splitter1.TabStop = false;
      // 
      // lblGooseImport_ProjectConfiguration
      // 
      resources.ApplyResources(this.lblGooseImport_ProjectConfiguration, "lblGooseImport_ProjectConfiguration");
      this.lblGooseImport_ProjectConfiguration.Name = "lblGooseImport_ProjectConfiguration";
      // 
      // lblGooseImport_GooseBlocks
      // 
      resources.ApplyResources(this.lblGooseImport_GooseBlocks, "lblGooseImport_GooseBlocks");
      this.lblGooseImport_GooseBlocks.Name = "lblGooseImport_GooseBlocks";
      // 
      // plBottom
      // 
      this.plBottom.Controls.Add(this.dgvGooseBlocks);
      this.plBottom.Controls.Add(this.lblGooseImport_GooseBlocks);
      this.plBottom.Controls.Add(this.plRight);
      resources.ApplyResources(this.plBottom, "plBottom");
      this.plBottom.Name = "plBottom";
      // 
      // FormGooseBlockImport
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tvImportTreeView);
      this.Controls.Add(this.lblGooseImport_ProjectConfiguration);
      this.Controls.Add(this.splitter1);
      this.Controls.Add(this.plDataset);
      this.Controls.Add(this.lblGooseImport_Help);
      this.Controls.Add(this.spSplitter1);
      this.Controls.Add(this.plBottom);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormGooseBlockImport";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this.dgvGooseBlocks)).EndInit();
      this.plRight.ResumeLayout(false);
      this.plDataset.ResumeLayout(false);
      this.plBottom.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
