/*
 * Shows the communication objects of a KNX connector in a tree table and lets the user add, edit,
 * delete and export them. The shared state is `Editor.Config.CommunicationObjecs`, keyed by
 * channel number. Dialogs change it, and `RefreshModel` rebuilds the table rows from it. Edits set
 * a change flag, so `Save` writes the configuration back to the connector only on commit.
 * Parameter changes from the frame only mark the page for reload; the rebuild happens the next
 * time the page is shown. `CommunicationObjectModel` holds the rows as a flat list of root nodes
 * under five columns.
 */
namespace PELTELOR.ElreVia.DeviceEditorKNX {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Common;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceEditorKNX.Forms;
    using Guid = System.Guid;

    /// <summary>
    /// Connector-Editorpage to edit communication objects of the knx-connector
    /// </summary>
    public class CommunicationObjectPage : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance2, IEditorPageAppearance {
        /// <summary>
        /// The page starts hidden. A reload requested while hidden is postponed until `IsHidden` is
        /// set to false.
        /// </summary>
        bool _bIsHidden = true;
        IConnectorEditorFrame _parentFrame;
        CommunicationObjectModel _model;
        /// <summary>
        /// Set by add, edit and delete through `SetProjectChange`. It gates both `Save` and the
        /// save that runs before an export.
        /// </summary>
        bool _bChange = false;
        /// <summary>
        /// Set when the frame reports a parameter change and cleared when the deferred `Reload`
        /// runs.
        /// </summary>
        bool _bReload = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public CommunicationObjectPage() {
            this.InitializeComponent();
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();
        }

        public IConnectorEditorFrame ConnectorEditorFrame {
            get { return _parentFrame; }
            // A non-null frame is stored and subscribed to. Assigning null only detaches the
            // handler; the stored frame reference stays in place.
            set {
                if(value == null) {
                    if(_parentFrame != null)
                        _parentFrame.ParameterChanged -= _ehParameterChanged;
                } else {
                    _parentFrame = value;
                    _parentFrame.ParameterChanged += _ehParameterChanged;
                }
            }
        }

        public int ConnectorId { get; set; }

        internal KNXEditor Editor { get; set; }
        #region IEditorPage Member

        /// <summary>
        /// Return the Control.
        /// </summary>
        public Control Control {
            get { return this; }
        }

        /// <summary>
        /// Return an Icon for PageName
        /// </summary>
        public System.Drawing.Icon Icon {
            get { return null; }
        }

        /// <summary>
        /// Return the Name of this page in the EditorFrameForm
        /// </summary>
        public string PageName {
            get { return Resources.Strings.KNXCommunicationObjectPageName; }
        }

        /// <summary>
        /// Return the identifier of this page
        /// </summary>
        public string PageIdentifier {
            get { return "KNXCommuncationObjectsPage"; }
        }

        /// <summary>
        /// Return/Set if the page is hidden or displayed in the EditorFrameForm
        /// </summary>
        public bool IsHidden {
            get { return _bIsHidden; }
            set {
                _bIsHidden = value;
                // Reloading only on the hidden-to-shown transition avoids rebuilding the table for
                // every parameter change while the page is not visible.
                if(!_bIsHidden && _bReload) {
                    _bReload = false;
                    Reload();
                }
            }
        }

        /// <summary>
        /// Returns HasOnlineMode
        /// </summary>
        public bool HasOnlineMode { get { return false; } }

        /// <summary>
        /// Recreate the model and load the communication objects of the configuration
        /// </summary>
        public void Reload() {
            // A new model is created each time. Its constructor adds the five columns, and binding
            // it to `_treetable` replaces the previous model before the rows are filled.
            _model = new CommunicationObjectModel(_treetable);
            _treetable.Model = _model;
            RefreshModel();
        }

        private void _ehParameterChanged(object sender, DeviceObject.ParameterChangedEventArgs e) {
            _bReload = true;
        }

        /// <summary>
        /// Clears all rows, adds one node per entry in the configuration, then fits the column
        /// widths and updates the button states. `_model` is only assigned in `Reload`, so `Reload`
        /// must have run before this method is called.
        /// </summary>
        internal void RefreshModel() {
            _model.ClearAll();
            foreach(var item in Editor.Config.CommunicationObjecs) {
                CommunicationObjectNode node = new CommunicationObjectNode(item.Value);
                _model.AddNode(node);
            }
            _model.AdjustColumnWidths();
            DoControls();
        }
        /// <summary>
        /// Save the changed configuration to the connector
        /// </summary>
        public void Save(bool bCommit) {
            // Writes only on commit and only after an add, edit or delete. A failed save is
            // reported to the user through the message service.
            if(bCommit && _bChange) {
                try {
                    // A null connector means nothing is written and no message is shown.
                    var connector = _parentFrame.GetConnector(ConnectorId, true);
                    if(connector != null)
                        Editor.Config.SaveConfiguration(connector);
                } catch (Exception ex) {
                    APEnvironment.MessageService.Error(ex.Message);
                }
            }
        }
        #endregion

        /// <summary>
        /// The dialog receives the whole configuration. On OK, the new object is stored under its
        /// own channel number and the table is rebuilt from the configuration.
        /// </summary>
        private void _btAddPDO_Click(object sender, EventArgs e) {
            CommunicationObjectForm form = new CommunicationObjectForm();
            form.SetConfig(Editor.Config);
            if(form.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK) {
                // update table
                CommunicationObject comObj = form.GetFormData();
                // The change flag is set before the object is added. If the add throws, the page
                // still counts as changed.
                SetProjectChange();
                Editor.Config.CommunicationObjecs.Add(comObj.ChannelNumber, comObj);
                RefreshModel();
            }


        }

        /// <summary>
        /// Only the first selected row is edited, even when several rows are selected.
        /// </summary>
        void _btEdit_Click(object sender, EventArgs e) {
            var selectedNodes = GetSelectedNodes;
            if(selectedNodes.Count > 0) {
                CommunicationObjectForm form = new CommunicationObjectForm();
                // The old channel number is captured before the dialog opens, because the user may
                // change it there. Editing channel 3 to 5 removes key 3 and stores the object
                // under key 5. An unchanged number removes the key and then stores it again.
                UInt32 oldchannelNum = selectedNodes[0].CommObject.ChannelNumber;
                form.SetFormData(selectedNodes[0].CommObject, Editor.Config);
                if(form.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK) {
                    var comObj = form.GetFormData();
                    SetProjectChange();
                    Editor.Config.CommunicationObjecs.Remove(oldchannelNum);
                    Editor.Config.CommunicationObjecs[comObj.ChannelNumber] = comObj;
                    RefreshModel();
                }
            }
        }
        
        /// <summary>
        /// Marks the page as changed and calls `GetConnector` with the same `true` flag that `Save`
        /// uses, discarding the result. This call uses the editor's frame and connector id, not
        /// this page's `_parentFrame` and `ConnectorId`.
        /// </summary>
        private void SetProjectChange() {
            _bChange = true;
            Editor.ConnectorEditorFrame.GetConnector(Editor.ConnectorId, true);
        }

        /// <summary>
        /// Double-clicking reuses the edit handler, so it also edits only the first selected row.
        /// </summary>
        private void _treetable_DoubleClick(object sender, EventArgs e) {
            _btEdit_Click(sender, e);
        }

        /// <summary>
        /// Nothing happens without a selection or if the user answers anything but Yes. The prompt
        /// defaults to Yes and is identified by the key "DeleteCommObjects".
        /// </summary>
        private void _btDelete_Click(object sender, EventArgs e) {
            var selectedNodes = GetSelectedNodes;
            if(selectedNodes.Count > 0 &&
                APEnvironment.MessageService.Prompt(Resources.Strings.DeleteCommObjects, Core.PromptChoice.YesNo, Core.PromptResult.Yes, "DeleteCommObjects") == Core.PromptResult.Yes) {

                // Rows are removed one by one from both the configuration and the model instead of
                // being rebuilt. `RemoveNode` looks up each node's current index, so earlier
                // removals do not shift later ones wrongly.
                foreach(var comNode in selectedNodes) {
                    Editor.Config.CommunicationObjecs.Remove(comNode.CommObject.ChannelNumber);
                    _model.RemoveNode(comNode);
                }
                SetProjectChange();
                DoControls();
            }
        }

		/// <summary>
		/// `ETSExport` reads the stored connector configuration, not this page's in-memory state.
		/// Pending changes are therefore saved first, or they would be missing from the file.
		/// </summary>
		private void _btExport_Click(object sender, EventArgs e) {
			if(_bChange)
				Editor.ConnectorEditorFrame.Editor.Save(true);

			var device = Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);

			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.DefaultExt = ".xml";
			saveFileDialog.Filter = "xml files (*.xml)|*.xml";
			saveFileDialog.FileName = device.MetaObject.Name;

			if(saveFileDialog.ShowDialog() == DialogResult.OK) {
				ETSExport export = new ETSExport();
				// `false` selects indented output, unlike the command's batch path, which passes
				// "true". The boolean result is not checked here, because `Export` reports its own
				// errors.
				export.Export(saveFileDialog.FileName, false, device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
			}

		}
        #region "Buttons/Selection"
        private void _treetable_SelectionChanged(object sender, EventArgs e) {
            DoControls();
        }
        /// <summary>
        /// Export is enabled whenever the configuration holds at least one object, independent of
        /// the selection. Edit and delete need at least one selected row.
        /// </summary>
        private void DoControls() {
            int selectedCount = GetSelectedNodes.Count;
            bool selected = selectedCount > 0;
            _btAddPDO.Enabled = (selectedCount < Editor.Config.MaxCommunicationObjects);
            _btDelete.Enabled = selected;
            _btEdit.Enabled = selected;
			_btExport.Enabled = (Editor.Config.CommunicationObjecs.Count > 0);
        }

        /// <summary>
        /// Builds a new list on every read, so callers read it once and reuse the result. The `as`
        /// cast adds null for any selected model node that is not a `CommunicationObjectNode`.
        /// </summary>
        private IList<CommunicationObjectNode> GetSelectedNodes {
            get {
                var result = new Utilities.LList<CommunicationObjectNode>();
                foreach(TreeTableViewNode treeNode in _treetable.SelectedNodes) {
                    result.Add(_treetable.GetModelNode(treeNode) as CommunicationObjectNode);
                }
                return result;
            }
        }
        #endregion
        private void _treetable_KeyUp(object sender, KeyEventArgs e) {
            // The key is ignored while the delete button is disabled, that is, with no selection.
            // The confirmation prompt still appears.
            if(_btDelete.Enabled && e.KeyCode == Keys.Delete) {
                _btDelete_Click(sender, new EventArgs());
            }
        }

		#region Member

		/// <summary>
		/// Creates the toolbar with its four buttons and a multi-select tree table, then wires the
		/// click, selection, double-click and key handlers. Texts, images and layout come from the
		/// form's resources.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommunicationObjectPage));
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._btAddPDO = new System.Windows.Forms.ToolStripButton();
			this._btEdit = new System.Windows.Forms.ToolStripButton();
			this._btDelete = new System.Windows.Forms.ToolStripButton();
			this._btExport = new System.Windows.Forms.ToolStripButton();
			this._treetable = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _toolStrip
			// 
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btAddPDO,
            this._btEdit,
            this._btDelete,
			this._btExport});
			this._toolStrip.Name = "_toolStrip";
			this._toolStrip.TabStop = true;
			// 
			// _btAddPDO
			// 
			resources.ApplyResources(this._btAddPDO, "_btAddPDO");
			this._btAddPDO.Name = "_btAddPDO";
			this._btAddPDO.Click += new System.EventHandler(this._btAddPDO_Click);
			// 
			// _btEdit
			// 
			resources.ApplyResources(this._btEdit, "_btEdit");
			this._btEdit.Name = "_btEdit";
			this._btEdit.Click += new System.EventHandler(this._btEdit_Click);
			// 
			// _btDelete
			// 
			resources.ApplyResources(this._btDelete, "_btDelete");
			this._btDelete.Name = "_btDelete";
			this._btDelete.Click += new System.EventHandler(this._btDelete_Click);
			// 
			// _btExport
			// 
			this._btExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this._btExport, "_btExport");
			this._btExport.Name = "_btExport";
			this._btExport.Click += new EventHandler(this._btExport_Click);
			// 
			// _treetable
			// 
			this._treetable.AllowColumnReorder = false;
			this._treetable.AutoRestoreSelection = false;
			this._treetable.BackColor = System.Drawing.SystemColors.Window;
			this._treetable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._treetable, "_treetable");
			this._treetable.DoNotShrinkColumnsAutomatically = true;
			this._treetable.ForceFocusOnClick = false;
			this._treetable.GridLines = true;
			this._treetable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treetable.HideSelection = false;
			this._treetable.ImmediateEdit = true;
			this._treetable.Indent = 20;
			this._treetable.KeepColumnWidthsAdjusted = false;
			this._treetable.Model = null;
			this._treetable.MultiSelect = true;
			this._treetable.Name = "_treetable";
			this._treetable.NoSearchStrings = false;
			this._treetable.OnlyWhenFocused = false;
			this._treetable.OpenEditOnDblClk = true;
			this._treetable.ReadOnly = false;
			this._treetable.Scrollable = true;
			this._treetable.ShowLines = false;
			this._treetable.ShowPlusMinus = false;
			this._treetable.ShowRootLines = false;
			this._treetable.ToggleOnDblClk = false;
			this._treetable.SelectionChanged += new System.EventHandler(this._treetable_SelectionChanged);
			this._treetable.DoubleClick += new System.EventHandler(this._treetable_DoubleClick);
			this._treetable.KeyUp += new System.Windows.Forms.KeyEventHandler(this._treetable_KeyUp);
			// 
			// CommunicationObjectPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._treetable);
			this.Controls.Add(this._toolStrip);
			this.Name = "CommunicationObjectPage";
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}


        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the resources of the page
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#endregion Member

		#region Controls

		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _btEdit;
		private System.Windows.Forms.ToolStripButton _btDelete;
		private TreeTableView _treetable;
		private ToolStripButton _btAddPDO;
		private ToolStripButton _btExport;

		#endregion Controls
	}
    /// <summary>
    /// Table model for the page. Every communication object is a root node, so the list is flat,
    /// and it has five text columns.
    /// </summary>
    class CommunicationObjectModel : AbstractTreeTableModel {
        public CommunicationObjectModel(TreeTableView view) {
            View = view;
            this.UnderlyingModel.AddColumn(DeviceEditorKNX.Resources.Strings.ColumnChannelNumber, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            this.UnderlyingModel.AddColumn(DeviceEditorKNX.Resources.Strings.ColumneGroupObjectName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            this.UnderlyingModel.AddColumn(DeviceEditorKNX.Resources.Strings.ColumnGroupObjectFunction, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            this.UnderlyingModel.AddColumn(DeviceEditorKNX.Resources.Strings.ColumnType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox);
            this.UnderlyingModel.AddColumn(DeviceEditorKNX.Resources.Strings.ColumnDPT, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox);
        }

        public TreeTableView View { get; private set; }

        /// <summary>
        /// `EndUpdate` is in `finally` so the view is not left suspended if adding fails.
        /// `RefreshModel` calls this once per object, so each row is its own update batch.
        /// </summary>
        public CommunicationObjectNode AddNode(CommunicationObjectNode node) {

            try {
                View.BeginUpdate();
                this.UnderlyingModel.AddRootNode(node);
            } finally {
                View.EndUpdate();
            }
            return node;
        }

        public void RaiseChanged(CommunicationObjectNode node) {
            try {
                if(node == null) {
                    throw new ArgumentNullException("node");
                }
                // The index is taken from the node's parent if it has one, otherwise from the
                // model's root sentinel.
                int index = node.Parent != null ? node.Parent.GetIndex(node) : this.UnderlyingModel.Sentinel.GetIndex(node);
                base.RaiseChanged(new TreeTableModelEventArgs(node, index, node));
            } catch {
            }
        }


        /// <summary>
        /// A null node throws `ArgumentNullException`. The index is found the same way as in
        /// `RaiseChanged`, but removal always goes through `RemoveRootNode`, which matches this
        /// model's flat list of root nodes.
        /// </summary>
        public void RemoveNode(CommunicationObjectNode node) {
            if(node == null) {
                throw new ArgumentNullException("node");
            }
            int index = node.Parent != null ? node.Parent.GetIndex(node) : this.UnderlyingModel.Sentinel.GetIndex(node);
            this.UnderlyingModel.RemoveRootNode(index);
        }

        /// <summary>
        /// Fits every column, in order, to its content.
        /// </summary>
        internal void AdjustColumnWidths() {
            for(int i = 0; i < View.Columns.Count; i++) {
                View.AdjustColumnWidth(i, true);
            }
        }

        /// <summary>
        /// Removes all rows but keeps the columns, so `RefreshModel` can refill the same model.
        /// </summary>
        public void ClearAll() {
            this.UnderlyingModel.ClearRootNodes();
        }

    }
}
