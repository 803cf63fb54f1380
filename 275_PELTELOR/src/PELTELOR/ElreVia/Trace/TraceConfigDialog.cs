/*
 * Runs a modal dialog for editing one trace record and its variables. RecordSetModel fills a tree
 * table from the record, with the record as a parent node and its variables as children. Selecting
 * a node swaps either the RecordSettings or the VariableSettings control into the right panel.
 * FillData loads the control from the node, and SaveData writes it back when the selection moves
 * or OK is pressed. Add, delete, cut, copy and paste all work on the model, and paste uses a
 * private clipboard of duplicated nodes. On OK the record's Signals list is rebuilt from the tree,
 * device traces disable all variable editing, and dialog size and splitter position persist
 * through UserProjectOptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;


using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TraceObject;
using APControls = PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UtilitiesObject;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>
    /// Supplies online help through GetOnlineHelpKeyword and GetOnlineHelpUrl, which depend on the
    /// current tree selection.
    /// </summary>
    public class TraceConfigDialog : System.Windows.Forms.Form, IHasAssociatedOnlineHelpTopic
    {
        #region private members
        /// <summary>
        /// On OK this is replaced by the record held by the model's first record node, and that
        /// record's Signals list is then rebuilt.
        /// </summary>
        private TraceRec _trRecord;                 // initialized in constructor       
  
        private ITraceEditor _trace;                    // initialized in constructor
        private IMetaObject _moTrace;                   // initialized in constructor

        /// <summary>
        /// Node whose data the settings panel currently shows. SaveData is called on it before the
        /// panel switches to another node and again on OK, so pending panel edits reach the node.
        /// </summary>
        private ITraceNode _currSelection;          // initialized in constructor
        /// <summary>
        /// Holds a duplicate made by cut or copy. It stays null until the first cut or copy, and
        /// the paste item is enabled only when it is non-null and not a record.
        /// </summary>
        private ITraceNode _clipboardEntry;         // initialized in constructor

        /// <summary>
        /// Rebuilt on every selection change so it contains only the selected variable nodes.
        /// Record nodes are skipped, and it is exposed through SelectedVariables.
        /// </summary>
        private System.Collections.Generic.List<VariableNode> _selectedVariables =
            new System.Collections.Generic.List<VariableNode>();    
                                                                    
        private RecordSetModel _model;              // initialized in constructor

        private RecordSettings _recordSettingsDialog; // initialized in constructor
        private VariableSettings _variableSettingsDialog;   // initialized in constructor

        // parameters of trace validation error        
        private bool _bShowError;    // do we want to select error entry
        /// <summary>
        /// The error fields are set only by the error constructor. Otherwise _nErrorEntry is -1,
        /// the position is unknown and offset and length are 0.
        /// </summary>
        private int _nErrorEntry;
        private InputPosition _nErrorInputPosition;
        private short _nErrorOffset;
        private int _nErrorLength;
        /// <summary>
        /// Only the EditAction constructor sets this. It is read in OnLoad, which runs after
        /// construction, so the later assignment still takes effect.
        /// </summary>
        private EditAction _ea;      // selection on opening dialog

        /// <summary>
        /// One category instance is shared by both settings controls.
        /// </summary>
        private IInputAssistantCategory2 _catParams;   // input assistant parameters category
        #endregion

        #region constructor
        
        /// <summary>
        /// c-tor
        /// </summary>
        /// <param name="trRecord">The trace record being edited</param>
        /// <param name="trace">The current trace runtime object</param>
        /// <param name="refreshRateMillis">refresh rate of the recording in ms</param>
        private TraceConfigDialog(TraceRec trRecord, ITraceEditor trace, int refreshRateMillis)
        {
            // Shared constructor. Both public constructors chain here first and then set their own
            // fields.
            _trRecord = trRecord;            
            
            _trace = trace;
            // The read object is used later when creating new trace variables, where it is cast to
            // ITraceObject5.
            _moTrace = _trace.GetObjectToRead();

            _currSelection = null;
            _clipboardEntry = null;

            // InitializeComponent creates _treeTableView, so it must run before the KeyDown hook
            // and before the model is bound to the view.
            InitializeComponent();
            _treeTableView.KeyDown += new System.Windows.Forms.KeyEventHandler(OnTreeTableView_KeyDown);

            // create param category for input assistant
            _catParams = ConfH.CreateParamInputCategory();


            // The record control receives the manager and the device-trace flag, while the
            // variable control receives only whether a manager exists.
            _recordSettingsDialog = new RecordSettings(_moTrace,_trace.Manager,_trace.IsDeviceTrace(), _catParams, refreshRateMillis);
            _variableSettingsDialog = new VariableSettings(this,_trace.Manager != null, _catParams);

            // The model is attached to the view before Refill, so the view shows the record's
            // nodes as they are added.
            _model = new RecordSetModel(_treeTableView);
            _treeTableView.Model = _model;
            _model.Refill(_trRecord);                        
            
            // parameters of trace validation error
            _bShowError = false;
            _nErrorEntry = -1;
            _nErrorInputPosition = InputPosition.unknown;
            _nErrorOffset = 0;
            _nErrorLength = 0;

            _ea = EditAction.None;

            // This runs after both settings controls exist because it DPI-adapts them.
            InitControlState();
        }
        
        /// <summary>
        /// With EditAction.AddVariable, OnLoad adds a new variable right after the initial
        /// selection is made.
        /// </summary>
        public TraceConfigDialog(TraceRec trRecord, ITraceEditor trace, EditAction ea, int refreshRateMillis) : this(trRecord,trace, refreshRateMillis)         
        {
            _ea = ea;

           
        }

        /// <summary>
        /// c-tor
        /// </summary>
        /// <param name="trRecord">The trace record being edited</param>
        /// <param name="trace">The current trace runtime object</param>
        /// <param name="nErrorEntry">selected list entry with error</param>
        /// <param name="nErrorLength">error length</param>
        /// <param name="refreshRateMillis">refresh rate of the recording in ms</param>
        public TraceConfigDialog(TraceRec trRecord, ITraceEditor trace, int nErrorEntry, InputPosition nErrorInputPosition, short nErrorOffset, int nErrorLength, int refreshRateMillis) : this(trRecord,trace,refreshRateMillis)
        {
            // parameters of trace validation error
            _bShowError = true;
            // Setting _bShowError makes OnLoad call SelectError with these values after the
            // initial selection, so the error selection takes precedence.
            _nErrorEntry = nErrorEntry;
            _nErrorInputPosition = nErrorInputPosition;
            _nErrorOffset = nErrorOffset;
            _nErrorLength = nErrorLength;                        
        }
        #endregion

        private void InitControlState()
        {
            // device trace editor
            bool bDeviceTrace = this.IsDeviceTrace();
            // For device traces every editing entry point is disabled here. HandleChangedSelection
            // and _contextMenu_BeforePopup recompute these states later but include the same
            // device check.
            _linkAddVariable.Enabled = !bDeviceTrace;
            _linkDeleteVariable.Enabled = !bDeviceTrace;
            _menuButtonItemAddVariable.Enabled = !bDeviceTrace;
            _menuButtonItemCut.Enabled = !bDeviceTrace;
            _menuButtonItemCopy.Enabled = !bDeviceTrace;
            _menuButtonItemPaste.Enabled = !bDeviceTrace;
            _menuButtonItemDeleteVariable.Enabled = !bDeviceTrace;
     
            APEnvironment.DpiAdapter.AdaptControl(_recordSettingsDialog);
            APEnvironment.DpiAdapter.AdaptControl(_variableSettingsDialog);
        }

        public TraceManager Manager
        {
            get { return _trace.Manager; }
        }

        public bool IsDeviceTrace()
        {
            return _trace.IsDeviceTrace();
        }

        #region trace validations

        /// <summary>
        /// Does nothing for device traces; otherwise the model selects the entry and marks the
        /// error span given by position, offset and length.
        /// </summary>
        private void SelectError(int nListEntry, InputPosition ip, short nErrorOffset, int nErrorLength)
        {
            if (this.IsDeviceTrace())
                return;
            // select problem and show error
            _model.SelectError(nListEntry, ip, nErrorOffset, nErrorLength);            
        }
        #endregion


        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Designer Code
        private System.Windows.Forms.Button Cancel;
        private System.Windows.Forms.Button Finish;            
        private System.Windows.Forms.Label _divider;
        /// <summary>
        /// MultiSelect is true and the context menu is attached through _menuBar.SetSandBarMenu.
        /// Selection changes drive the settings panel through OnTableViewSelectionChanged.
        /// </summary>
        private TreeTableView _treeTableView;
        private System.Windows.Forms.LinkLabel _linkAddVariable;
        private System.Windows.Forms.Panel _panelSettings;
        private System.Windows.Forms.LinkLabel _linkDeleteVariable;
        private TD.SandBar.MenuBar _menuBar;
        private TD.SandBar.MenuBarItem _contextMenu;
        private TD.SandBar.MenuButtonItem _menuButtonItemAddVariable;
        private TD.SandBar.MenuButtonItem _menuButtonItemCut;
        private TD.SandBar.MenuButtonItem _menuButtonItemCopy;
        private TD.SandBar.MenuButtonItem _menuButtonItemPaste;
        private TD.SandBar.MenuButtonItem _menuButtonItemDeleteVariable;
        private System.Windows.Forms.SplitContainer _splitter;

        /// <summary>
        /// Cancel and Finish carry DialogResult values and are the form's CancelButton and
        /// AcceptButton. Finish is also wired to OnOKClick, which writes the edits back to the
        /// record.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceConfigDialog));
            this.Cancel = new System.Windows.Forms.Button();
            this.Finish = new System.Windows.Forms.Button();
            this._divider = new System.Windows.Forms.Label();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._linkAddVariable = new System.Windows.Forms.LinkLabel();
            this._linkDeleteVariable = new System.Windows.Forms.LinkLabel();
            this._panelSettings = new System.Windows.Forms.Panel();
            this._menuBar = new TD.SandBar.MenuBar();
            this._contextMenu = new TD.SandBar.MenuBarItem();
            this._menuButtonItemAddVariable = new TD.SandBar.MenuButtonItem();
            this._menuButtonItemCut = new TD.SandBar.MenuButtonItem();
            this._menuButtonItemCopy = new TD.SandBar.MenuButtonItem();
            this._menuButtonItemPaste = new TD.SandBar.MenuButtonItem();
            this._menuButtonItemDeleteVariable = new TD.SandBar.MenuButtonItem();
            this._splitter = new System.Windows.Forms.SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this._splitter)).BeginInit();
            this._splitter.Panel1.SuspendLayout();
            this._splitter.Panel2.SuspendLayout();
            this._splitter.SuspendLayout();
            this.SuspendLayout();
            // 
            // Cancel
            // 
            resources.ApplyResources(this.Cancel, "Cancel");
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Name = "Cancel";
            this.Cancel.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // Finish
            // 
            resources.ApplyResources(this.Finish, "Finish");
            this.Finish.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Finish.Name = "Finish";
            this.Finish.Click += new System.EventHandler(this.OnOKClick);
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Name = "_divider";
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._menuBar.SetSandBarMenu(this._treeTableView, this._contextMenu);
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTableViewSelectionChanged);
            // 
            // _linkAddVariable
            // 
            resources.ApplyResources(this._linkAddVariable, "_linkAddVariable");
            this._linkAddVariable.Name = "_linkAddVariable";
            this._linkAddVariable.TabStop = true;
            this._linkAddVariable.UseCompatibleTextRendering = true;
            this._linkAddVariable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkAddVariable_LinkClicked);
            // 
            // _linkDeleteVariable
            // 
            resources.ApplyResources(this._linkDeleteVariable, "_linkDeleteVariable");
            this._linkDeleteVariable.Name = "_linkDeleteVariable";
            this._linkDeleteVariable.TabStop = true;
            this._linkDeleteVariable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkDeleteVariable_LinkClicked);
            // 
            // _panelSettings
            // 
            resources.ApplyResources(this._panelSettings, "_panelSettings");
            this._panelSettings.Name = "_panelSettings";
            // 
            // _menuBar
            // 
            this._menuBar.Guid = new System.Guid("079112fd-b55e-44ed-b74d-1406c4df02fb");
            this._menuBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._contextMenu});
            resources.ApplyResources(this._menuBar, "_menuBar");
            this._menuBar.MdiButtonDisplay = TD.SandBar.MenuBar.MdiButtonDisplayMode.MainMenu;
            this._menuBar.Name = "_menuBar";
            this._menuBar.OwnerForm = this;
            this._menuBar.SetSandBarMenu(this._menuBar, this._contextMenu);
            this._menuBar.ShowMdiSystemMenu = false;
            // 
            // _contextMenu
            // 
            this._contextMenu.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._menuButtonItemAddVariable,
            this._menuButtonItemCut,
            this._menuButtonItemCopy,
            this._menuButtonItemPaste,
            this._menuButtonItemDeleteVariable});
            resources.ApplyResources(this._contextMenu, "_contextMenu");
            this._contextMenu.BeforePopup += new TD.SandBar.MenuItemBase.BeforePopupEventHandler(this._contextMenu_BeforePopup);
            // 
            // _menuButtonItemAddVariable
            // 
            resources.ApplyResources(this._menuButtonItemAddVariable, "_menuButtonItemAddVariable");
            this._menuButtonItemAddVariable.Activate += new System.EventHandler(this._menuButtonItemNewVariable_Activate);
            // 
            // _menuButtonItemCut
            // 
            this._menuButtonItemCut.BeginGroup = true;
            resources.ApplyResources(this._menuButtonItemCut, "_menuButtonItemCut");
            this._menuButtonItemCut.Activate += new System.EventHandler(this._menuButtonItemCut_Activate);
            // 
            // _menuButtonItemCopy
            // 
            resources.ApplyResources(this._menuButtonItemCopy, "_menuButtonItemCopy");
            this._menuButtonItemCopy.Activate += new System.EventHandler(this._menuButtonItemCopy_Activate);
            // 
            // _menuButtonItemPaste
            // 
            resources.ApplyResources(this._menuButtonItemPaste, "_menuButtonItemPaste");
            this._menuButtonItemPaste.Activate += new System.EventHandler(this._menuButtonItemPaste_Activate);
            // 
            // _menuButtonItemDeleteVariable
            // 
            resources.ApplyResources(this._menuButtonItemDeleteVariable, "_menuButtonItemDeleteVariable");
            this._menuButtonItemDeleteVariable.Activate += new System.EventHandler(this._menuButtonItemDeleteVariable_Activate);
            // 
            // _splitter
            // 
            resources.ApplyResources(this._splitter, "_splitter");
            this._splitter.Name = "_splitter";
            // 
            // _splitter.Panel1
            // 
            this._splitter.Panel1.Controls.Add(this._treeTableView);
            // 
            // _splitter.Panel2
            // 
            this._splitter.Panel2.Controls.Add(this._panelSettings);
            // 
            // TraceConfigDialog
            // 
            this.AcceptButton = this.Finish;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel;
            this.Controls.Add(this._splitter);
            this.Controls.Add(this._linkDeleteVariable);
            this.Controls.Add(this._linkAddVariable);
            this.Controls.Add(this._divider);
            this.Controls.Add(this.Finish);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this._menuBar);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TraceConfigDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this._splitter.Panel1.ResumeLayout(false);
            this._splitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitter)).EndInit();
            this._splitter.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
      
        #region IOnlineHelpControl
        /// <summary>
        /// Returns null, so help is provided only through GetOnlineHelpUrl.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Variable and record nodes map to the same help topic. It returns null when nothing is
        /// selected or the first selected node is of another type.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            ITraceNode node = this.GetSelectedNode();
            if (node is VariableNode)
            {
                return "elrevia.chm::/_cds_dlg_trace_configuration.htm";
            }
            else if (node is RecordNode)
            {
                return "elrevia.chm::/_cds_dlg_trace_configuration.htm";
            }
            return null;
        }
        #endregion
        #region new/copy/paste/delete trace variables
                                
        /// <summary>
        /// Adds a variable next to the selection, and the sender decides the mode. A LinkLabel
        /// sender creates a new signal, while any other sender (null from paste) duplicates
        /// _clipboardEntry. The menu item "new variable" passes _linkAddVariable, so it creates a
        /// new signal.
        /// </summary>
        private void OnLinkAddVariable_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (this.IsDeviceTrace())
                return;
            
            ITraceNode node = this.GetSelectedNode();
            if (node == null)
                return;
            int nIndex = -1;
            RecordNode par = null;
            // For a selected variable the insert index is its index in its parent: a variable at
            // index 2 gives nIndex 2 with par as its record. For a selected record, nIndex is -1
            // and par is the record itself.
            if (!node.IsRecord())
            {
                nIndex = node.Parent.GetIndex(node);
                par = node.Parent as RecordNode;                
            }
            else
            {
                nIndex = -1;
                par = node as RecordNode;
            }
            // create a new variable node
            VariableNode vn = null;
            if (sender is System.Windows.Forms.LinkLabel)
            {
                // create a new signal of default size                
                vn = new VariableNode(new TraceSignal(((_moTrace.Object as PELTELOR.ElreVia.TraceObject.ITraceObject5).CreateTraceVariable()), Record.MicroSeconds) { nGraphColor = ConfH.GetUniqueColor(par).ToArgb() }, par, _model);               
            }
            else
            {
                // duplicate an existing variable node
                vn = (_clipboardEntry as VariableNode).Duplicate(true) as VariableNode;
                // The copy gets a new guid so it is distinct from the source signal. Guids are
                // what OnLoad uses to reselect a signal.
                vn.Parent = par;
                vn.Signal.guid = Guid.NewGuid();
            }

            _model.AddVariableNode(par, vn, nIndex);
            _treeTableView.GetViewNode(par).Expand();

            // trick to select node as single selected node
            _treeTableView.MultiSelect = false;
            try
            {
                _treeTableView.GetViewNode(vn).Selected = true;
            }
            finally
            {
                _treeTableView.MultiSelect = true;
            }
        }

        /// <summary>
        /// Deletes the first selected variable; records are never deleted.
        /// </summary>
        private void OnLinkDeleteVariable_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (this.IsDeviceTrace())
                return;

            ITraceNode node = this.GetSelectedNode();
            if (node == null)
                return;
            if (node.IsRecord())
                return;

			// The replacement selection is found before removal, while the view node's neighbours
			// still exist. It is the next sibling, else the previous one, else the parent:
			// deleting the last of three variables selects the second, and deleting an only child
			// selects the record.
			TreeTableViewNode selNode;
			TreeTableViewNode ttvNode = _treeTableView.GetViewNode(node);
			selNode = ttvNode.NextNode;
			if (selNode == null)
			{
				selNode = ttvNode.PrevNode;
				if (selNode == null && node.Parent != null)
				{
					selNode = _treeTableView.GetViewNode(node.Parent);
				}
			}                        
            _model.RemoveNode(node);

            // Setting Selected raises SelectionChanged, which refreshes the panel for the new
            // node.
            if (selNode != null)
                selNode.Selected = true;
        }
        #endregion

	    #region TableView events

	    private void OnTableViewSelectionChanged(object sender, EventArgs e)
        {
            // Layout is suspended while the panel may be cleared, resized and refilled. The
            // finally block resumes it even on failure.
            this.SuspendLayout();
            try
            {
                this.HandleChangedSelection();

                this.UpdateSelectedVariables();
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Uses the first selected node. It returns early when that node is unchanged, so
        /// re-selecting the same node neither saves nor reloads its data.
        /// </summary>
        private void HandleChangedSelection()
        {
            ITraceNode node = this.GetSelectedNode();
            if (node != null && _currSelection == node)
                return;

            if (_currSelection != null)
            {
                // save data from old control
                _currSelection.SaveData();
            }

            if (node != null)
            {
                // display controls for the selected item

                bool bEnable = _treeTableView.SelectedNodes.Count == 1 && !this.IsDeviceTrace();
                _linkAddVariable.Enabled = bEnable;
                _linkDeleteVariable.Enabled = bEnable && node is RecordNode == false;

                UserControl ctrl = node is RecordNode ? (UserControl) _recordSettingsDialog : (UserControl) _variableSettingsDialog;
                // The panel is cleared and resized only when the control type changes. The width
                // is the form width minus the tree width minus 40, and the height matches the
                // tree.
                if (_panelSettings.Controls.IndexOf(ctrl) < 0)
                {
                    _panelSettings.Controls.Clear();
                    _panelSettings.Bounds = new Rectangle(_panelSettings.Bounds.X, _panelSettings.Bounds.Y, Bounds.Width - _treeTableView.Bounds.Width - 40, _treeTableView.Bounds.Height);
                    ctrl.Dock = DockStyle.Fill;
                    _panelSettings.Controls.Add(ctrl);
                }
                // FillData runs on every change of node, even when the same control stays in the
                // panel.
                node.FillData(ctrl);                

                ctrl.Focus();
            }
            else
            {
                // With no selection the panel is emptied, both links are disabled and any in-place
                // edit on the previous node's view node is ended.
                _panelSettings.Controls.Clear();

                _linkAddVariable.Enabled = false;
                _linkDeleteVariable.Enabled = false;

                if (_currSelection != null)
                {
                    TreeTableViewNode viewNode = _treeTableView.GetViewNode(_currSelection);
                    if (viewNode != null)
                        viewNode.EndEdit(1, false);
                }
            }

            // Updated last, and set to null when nothing is selected, so the next change does not
            // save a node twice.
            _currSelection = node;
        }

        private void UpdateSelectedVariables()
        {
            _selectedVariables.Clear();
            foreach (TreeTableViewNode ttvNode in _treeTableView.SelectedNodes)
            {
                // Every selected view node must map to an ITraceNode, because IsRecord is called
                // without a null check.
                ITraceNode node = _treeTableView.GetModelNode(ttvNode) as ITraceNode;
                if (!node.IsRecord())
                {
                    _selectedVariables.Add(node as VariableNode);
                }
            }
        }

        public List<VariableNode> SelectedVariables
        {
            get { return _selectedVariables; }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Restores the size unless it is empty and the splitter unless it is -1. It then selects
        /// the trace's selected signal by guid, or the record when there is none.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // restore dialog size
            Size size = UserProjectOptions.GetConfigSize();
            if (!size.IsEmpty)
                this.Size = size;
            // restore splitter position
            int nPart = UserProjectOptions.GetConfigSplitterPosition();
            if (nPart != -1)
                _splitter.SplitterDistance = nPart;

            TraceSignal selSignal = _trace.GetSelectedSignal();
            if (selSignal != null)
                _model.SelectVariable(selSignal.guid);                
            else
                _model.SelectRecord();            
                        
            // The add handler selects the new node, so this must follow the initial selection.
            if (_ea == EditAction.AddVariable)
            {
                // add a variable if requested
                OnLinkAddVariable_LinkClicked(_linkAddVariable, null);
            }


            // show error (if with error)
            if (_bShowError)
                this.SelectError(_nErrorEntry, _nErrorInputPosition, _nErrorOffset, _nErrorLength);
        }

        /// <summary>
        /// Size and splitter position are stored on every close, whether by OK or Cancel.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // store dialog size
            UserProjectOptions.SetConfigSize(this.Size);
            // store splitter position
            UserProjectOptions.SetConfigSplitterPosition(_splitter.SplitterDistance);
        }

        /// <summary>
        /// Closes without writing anything back; the button's DialogResult is Cancel.
        /// </summary>
        private void OnCancelClick(object sender, System.EventArgs e)
        {            
            Close();
        }

        /// <summary>
        /// Saves pending panel edits first, then rebuilds the record's Signals in tree order:
        /// variables A, B, C give Signals [A, B, C]. Every child of the record node is expected to
        /// be a VariableNode.
        /// </summary>
        private void OnOKClick(object sender, System.EventArgs e)
        {                                                  
            if (_currSelection != null)
            {
                // save data from old control
                _currSelection.SaveData();
            }
            
            RecordNode node = _model.Sentinel.GetChild(0) as RecordNode;            
            _trRecord = node.Record;

            _trRecord.Signals.Clear();            
            for (int i = 0; i < node.ChildCount; i++)
            {
                TraceSignal signal = ((node.GetChild(i) as VariableNode).Signal);                
                _trRecord.Signals.Add(signal);                   
            }

            
            DialogResult = DialogResult.OK;          
            Close();
        }

        /// <summary>
        /// Menu states are derived from a single selection outside device traces. Cut, copy and
        /// delete also require a variable node, and paste requires a non-record clipboard entry.
        /// </summary>
        private void _contextMenu_BeforePopup(object sender, TD.SandBar.MenuPopupEventArgs e)
        {                        
            ITraceNode node = GetSelectedNode();
            bool bEnable = node != null && !this.IsDeviceTrace() && _treeTableView.SelectedNodes.Count == 1;
            this._menuButtonItemAddVariable.Enabled = bEnable;
            this._menuButtonItemCut.Enabled = bEnable && node.IsRecord() == false;
            this._menuButtonItemCopy.Enabled = bEnable && node.IsRecord() == false;           
            this._menuButtonItemPaste.Enabled = bEnable && _clipboardEntry != null && _clipboardEntry.IsRecord() == false;
            this._menuButtonItemDeleteVariable.Enabled = bEnable && node.IsRecord() == false;            
        }

        private void OnTreeTableView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (this.IsDeviceTrace())
                return;

            // The popup handler ignores its arguments, so it is called with nulls to refresh
            // enablement before the shortcuts below check it.
            _contextMenu_BeforePopup(null, null);
            // Ctrl+X, Ctrl+C, Ctrl+V and Delete each run their menu action only if that item is
            // enabled, then stop further checks.
            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.X)
            {
                if (this._menuButtonItemCut.Enabled == true)
                    _menuButtonItemCut_Activate(null, null);
                return;
            }
            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.C)
            {
                if (this._menuButtonItemCopy.Enabled == true)
                    _menuButtonItemCopy_Activate(null, null);
                return;
            }
            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.V)
            {
                if (this._menuButtonItemPaste.Enabled == true)
                    _menuButtonItemPaste_Activate(null, null);
                return;
            }
            if (e.KeyCode == System.Windows.Forms.Keys.Delete)
            {
                if (this._menuButtonItemDeleteVariable.Enabled == true)
                    _menuButtonItemDeleteVariable_Activate(null, null);
                return;
            }
        }

        #endregion

        #region event handlers on context menu        

        private void _menuButtonItemNewVariable_Activate(object sender, EventArgs e)
        {
            if (this.IsDeviceTrace())
                return;
            OnLinkAddVariable_LinkClicked(_linkAddVariable, null);
        }

        /// <summary>
        /// Stores an unlinked duplicate in the clipboard and then removes the node through the
        /// delete handler. That handler also moves the selection to a neighbour.
        /// </summary>
        private void _menuButtonItemCut_Activate(object sender, EventArgs e)
        {
            if (this.IsDeviceTrace())
                return;
            
            ITraceNode node = GetSelectedNode();
            if (node == null)
                return;
            // remove a variable reference from the record
            if (node.IsRecord())
                return;
            VariableNode vn = node as VariableNode;            
            // save clipboard
            _clipboardEntry = vn.Duplicate(false);                        
            OnLinkDeleteVariable_LinkClicked(null, null);            
        }

        /// <summary>
        /// Only variable nodes are copied, and the duplicate is made with Duplicate(false), as in
        /// cut.
        /// </summary>
        private void _menuButtonItemCopy_Activate(object sender, EventArgs e)
        {
            if (this.IsDeviceTrace())
                return;
            
            ITraceNode node = GetSelectedNode();
            if (node == null)
                return;            
            // copy a variable reference to clipboard
            if (node.IsRecord())
                return;
            VariableNode vn = node as VariableNode;            
            _clipboardEntry = vn.Duplicate(false);               
        }

        /// <summary>
        /// The paste item is enabled only when _clipboardEntry is non-null, and the key handler
        /// checks that enablement first. The null sender makes the add handler duplicate the
        /// clipboard entry.
        /// </summary>
        private void _menuButtonItemPaste_Activate(object sender, EventArgs e)
        {
            if (this.IsDeviceTrace())
                return;
            
            if (_clipboardEntry.IsRecord())
                return;
            OnLinkAddVariable_LinkClicked(null, null);
        }


        private void _menuButtonItemDeleteVariable_Activate(object sender, EventArgs e)
        {
            if (this.IsDeviceTrace())
                return;
            OnLinkDeleteVariable_LinkClicked(null, null);
        }

        #endregion

        #region helpers
        private TraceRec Record
        {
            get { return _trRecord; }
        }        
        

        public IMetaObject MetaObject
        {
            get { return _moTrace; }
        }

        public RecordSetModel GetModel()
        {
            return _model;
        }

        public TreeTableView TreeView
        {
            get { return _treeTableView; }
        }
                
        /// <summary>
        /// Returns the first selected node, or null when the selection is empty. Callers use this
        /// single node even when several are selected.
        /// </summary>
        private ITraceNode GetSelectedNode()
        {
            if (_treeTableView.SelectedNodes.Count == 0)
                return null;
            TreeTableViewNode viewNode = _treeTableView.SelectedNodes[0];
            return (ITraceNode) _treeTableView.GetModelNode(viewNode);
        }        
        #endregion        
    }
}
