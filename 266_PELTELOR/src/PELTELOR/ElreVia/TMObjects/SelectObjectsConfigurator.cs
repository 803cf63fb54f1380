/*
 * Lets the user build a list of object paths for a test action and keeps it in the action's
 * configuration as a count entry "NumObjects" plus one entry per index, named by
 * SelectObjectsTestcase.NthObjectPath. Reload loads the stored list into a SelectObjectsModel
 * shown in the tree table view, the buttons edit that model directly, and SaveAndValidate writes
 * the model's paths back. Every edit, selection change and text change ends in
 * UpdateControlStates, which enables the buttons from the model, selection, text and primary
 * project. Outside design mode the page subscribes to the engine's PrimaryProjectSwitched event
 * when built and unsubscribes when its window handle is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMObjects 
{
    /// <summary>
    /// Configurator for SelectObjectsTestcase.
    /// </summary>
    internal class SelectObjectsConfigurator : ConfigurationPageBase 
    {
        private Button _btnClear;
        private Button _btnAddSelectionFromNavigator;
        private Label label1;
        private Button _btnRemove;
        private TextBox _tbObjectPath;
        private Label label2;
        private GroupBox groupBox1;
        private Button _btnAdd;
        /// <summary>
        /// Holds the working list; its Model stays null until Reload sets it, which is why
        /// UpdateControlStates checks Model for null.
        /// </summary>
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvSelection;
        private Button _cloneButton; 
        private IContainer components;
        private TableLayoutPanel _tableLayoutPanel;
        private FlowLayoutPanel _flowLayoutPanel;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SelectObjectsConfigurator() 
        {
            Initialize();
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="action">The action</param>
        public SelectObjectsConfigurator(ITestAction action) : base(action) 
        {
            Initialize();
        }

        /// <summary>
        /// Handle for the window destroyed
        /// </summary>
        /// <param name="e">eventsargs</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            if( !DesignMode )
            {
                // Removes the handler added in Initialize under the same DesignMode condition, so
                // the engine's event no longer reaches this page after its window is gone.
                APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
            }
        }

        /// <summary>
        /// Function that is called by the engine when the current project is switched
        /// </summary>
        /// <param name="oldProject">the old primary project with all its functions being called in the process</param>
        /// <param name="newProject">the new primary project with all its functions being called in the process</param>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // The navigator button's enabled state depends on whether a primary project exists, so
            // a project switch must re-evaluate it.
            UpdateControlStates();
        }
        
        /// <summary>
        /// Initialization of instance.
        /// </summary>
        private void Initialize()
        {
            InitializeComponent();
            if( !DesignMode )
            {
                // Paired with the removal in OnHandleDestroyed; both run only at run time.
                APEnvironment.Engine.Projects.PrimaryProjectSwitched +=  OnPrimaryProjectSwitched;
            }
        }

        /// <summary>
        /// Reloads the configurator controls.
        /// </summary>
        public override void Reload()
        {
            // A new model built from the stored paths replaces whatever the view held, so unsaved
            // edits are discarded.
            _ttvSelection.Model = new SelectObjectsModel(SelectedObjects);
            UpdateControlStates();
        }

        /// <summary>
        /// Saves the state of the controls to the configuration.
        /// </summary>
        /// <param name="stMessage"></param>
        /// <param name="failedControl"></param>
        /// <returns></returns>
        public override bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl) 
        {
            // No path is checked, so this always succeeds; an empty list is saved with NumObjects
            // set to "0".
            SelectedObjects = Model.ObjectPaths;
            stMessage = null;
            failedControl = null;
            return true;
        }

        /// <summary>
        /// Returns the control to show in the configuration tab control.
        /// </summary>
        /// <returns>The control</returns>
        public override System.Windows.Forms.Control Control 
        {
            get 
            {
                return this;
            }
        }

        /// <summary>
        /// Add an object path to list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _btnAdd_Click(object sender, EventArgs e) 
        {
            // The text is added as typed, without trimming, even though the enable check in
            // UpdateControlStates trims it.
            Model.AddObjectPathNode(_tbObjectPath.Text);
            UpdateControlStates();
        }
        
        /// <summary>
        /// Add selected objects from navigator to list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _btnAddSelectionFromNavigator_Click(object sender, EventArgs e) 
        {
            //add paths only if there is a primary project
            if( APEnvironment.Engine.Projects.PrimaryProject != null )
            {
                // Each selected navigator node is added as its full path; duplicates already in
                // the list are not filtered here.
                foreach (ISVNode node in APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes) 
                {
                    Model.AddObjectPathNode(Utilities.GetSVNodeFullPath(node));
                }
            }
            UpdateControlStates();
        }

        /// <summary>
        /// Remove selected entries from list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _btnRemove_Click(object sender, EventArgs e) 
        {
            //use temp array because direct iteration forbids removing of items
            ITreeTableNode[] tempNodeArr = new ITreeTableNode[_ttvSelection.SelectedNodes.Count];
            for (int i = 0; i < _ttvSelection.SelectedNodes.Count; i++)
            {
                // Selected view nodes are mapped to model nodes before any removal, since removing
                // changes the SelectedNodes collection being indexed.
                tempNodeArr[i] = _ttvSelection.GetModelNode(_ttvSelection.SelectedNodes[i]);
            }

            foreach (ITreeTableNode node in tempNodeArr) 
            {
                Model.Remove(node);
            }

            UpdateControlStates();
        }

        /// <summary>
        /// Clear the list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _btnClear_Click(object sender, EventArgs e) 
        {
            Model.Clear();
            UpdateControlStates();
        }

        /// <summary>
        /// Updates the state of the controls.
        /// </summary>
        private void UpdateControlStates() 
        {
            // Example: with a model loaded and the text "  ", Trim leaves length 0, so Add stays
            // disabled.
            _btnAdd.Enabled = Model != null && _tbObjectPath.Text.Trim().Length > 0;
            _btnAddSelectionFromNavigator.Enabled = Model != null && APEnvironment.Engine.Projects.PrimaryProject != null;
            _btnRemove.Enabled = Model != null && _ttvSelection.SelectedNodes.Count > 0;
            _btnClear.Enabled = Model != null && _ttvSelection.Nodes.Count > 0;
            if (Model != null) 
            {
                // Column 0 is refitted after each change so new or removed paths keep the column
                // sized to its content.
                _ttvSelection.AdjustColumnWidth(0, false);  //adjust width when items are added or removed
            }
        }

        /// <summary>
        /// Gets the model of the contained tree table view.
        /// </summary>
        private SelectObjectsModel Model 
        {
            get 
            {
                // The cast assumes Reload set a SelectObjectsModel; before that this returns null.
                return (SelectObjectsModel)_ttvSelection.Model;
            }
        }

        /// <summary>
        /// Gets or sets the selected objects.
        /// </summary>
        private string[] SelectedObjects
        {
            get 
            {
                int count;
                // If the stored count does not parse, TryParse leaves count at 0 and the getter
                // returns an empty array.
                Int32.TryParse(GetConfigEntry("NumObjects").Value, out count);
                string[] objects = new string[count];

                for (int i = 0; i < count; i++) 
                {
                    // Only indices below count are read, so entries beyond it are ignored.
                    objects[i] = GetConfigEntry(SelectObjectsTestcase.NthObjectPath(i)).Value;
                }

                return objects;
            }
            set 
            {
                Debug.Assert(value != null);
                // Example: saving three paths writes NumObjects "3" and the entries for indices 0,
                // 1 and 2; higher-indexed entries from a longer earlier list are left in place but
                // never read back because the getter stops at the count.
                GetConfigEntry("NumObjects").Value = value.Length.ToString();
                for (int i = 0; i < value.Length; i++) 
                {
                    GetConfigEntry(SelectObjectsTestcase.NthObjectPath(i)).Value = value[i];
                }
            }
        }

        /// <summary>
        /// Remove's enabled state follows the selection, so it is refreshed here.
        /// </summary>
        private void _ttvSelection_SelectionChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Add's enabled state follows the typed text, so it is refreshed on each change.
        /// </summary>
        private void _tbObjectPath_TextChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void _cloneButton_Click(object sender, EventArgs e)
        {
            //TreeTableViewNodesCollection can't be changed while enumerating
            //So copy the collection first
            //Also copy the content
            SelectedTreeTableViewNodeCollection selectedNodesProxy = _ttvSelection.SelectedNodes;
            // Paths are copied out first so adding nodes cannot disturb the selection being read;
            // each selected path is then added again, giving duplicate entries.
            string[] pathArray = new string[selectedNodesProxy.Count];
            for (int i = 0; i < selectedNodesProxy.Count; i++)
            {
                ITreeTableNode modelNode = _ttvSelection.GetModelNode(selectedNodesProxy[i]);
                // The cast assumes every model node in this view is a SelectObjectsNode.
                pathArray[i] = ((SelectObjectsNode)modelNode).ObjectPath;
            }

            try 
            {
                // BeginUpdate batches the view refresh for all added nodes; the finally block
                // makes sure EndUpdate runs even if an add throws.
                _ttvSelection.BeginUpdate();
                foreach (string path in pathArray)
                {
                    Model.AddObjectPathNode(path);
                }
            } 
            finally 
            {
                _ttvSelection.EndUpdate();
            }
            UpdateControlStates();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectObjectsConfigurator));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._btnAdd = new System.Windows.Forms.Button();
            this._tbObjectPath = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._btnAddSelectionFromNavigator = new System.Windows.Forms.Button();
            this._btnClear = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this._btnRemove = new System.Windows.Forms.Button();
            this._ttvSelection = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._cloneButton = new System.Windows.Forms.Button();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.groupBox1.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            this._flowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._btnAdd);
            this.groupBox1.Controls.Add(this._tbObjectPath);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._btnAddSelectionFromNavigator);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _btnAdd
            // 
            resources.ApplyResources(this._btnAdd, "_btnAdd");
            this._btnAdd.Name = "_btnAdd";
            this._btnAdd.UseVisualStyleBackColor = true;
            this._btnAdd.Click += new System.EventHandler(this._btnAdd_Click);
            // 
            // _tbObjectPath
            // 
            resources.ApplyResources(this._tbObjectPath, "_tbObjectPath");
            this._tbObjectPath.Name = "_tbObjectPath";
            this._tbObjectPath.TextChanged += new System.EventHandler(this._tbObjectPath_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _btnAddSelectionFromNavigator
            // 
            resources.ApplyResources(this._btnAddSelectionFromNavigator, "_btnAddSelectionFromNavigator");
            this._btnAddSelectionFromNavigator.Image = global::PELTELOR.ElreVia.TMObjects.Strings.SelectedObject;
            this._btnAddSelectionFromNavigator.Name = "_btnAddSelectionFromNavigator";
            this._btnAddSelectionFromNavigator.UseVisualStyleBackColor = true;
            this._btnAddSelectionFromNavigator.Click += new System.EventHandler(this._btnAddSelectionFromNavigator_Click);
            // 
            // _btnClear
            // 
            resources.ApplyResources(this._btnClear, "_btnClear");
            this._btnClear.Name = "_btnClear";
            this._btnClear.UseVisualStyleBackColor = true;
            this._btnClear.Click += new System.EventHandler(this._btnClear_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _btnRemove
            // 
            resources.ApplyResources(this._btnRemove, "_btnRemove");
            this._btnRemove.Name = "_btnRemove";
            this._btnRemove.UseVisualStyleBackColor = true;
            this._btnRemove.Click += new System.EventHandler(this._btnRemove_Click);
            // 
            // _ttvSelection
            // 
            this._ttvSelection.AllowColumnReorder = false;
            this._ttvSelection.AutoRestoreSelection = false;
            resources.ApplyResources(this._ttvSelection, "_ttvSelection");
            this._ttvSelection.BackColor = System.Drawing.SystemColors.Window;
            this._ttvSelection.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvSelection.DoNotShrinkColumnsAutomatically = false;
            this._ttvSelection.ForceFocusOnClick = false;
            this._ttvSelection.GridLines = false;
            this._ttvSelection.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ttvSelection.ImmediateEdit = true;
            this._ttvSelection.Indent = 20;
            this._ttvSelection.KeepColumnWidthsAdjusted = true;
            this._ttvSelection.Model = null;
            this._ttvSelection.MultiSelect = true;
            this._ttvSelection.Name = "_ttvSelection";
            this._ttvSelection.NoSearchStrings = false;
            this._ttvSelection.OpenEditOnDblClk = true;
            this._ttvSelection.ReadOnly = false;
            this._ttvSelection.Scrollable = true;
            this._ttvSelection.ShowLines = true;
            this._ttvSelection.ShowPlusMinus = false;
            this._ttvSelection.ShowRootLines = false;
            this._ttvSelection.ToggleOnDblClk = false;
            this._ttvSelection.SelectionChanged += new System.EventHandler(this._ttvSelection_SelectionChanged);
            // 
            // _cloneButton
            // 
            resources.ApplyResources(this._cloneButton, "_cloneButton");
            this._cloneButton.Name = "_cloneButton";
            this._cloneButton.UseVisualStyleBackColor = true;
            this._cloneButton.Click += new System.EventHandler(this._cloneButton_Click);
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this.groupBox1, 0, 0);
            this._tableLayoutPanel.Controls.Add(this.label1, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._ttvSelection, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._flowLayoutPanel, 0, 3);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _flowLayoutPanel
            // 
            resources.ApplyResources(this._flowLayoutPanel, "_flowLayoutPanel");
            this._flowLayoutPanel.Controls.Add(this._btnClear);
            this._flowLayoutPanel.Controls.Add(this._btnRemove);
            this._flowLayoutPanel.Controls.Add(this._cloneButton);
            this._flowLayoutPanel.Name = "_flowLayoutPanel";
            // 
            // SelectObjectsConfigurator
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "SelectObjectsConfigurator";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this._flowLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
