namespace ALDARIO.Combivis.Base.ParameterList.Editor
{
	partial class ALDARIOParameterListEditor
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		// (declared in ALDARIOParameterListEditor.cs) private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ALDARIOParameterListEditor));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.collapsibleGroupBoxDescription = new ALDARIO.Combivis.Controls.CollapsibleGroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.textBoxWorkListComment = new System.Windows.Forms.TextBox();
            this.textBoxDestCfgids = new System.Windows.Forms.TextBox();
            this.contextMenuStripDestCfgIds = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemEditDestCfgIds = new System.Windows.Forms.ToolStripMenuItem();
            this.textBoxSourceCfgids = new System.Windows.Forms.TextBox();
            this.labelDestCfgids = new System.Windows.Forms.Label();
            this.labelSourceCfgids = new System.Windows.Forms.Label();
            this.panelUpDownloadProgress = new System.Windows.Forms.Panel();
            this.tableLayoutPanelProgress = new System.Windows.Forms.TableLayoutPanel();
            this.labelProgress = new System.Windows.Forms.Label();
            this.progressBarUpDownload = new System.Windows.Forms.ProgressBar();
            this.progressBarDelay = new System.Windows.Forms.ProgressBar();
            this.panelStatusDisplayAndAbort = new System.Windows.Forms.Panel();
            this.labelUpDownloadProgressText = new System.Windows.Forms.Label();
            this.linkLabelAbortUpDownload = new System.Windows.Forms.LinkLabel();
            this.groupBoxWorkListParameters = new System.Windows.Forms.GroupBox();
            this.contextMenuStripTreeView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemLExportXML = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemExportAsWorklist = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemExportAsDownloadList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemCreateCompleteList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorCreateCompleteList = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemDownloadList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemUploadList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemCompareList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemInsertNewLine = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemInsertPause = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorEditDeviceReference = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemEditDeviceReference = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemWatchOnscreen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemWatchSelected = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemConvertList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemAdvanced = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemQuickCompare = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDisplayGridLines = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColumnsWidthAutomatically = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColumnVisibilities = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripColumns = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemColVisIndex = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColVisDeviceRef = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColVisDeviceName = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColVisAddress = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColVisSubIndex = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColVisSet = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColVisRW = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColVisIDText = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColVisName = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColVisUserDefName = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColVisOfflineValue = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColVisOnlineValue = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemColVisComment = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemRemoveParameters = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemCut = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorFindInDocumentation = new System.Windows.Forms.ToolStripSeparator();
            this.findInDocumentationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.treeTableViewParameters = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.flowLayoutPanelCommDisabledWarning = new System.Windows.Forms.FlowLayoutPanel();
            this.labelCommWarningImg = new System.Windows.Forms.Label();
            this.labelCommDisabledWarning = new System.Windows.Forms.Label();
            this.pictureBoxReadingOnlineValuesIsActive = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanelConversionHint = new System.Windows.Forms.FlowLayoutPanel();
            this.infoFieldConversionHint = new ALDARIO.Combivis.Controls.Others.InfoField();
            this.linkLabelConversionHint = new System.Windows.Forms.LinkLabel();
            this.elementHost_reAssignmentRecommendation = new System.Windows.Forms.Integration.ElementHost();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.collapsibleGroupBoxDescription.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.contextMenuStripDestCfgIds.SuspendLayout();
            this.panelUpDownloadProgress.SuspendLayout();
            this.tableLayoutPanelProgress.SuspendLayout();
            this.panelStatusDisplayAndAbort.SuspendLayout();
            this.groupBoxWorkListParameters.SuspendLayout();
            this.contextMenuStripTreeView.SuspendLayout();
            this.contextMenuStripColumns.SuspendLayout();
            this.flowLayoutPanelCommDisabledWarning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxReadingOnlineValuesIsActive)).BeginInit();
            this.flowLayoutPanelConversionHint.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.collapsibleGroupBoxDescription);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panelUpDownloadProgress);
            this.splitContainer1.Panel2.Controls.Add(this.groupBoxWorkListParameters);
            // 
            // collapsibleGroupBoxDescription
            // 
            resources.ApplyResources(this.collapsibleGroupBoxDescription, "collapsibleGroupBoxDescription");
            this.collapsibleGroupBoxDescription.Controls.Add(this.tableLayoutPanel1);
            this.collapsibleGroupBoxDescription.FullSize = new System.Drawing.Size(774, 80);
            this.collapsibleGroupBoxDescription.Name = "collapsibleGroupBoxDescription";
            this.collapsibleGroupBoxDescription.TabStop = false;
            this.collapsibleGroupBoxDescription.CollapseBoxClickedEvent += new ALDARIO.Combivis.Controls.CollapsibleGroupBox.CollapseBoxClickedEventHandler(this.collapsibleGroupBoxDescription_CollapseBoxClickedEvent);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.textBoxWorkListComment, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelSourceCfgids, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.textBoxSourceCfgids, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelDestCfgids, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.textBoxDestCfgids, 4, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // textBoxWorkListComment
            // 
            resources.ApplyResources(this.textBoxWorkListComment, "textBoxWorkListComment");
            this.tableLayoutPanel1.SetColumnSpan(this.textBoxWorkListComment, 5);
            this.textBoxWorkListComment.Name = "textBoxWorkListComment";
            this.textBoxWorkListComment.TextChanged += new System.EventHandler(this.textBoxWorkListComment_TextChanged);
            // 
            // textBoxDestCfgids
            // 
            this.textBoxDestCfgids.ContextMenuStrip = this.contextMenuStripDestCfgIds;
            resources.ApplyResources(this.textBoxDestCfgids, "textBoxDestCfgids");
            this.textBoxDestCfgids.Name = "textBoxDestCfgids";
            this.textBoxDestCfgids.ReadOnly = true;
            this.textBoxDestCfgids.DoubleClick += new System.EventHandler(this.textBoxDestCfgids_DoubleClick);
            // 
            // contextMenuStripDestCfgIds
            // 
            this.contextMenuStripDestCfgIds.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripDestCfgIds.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemEditDestCfgIds});
            this.contextMenuStripDestCfgIds.Name = "contextMenuStripDestCfgIds";
            resources.ApplyResources(this.contextMenuStripDestCfgIds, "contextMenuStripDestCfgIds");
            // 
            // toolStripMenuItemEditDestCfgIds
            // 
            this.toolStripMenuItemEditDestCfgIds.Name = "toolStripMenuItemEditDestCfgIds";
            resources.ApplyResources(this.toolStripMenuItemEditDestCfgIds, "toolStripMenuItemEditDestCfgIds");
            this.toolStripMenuItemEditDestCfgIds.Click += new System.EventHandler(this.toolStripMenuItemEditDestCfgIds_Click);
            // 
            // textBoxSourceCfgids
            // 
            resources.ApplyResources(this.textBoxSourceCfgids, "textBoxSourceCfgids");
            this.textBoxSourceCfgids.Name = "textBoxSourceCfgids";
            this.textBoxSourceCfgids.ReadOnly = true;
            // 
            // labelDestCfgids
            // 
            resources.ApplyResources(this.labelDestCfgids, "labelDestCfgids");
            this.labelDestCfgids.Name = "labelDestCfgids";
            // 
            // labelSourceCfgids
            // 
            resources.ApplyResources(this.labelSourceCfgids, "labelSourceCfgids");
            this.labelSourceCfgids.Name = "labelSourceCfgids";
            // 
            // panelUpDownloadProgress
            // 
            resources.ApplyResources(this.panelUpDownloadProgress, "panelUpDownloadProgress");
            this.panelUpDownloadProgress.BackColor = System.Drawing.SystemColors.Control;
            this.panelUpDownloadProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelUpDownloadProgress.Controls.Add(this.tableLayoutPanelProgress);
            this.panelUpDownloadProgress.Name = "panelUpDownloadProgress";
            // 
            // tableLayoutPanelProgress
            // 
            resources.ApplyResources(this.tableLayoutPanelProgress, "tableLayoutPanelProgress");
            this.tableLayoutPanelProgress.Controls.Add(this.labelProgress, 0, 0);
            this.tableLayoutPanelProgress.Controls.Add(this.progressBarUpDownload, 0, 1);
            this.tableLayoutPanelProgress.Controls.Add(this.progressBarDelay, 0, 2);
            this.tableLayoutPanelProgress.Controls.Add(this.panelStatusDisplayAndAbort, 0, 4);
            this.tableLayoutPanelProgress.Name = "tableLayoutPanelProgress";
            // 
            // labelProgress
            // 
            this.labelProgress.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelProgress, "labelProgress");
            this.labelProgress.Name = "labelProgress";
            // 
            // progressBarUpDownload
            // 
            resources.ApplyResources(this.progressBarUpDownload, "progressBarUpDownload");
            this.progressBarUpDownload.Name = "progressBarUpDownload";
            this.progressBarUpDownload.Step = 1;
            this.progressBarUpDownload.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // progressBarDelay
            // 
            resources.ApplyResources(this.progressBarDelay, "progressBarDelay");
            this.progressBarDelay.Name = "progressBarDelay";
            this.progressBarDelay.Step = 1;
            this.progressBarDelay.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // panelStatusDisplayAndAbort
            // 
            resources.ApplyResources(this.panelStatusDisplayAndAbort, "panelStatusDisplayAndAbort");
            this.panelStatusDisplayAndAbort.Controls.Add(this.labelUpDownloadProgressText);
            this.panelStatusDisplayAndAbort.Controls.Add(this.linkLabelAbortUpDownload);
            this.panelStatusDisplayAndAbort.Name = "panelStatusDisplayAndAbort";
            // 
            // labelUpDownloadProgressText
            // 
            resources.ApplyResources(this.labelUpDownloadProgressText, "labelUpDownloadProgressText");
            this.labelUpDownloadProgressText.Name = "labelUpDownloadProgressText";
            // 
            // linkLabelAbortUpDownload
            // 
            resources.ApplyResources(this.linkLabelAbortUpDownload, "linkLabelAbortUpDownload");
            this.linkLabelAbortUpDownload.Name = "linkLabelAbortUpDownload";
            this.linkLabelAbortUpDownload.TabStop = true;
            this.linkLabelAbortUpDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelAbortUpDownload_LinkClicked);
            // 
            // groupBoxWorkListParameters
            // 
            this.groupBoxWorkListParameters.ContextMenuStrip = this.contextMenuStripTreeView;
            this.groupBoxWorkListParameters.Controls.Add(this.treeTableViewParameters);
            this.groupBoxWorkListParameters.Controls.Add(this.flowLayoutPanelCommDisabledWarning);
            this.groupBoxWorkListParameters.Controls.Add(this.pictureBoxReadingOnlineValuesIsActive);
            this.groupBoxWorkListParameters.Controls.Add(this.flowLayoutPanelConversionHint);
            resources.ApplyResources(this.groupBoxWorkListParameters, "groupBoxWorkListParameters");
            this.groupBoxWorkListParameters.Name = "groupBoxWorkListParameters";
            this.groupBoxWorkListParameters.TabStop = false;
            // 
            // contextMenuStripTreeView
            // 
            this.contextMenuStripTreeView.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripTreeView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportToolStripMenuItem,
            this.toolStripSeparator5,
            this.toolStripMenuItemCreateCompleteList,
            this.toolStripSeparatorCreateCompleteList,
            this.toolStripMenuItemDownloadList,
            this.toolStripMenuItemUploadList,
            this.toolStripMenuItemCompareList,
            this.toolStripSeparator7,
            this.toolStripMenuItemInsertNewLine,
            this.toolStripMenuItemInsertPause,
            this.toolStripSeparatorEditDeviceReference,
            this.toolStripMenuItemEditDeviceReference,
            this.toolStripSeparator3,
            this.toolStripMenuItemWatchOnscreen,
            this.toolStripMenuItemWatchSelected,
            this.toolStripSeparator1,
            this.toolStripMenuItemConvertList,
            this.toolStripSeparator8,
            this.toolStripMenuItemAdvanced,
            this.toolStripMenuItemColumnVisibilities,
            this.toolStripSeparator4,
            this.printToolStripMenuItem,
            this.toolStripSeparator9,
            this.toolStripMenuItemRemoveParameters,
            this.toolStripSeparator2,
            this.toolStripMenuItemCut,
            this.toolStripMenuItemCopy,
            this.toolStripMenuItemPaste,
            this.toolStripSeparatorFindInDocumentation,
            this.findInDocumentationToolStripMenuItem});
            this.contextMenuStripTreeView.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStripTreeView, "contextMenuStripTreeView");
            this.contextMenuStripTreeView.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemLExportXML,
            this.toolStripMenuItemExportAsWorklist,
            this.toolStripMenuItemExportAsDownloadList});
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            resources.ApplyResources(this.exportToolStripMenuItem, "exportToolStripMenuItem");
            // 
            // toolStripMenuItemLExportXML
            // 
            this.toolStripMenuItemLExportXML.Name = "toolStripMenuItemLExportXML";
            resources.ApplyResources(this.toolStripMenuItemLExportXML, "toolStripMenuItemLExportXML");
            this.toolStripMenuItemLExportXML.Click += new System.EventHandler(this.toolStripMenuItemExport_XML_Click);
            // 
            // toolStripMenuItemExportAsWorklist
            // 
            this.toolStripMenuItemExportAsWorklist.Name = "toolStripMenuItemExportAsWorklist";
            resources.ApplyResources(this.toolStripMenuItemExportAsWorklist, "toolStripMenuItemExportAsWorklist");
            this.toolStripMenuItemExportAsWorklist.Click += new System.EventHandler(this.toolStripMenuItemExport_WR5_Click);
            // 
            // toolStripMenuItemExportAsDownloadList
            // 
            this.toolStripMenuItemExportAsDownloadList.Name = "toolStripMenuItemExportAsDownloadList";
            resources.ApplyResources(this.toolStripMenuItemExportAsDownloadList, "toolStripMenuItemExportAsDownloadList");
            this.toolStripMenuItemExportAsDownloadList.Click += new System.EventHandler(this.toolStripMenuItemExport_DW5_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolStripMenuItemCreateCompleteList
            // 
            this.toolStripMenuItemCreateCompleteList.Name = "toolStripMenuItemCreateCompleteList";
            resources.ApplyResources(this.toolStripMenuItemCreateCompleteList, "toolStripMenuItemCreateCompleteList");
            this.toolStripMenuItemCreateCompleteList.Click += new System.EventHandler(this.toolStripMenuItemCreateCompleteList_Click);
            // 
            // toolStripSeparatorCreateCompleteList
            // 
            this.toolStripSeparatorCreateCompleteList.Name = "toolStripSeparatorCreateCompleteList";
            resources.ApplyResources(this.toolStripSeparatorCreateCompleteList, "toolStripSeparatorCreateCompleteList");
            // 
            // toolStripMenuItemDownloadList
            // 
            this.toolStripMenuItemDownloadList.Name = "toolStripMenuItemDownloadList";
            resources.ApplyResources(this.toolStripMenuItemDownloadList, "toolStripMenuItemDownloadList");
            this.toolStripMenuItemDownloadList.Click += new System.EventHandler(this.toolStripMenuItemDownloadList_Click);
            // 
            // toolStripMenuItemUploadList
            // 
            this.toolStripMenuItemUploadList.Name = "toolStripMenuItemUploadList";
            resources.ApplyResources(this.toolStripMenuItemUploadList, "toolStripMenuItemUploadList");
            this.toolStripMenuItemUploadList.Click += new System.EventHandler(this.toolStripMenuItemUploadList_Click);
            // 
            // toolStripMenuItemCompareList
            // 
            this.toolStripMenuItemCompareList.Name = "toolStripMenuItemCompareList";
            resources.ApplyResources(this.toolStripMenuItemCompareList, "toolStripMenuItemCompareList");
            this.toolStripMenuItemCompareList.Click += new System.EventHandler(this.toolStripMenuItemCompareList_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // toolStripMenuItemInsertNewLine
            // 
            this.toolStripMenuItemInsertNewLine.Name = "toolStripMenuItemInsertNewLine";
            resources.ApplyResources(this.toolStripMenuItemInsertNewLine, "toolStripMenuItemInsertNewLine");
            this.toolStripMenuItemInsertNewLine.Click += new System.EventHandler(this.toolStripMenuItemInsertNewLine_Click);
            // 
            // toolStripMenuItemInsertPause
            // 
            this.toolStripMenuItemInsertPause.Name = "toolStripMenuItemInsertPause";
            resources.ApplyResources(this.toolStripMenuItemInsertPause, "toolStripMenuItemInsertPause");
            this.toolStripMenuItemInsertPause.Click += new System.EventHandler(this.toolStripMenuItemInsertPause_Click);
            // 
            // toolStripSeparatorEditDeviceReference
            // 
            this.toolStripSeparatorEditDeviceReference.Name = "toolStripSeparatorEditDeviceReference";
            resources.ApplyResources(this.toolStripSeparatorEditDeviceReference, "toolStripSeparatorEditDeviceReference");
            // 
            // toolStripMenuItemEditDeviceReference
            // 
            this.toolStripMenuItemEditDeviceReference.Name = "toolStripMenuItemEditDeviceReference";
            resources.ApplyResources(this.toolStripMenuItemEditDeviceReference, "toolStripMenuItemEditDeviceReference");
            this.toolStripMenuItemEditDeviceReference.Click += new System.EventHandler(this.toolStripMenuItemEditDeviceReference_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripMenuItemWatchOnscreen
            // 
            this.toolStripMenuItemWatchOnscreen.Checked = true;
            this.toolStripMenuItemWatchOnscreen.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItemWatchOnscreen.Name = "toolStripMenuItemWatchOnscreen";
            resources.ApplyResources(this.toolStripMenuItemWatchOnscreen, "toolStripMenuItemWatchOnscreen");
            this.toolStripMenuItemWatchOnscreen.Click += new System.EventHandler(this.toolStripMenuItemWatchOnscreen_Click);
            // 
            // toolStripMenuItemWatchSelected
            // 
            this.toolStripMenuItemWatchSelected.Name = "toolStripMenuItemWatchSelected";
            resources.ApplyResources(this.toolStripMenuItemWatchSelected, "toolStripMenuItemWatchSelected");
            this.toolStripMenuItemWatchSelected.Click += new System.EventHandler(this.toolStripMenuItemWatchSelected_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripMenuItemConvertList
            // 
            this.toolStripMenuItemConvertList.Name = "toolStripMenuItemConvertList";
            resources.ApplyResources(this.toolStripMenuItemConvertList, "toolStripMenuItemConvertList");
            this.toolStripMenuItemConvertList.Click += new System.EventHandler(this.toolStripMenuItemConvertList_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // toolStripMenuItemAdvanced
            // 
            this.toolStripMenuItemAdvanced.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemQuickCompare,
            this.toolStripMenuItemDisplayGridLines,
            this.toolStripMenuItemColumnsWidthAutomatically});
            this.toolStripMenuItemAdvanced.Name = "toolStripMenuItemAdvanced";
            resources.ApplyResources(this.toolStripMenuItemAdvanced, "toolStripMenuItemAdvanced");
            // 
            // toolStripMenuItemQuickCompare
            // 
            this.toolStripMenuItemQuickCompare.Name = "toolStripMenuItemQuickCompare";
            resources.ApplyResources(this.toolStripMenuItemQuickCompare, "toolStripMenuItemQuickCompare");
            this.toolStripMenuItemQuickCompare.Click += new System.EventHandler(this.toolStripMenuItemQuickCompare_Click);
            // 
            // toolStripMenuItemDisplayGridLines
            // 
            this.toolStripMenuItemDisplayGridLines.Name = "toolStripMenuItemDisplayGridLines";
            resources.ApplyResources(this.toolStripMenuItemDisplayGridLines, "toolStripMenuItemDisplayGridLines");
            this.toolStripMenuItemDisplayGridLines.Click += new System.EventHandler(this.toolStripMenuItemDisplayGridLines_Click);
            // 
            // toolStripMenuItemColumnsWidthAutomatically
            // 
            this.toolStripMenuItemColumnsWidthAutomatically.Name = "toolStripMenuItemColumnsWidthAutomatically";
            resources.ApplyResources(this.toolStripMenuItemColumnsWidthAutomatically, "toolStripMenuItemColumnsWidthAutomatically");
            this.toolStripMenuItemColumnsWidthAutomatically.Click += new System.EventHandler(this.toolStripMenuItemColumnsWidthAutomatically_Click);
            // 
            // toolStripMenuItemColumnVisibilities
            // 
            this.toolStripMenuItemColumnVisibilities.DropDown = this.contextMenuStripColumns;
            this.toolStripMenuItemColumnVisibilities.Name = "toolStripMenuItemColumnVisibilities";
            resources.ApplyResources(this.toolStripMenuItemColumnVisibilities, "toolStripMenuItemColumnVisibilities");
            // 
            // contextMenuStripColumns
            // 
            this.contextMenuStripColumns.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripColumns.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemColVisIndex,
            this.toolStripMenuItemColVisDeviceRef,
            this.toolStripMenuItemColVisDeviceName,
            this.toolStripMenuItemColVisAddress,
            this.toolStripMenuItemColVisSubIndex,
            this.toolStripMenuItemColVisSet,
            this.toolStripMenuItemColVisRW,
            this.toolStripMenuItemColVisIDText,
            this.toolStripMenuItemColVisName,
            this.toolStripMenuItemColVisUserDefName,
            this.toolStripMenuItemColVisOfflineValue,
            this.toolStripMenuItemColVisOnlineValue,
            this.toolStripMenuItemColVisComment});
            this.contextMenuStripColumns.Name = "contextMenuStripColumns";
            this.contextMenuStripColumns.OwnerItem = this.toolStripMenuItemColumnVisibilities;
            resources.ApplyResources(this.contextMenuStripColumns, "contextMenuStripColumns");
            this.contextMenuStripColumns.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.contextMenuStripColumns_Closing);
            // 
            // toolStripMenuItemColVisIndex
            // 
            this.toolStripMenuItemColVisIndex.Name = "toolStripMenuItemColVisIndex";
            resources.ApplyResources(this.toolStripMenuItemColVisIndex, "toolStripMenuItemColVisIndex");
            // 
            // toolStripMenuItemColVisDeviceRef
            // 
            this.toolStripMenuItemColVisDeviceRef.Name = "toolStripMenuItemColVisDeviceRef";
            resources.ApplyResources(this.toolStripMenuItemColVisDeviceRef, "toolStripMenuItemColVisDeviceRef");
            // 
            // toolStripMenuItemColVisDeviceName
            // 
            this.toolStripMenuItemColVisDeviceName.Name = "toolStripMenuItemColVisDeviceName";
            resources.ApplyResources(this.toolStripMenuItemColVisDeviceName, "toolStripMenuItemColVisDeviceName");
            // 
            // toolStripMenuItemColVisAddress
            // 
            this.toolStripMenuItemColVisAddress.Name = "toolStripMenuItemColVisAddress";
            resources.ApplyResources(this.toolStripMenuItemColVisAddress, "toolStripMenuItemColVisAddress");
            // 
            // toolStripMenuItemColVisSubIndex
            // 
            this.toolStripMenuItemColVisSubIndex.Name = "toolStripMenuItemColVisSubIndex";
            resources.ApplyResources(this.toolStripMenuItemColVisSubIndex, "toolStripMenuItemColVisSubIndex");
            // 
            // toolStripMenuItemColVisSet
            // 
            this.toolStripMenuItemColVisSet.Name = "toolStripMenuItemColVisSet";
            resources.ApplyResources(this.toolStripMenuItemColVisSet, "toolStripMenuItemColVisSet");
            // 
            // toolStripMenuItemColVisRW
            // 
            this.toolStripMenuItemColVisRW.Name = "toolStripMenuItemColVisRW";
            resources.ApplyResources(this.toolStripMenuItemColVisRW, "toolStripMenuItemColVisRW");
            // 
            // toolStripMenuItemColVisIDText
            // 
            this.toolStripMenuItemColVisIDText.Name = "toolStripMenuItemColVisIDText";
            resources.ApplyResources(this.toolStripMenuItemColVisIDText, "toolStripMenuItemColVisIDText");
            // 
            // toolStripMenuItemColVisName
            // 
            this.toolStripMenuItemColVisName.Name = "toolStripMenuItemColVisName";
            resources.ApplyResources(this.toolStripMenuItemColVisName, "toolStripMenuItemColVisName");
            // 
            // toolStripMenuItemColVisUserDefName
            // 
            this.toolStripMenuItemColVisUserDefName.Name = "toolStripMenuItemColVisUserDefName";
            resources.ApplyResources(this.toolStripMenuItemColVisUserDefName, "toolStripMenuItemColVisUserDefName");
            // 
            // toolStripMenuItemColVisOfflineValue
            // 
            this.toolStripMenuItemColVisOfflineValue.Name = "toolStripMenuItemColVisOfflineValue";
            resources.ApplyResources(this.toolStripMenuItemColVisOfflineValue, "toolStripMenuItemColVisOfflineValue");
            // 
            // toolStripMenuItemColVisOnlineValue
            // 
            this.toolStripMenuItemColVisOnlineValue.Name = "toolStripMenuItemColVisOnlineValue";
            resources.ApplyResources(this.toolStripMenuItemColVisOnlineValue, "toolStripMenuItemColVisOnlineValue");
            // 
            // toolStripMenuItemColVisComment
            // 
            this.toolStripMenuItemColVisComment.Name = "toolStripMenuItemColVisComment";
            resources.ApplyResources(this.toolStripMenuItemColVisComment, "toolStripMenuItemColVisComment");
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            resources.ApplyResources(this.printToolStripMenuItem, "printToolStripMenuItem");
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // toolStripMenuItemRemoveParameters
            // 
            this.toolStripMenuItemRemoveParameters.Name = "toolStripMenuItemRemoveParameters";
            resources.ApplyResources(this.toolStripMenuItemRemoveParameters, "toolStripMenuItemRemoveParameters");
            this.toolStripMenuItemRemoveParameters.Click += new System.EventHandler(this.toolStripMenuItemRemoveParameters_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripMenuItemCut
            // 
            this.toolStripMenuItemCut.Name = "toolStripMenuItemCut";
            resources.ApplyResources(this.toolStripMenuItemCut, "toolStripMenuItemCut");
            this.toolStripMenuItemCut.Click += new System.EventHandler(this.toolStripMenuItemCut_Click);
            // 
            // toolStripMenuItemCopy
            // 
            this.toolStripMenuItemCopy.Name = "toolStripMenuItemCopy";
            resources.ApplyResources(this.toolStripMenuItemCopy, "toolStripMenuItemCopy");
            this.toolStripMenuItemCopy.Click += new System.EventHandler(this.toolStripMenuItemCopy_Click);
            // 
            // toolStripMenuItemPaste
            // 
            this.toolStripMenuItemPaste.Name = "toolStripMenuItemPaste";
            resources.ApplyResources(this.toolStripMenuItemPaste, "toolStripMenuItemPaste");
            this.toolStripMenuItemPaste.Click += new System.EventHandler(this.toolStripMenuItemPaste_Click);
            // 
            // toolStripSeparatorFindInDocumentation
            // 
            this.toolStripSeparatorFindInDocumentation.Name = "toolStripSeparatorFindInDocumentation";
            resources.ApplyResources(this.toolStripSeparatorFindInDocumentation, "toolStripSeparatorFindInDocumentation");
            // 
            // findInDocumentationToolStripMenuItem
            // 
            this.findInDocumentationToolStripMenuItem.Name = "findInDocumentationToolStripMenuItem";
            resources.ApplyResources(this.findInDocumentationToolStripMenuItem, "findInDocumentationToolStripMenuItem");
            this.findInDocumentationToolStripMenuItem.Click += new System.EventHandler(this.findInDocumentationToolStripMenuItem_Click);
            // 
            // treeTableViewParameters
            // 
            this.treeTableViewParameters.AllowColumnReorder = false;
            this.treeTableViewParameters.AllowDrop = true;
            this.treeTableViewParameters.AutoRestoreSelection = false;
            this.treeTableViewParameters.BackColor = System.Drawing.SystemColors.Window;
            this.treeTableViewParameters.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.treeTableViewParameters.ContextMenuStrip = this.contextMenuStripTreeView;
            resources.ApplyResources(this.treeTableViewParameters, "treeTableViewParameters");
            this.treeTableViewParameters.DoNotShrinkColumnsAutomatically = false;
            this.treeTableViewParameters.ForceFocusOnClick = false;
            this.treeTableViewParameters.GridLines = false;
            this.treeTableViewParameters.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this.treeTableViewParameters.HideSelection = false;
            this.treeTableViewParameters.ImmediateEdit = false;
            this.treeTableViewParameters.Indent = 0;
            this.treeTableViewParameters.KeepColumnWidthsAdjusted = false;
            this.treeTableViewParameters.Model = null;
            this.treeTableViewParameters.MultiSelect = true;
            this.treeTableViewParameters.Name = "treeTableViewParameters";
            this.treeTableViewParameters.NoSearchStrings = false;
            this.treeTableViewParameters.OnlyWhenFocused = false;
            this.treeTableViewParameters.OpenEditOnDblClk = false;
            this.treeTableViewParameters.ReadOnly = true;
            this.treeTableViewParameters.Scrollable = true;
            this.treeTableViewParameters.ShowLines = false;
            this.treeTableViewParameters.ShowPlusMinus = false;
            this.treeTableViewParameters.ShowRootLines = false;
            this.treeTableViewParameters.ToggleOnDblClk = false;
            this.treeTableViewParameters.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.treeTableViewParameters_ColumnClick);
            this.treeTableViewParameters.SelectionChanged += new System.EventHandler(this.treeTableViewParameters_SelectionChanged);
            this.treeTableViewParameters.FocusedColumnChanged += new System.EventHandler(this.treeTableViewParameters_FocusedColumnChanged);
            this.treeTableViewParameters.NodeActivate += new System.EventHandler(this.treeTableViewParameters_NodeActivate);
            this.treeTableViewParameters.NodeDrag += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventHandler(this.treeTableViewParameters_NodeDrag);
            this.treeTableViewParameters.Scroll += new System.EventHandler(this.treeTableViewParameters_Scroll);
            this.treeTableViewParameters.ColumnWidthChanged += new System.EventHandler(this.treeTableViewParameters_ColumnWidthChanged);
            this.treeTableViewParameters.Click += new System.EventHandler(this.treeTableViewParameters_Click);
            this.treeTableViewParameters.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeTableViewParameters_DragDrop);
            this.treeTableViewParameters.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeTableViewParameters_DragEnter);
            this.treeTableViewParameters.DragOver += new System.Windows.Forms.DragEventHandler(this.treeTableViewParameters_DragOver);
            this.treeTableViewParameters.DragLeave += new System.EventHandler(this.treeTableViewParameters_DragLeave);
            this.treeTableViewParameters.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.treeTableViewParameters_GiveFeedback);
            this.treeTableViewParameters.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeTableViewParameters_KeyUp);
            this.treeTableViewParameters.Resize += new System.EventHandler(this.treeTableViewParameters_Resize);
            // 
            // flowLayoutPanelCommDisabledWarning
            // 
            resources.ApplyResources(this.flowLayoutPanelCommDisabledWarning, "flowLayoutPanelCommDisabledWarning");
            this.flowLayoutPanelCommDisabledWarning.BackColor = System.Drawing.SystemColors.Info;
            this.flowLayoutPanelCommDisabledWarning.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.flowLayoutPanelCommDisabledWarning.Controls.Add(this.labelCommWarningImg);
            this.flowLayoutPanelCommDisabledWarning.Controls.Add(this.labelCommDisabledWarning);
            this.flowLayoutPanelCommDisabledWarning.Name = "flowLayoutPanelCommDisabledWarning";
            // 
            // labelCommWarningImg
            // 
            resources.ApplyResources(this.labelCommWarningImg, "labelCommWarningImg");
            this.labelCommWarningImg.Name = "labelCommWarningImg";
            // 
            // labelCommDisabledWarning
            // 
            this.labelCommDisabledWarning.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelCommDisabledWarning, "labelCommDisabledWarning");
            this.labelCommDisabledWarning.Name = "labelCommDisabledWarning";
            // 
            // pictureBoxReadingOnlineValuesIsActive
            // 
            resources.ApplyResources(this.pictureBoxReadingOnlineValuesIsActive, "pictureBoxReadingOnlineValuesIsActive");
            this.pictureBoxReadingOnlineValuesIsActive.Image = global::ALDARIO.Combivis.Base.Properties.Resources.status_anim;
            this.pictureBoxReadingOnlineValuesIsActive.Name = "pictureBoxReadingOnlineValuesIsActive";
            this.pictureBoxReadingOnlineValuesIsActive.TabStop = false;
            // 
            // flowLayoutPanelConversionHint
            // 
            resources.ApplyResources(this.flowLayoutPanelConversionHint, "flowLayoutPanelConversionHint");
            this.flowLayoutPanelConversionHint.Controls.Add(this.infoFieldConversionHint);
            this.flowLayoutPanelConversionHint.Controls.Add(this.linkLabelConversionHint);
            this.flowLayoutPanelConversionHint.Name = "flowLayoutPanelConversionHint";
            // 
            // infoFieldConversionHint
            // 
            resources.ApplyResources(this.infoFieldConversionHint, "infoFieldConversionHint");
            this.infoFieldConversionHint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.infoFieldConversionHint.Name = "infoFieldConversionHint";
            this.infoFieldConversionHint.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // linkLabelConversionHint
            // 
            resources.ApplyResources(this.linkLabelConversionHint, "linkLabelConversionHint");
            this.linkLabelConversionHint.Name = "linkLabelConversionHint";
            this.linkLabelConversionHint.TabStop = true;
            this.linkLabelConversionHint.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelConversionHint_LinkClicked);
            // 
            // elementHost_reAssignmentRecommendation
            // 
            this.elementHost_reAssignmentRecommendation.BackColor = System.Drawing.SystemColors.Info;
            resources.ApplyResources(this.elementHost_reAssignmentRecommendation, "elementHost1");
            this.elementHost_reAssignmentRecommendation.Name = "elementHost1";
            this.elementHost_reAssignmentRecommendation.Child = null;
            // 
            // ALDARIOParameterListEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.elementHost_reAssignmentRecommendation);
            this.Name = "ALDARIOParameterListEditor";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.ALDARIOParameterListEditor_Load);
            this.SizeChanged += new System.EventHandler(this.ALDARIOParameterListEditor_SizeChanged);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeTableViewParameters_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeTableViewParameters_DragEnter);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.collapsibleGroupBoxDescription.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.contextMenuStripDestCfgIds.ResumeLayout(false);
            this.panelUpDownloadProgress.ResumeLayout(false);
            this.panelUpDownloadProgress.PerformLayout();
            this.tableLayoutPanelProgress.ResumeLayout(false);
            this.tableLayoutPanelProgress.PerformLayout();
            this.panelStatusDisplayAndAbort.ResumeLayout(false);
            this.panelStatusDisplayAndAbort.PerformLayout();
            this.groupBoxWorkListParameters.ResumeLayout(false);
            this.groupBoxWorkListParameters.PerformLayout();
            this.contextMenuStripTreeView.ResumeLayout(false);
            this.contextMenuStripColumns.ResumeLayout(false);
            this.flowLayoutPanelCommDisabledWarning.ResumeLayout(false);
            this.flowLayoutPanelCommDisabledWarning.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxReadingOnlineValuesIsActive)).EndInit();
            this.flowLayoutPanelConversionHint.ResumeLayout(false);
            this.flowLayoutPanelConversionHint.PerformLayout();
            this.ResumeLayout(false);
        }
	}
}
