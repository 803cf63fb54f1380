/*
 * Two WinForms configuration pages edit a test action's settings: one configures creating a new
 * object from a chosen factory, the other configures moving a list of objects under a new parent.
 * Each page wraps the action in a keyed data-access object. Reload copies stored values into the
 * controls, and Save writes the control values back under fixed key names. Validate asks the
 * action, or a static fallback, for configuration messages and routes each message to the control
 * that owns that key. Both pages call SaveAndValidate whenever one of their input controls raises
 * Validating, so stored data and error icons follow the user's edits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Plugins;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Storage.Xml;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.Controls.EventExtensions;

namespace PELTELOR.ElreVia.TestDriverObjects.ConfigPages
{
    /// <summary>
    /// Page for the add-new-object action, which stores an object name, an optional parent path, a
    /// factory type name and a list of creation parameters. The factory list is a tree view. The
    /// selected factory's wizard page is shown in the right splitter panel, and the name box is
    /// kept in sync with that wizard page's own name control.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_objects_addnewobject.htm")]
    public class AddNewObjectPage : UserControl, ITestCaseConfiguratorPage2
    {
        /// <summary>
        /// Object picker for the parent path, created through the component manager, so it is added
        /// to the layout in the constructor.
        /// </summary>
        private readonly ISelectObjectControl _selectObjectControl;

        #region ITestCaseConfiguratorPage Members

        public string PageName
        {
            // Returns null rather than a title for this page.
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// The _reloading flag is true only inside the try block. A selection change made while
        /// reloading therefore also pushes the stored creation parameters into the factory's wizard
        /// page. The finally block clears the flag even if reading or selecting throws.
        /// </summary>
        public void Reload()
        {
            try
            {
                _reloading = true;

                _generalObjectNameTextBox.Text = _dataAccess.ReadString("ObjectName", string.Empty);
                _selectObjectControl.ObjectPath = _dataAccess.ReadString("ObjectParent", string.Empty);
                string factoryName = _dataAccess.ReadString("FactoryName", string.Empty);

                // Selects the first top-level tree node whose factory type full name equals the
                // stored FactoryName; only the top level of the tree is searched.
                bool found = false;
                foreach (TreeTableViewNode node in _objectTypeTreeTableView.Nodes)
                {
                    if (((ObjectFactoryNode)_objectTypeTreeTableView.GetModelNode(node)).Factory.GetType().FullName == factoryName)
                    {
                        node.Selected = true;
                        found = true;
                        break;
                    }
                }

                // With no match, the stored factory is reported on the tree as unavailable and no
                // node is selected by this loop.
                if (!found)
                {
                    _errorProvider.SetError(_objectTypeTreeTableView, string.Format(Strings.Error_ObjectFactoryNotAvailable_Pattern, factoryName));
                }
            }
            finally
            {
                _reloading = false;
            }

            // For an action with no stored configuration yet, writes the current control values
            // first so that validation sees real keys and not an empty set.
            if (_action.Configuration.Count == 0)
            {
                Save();
            }
            string message;
            Control failedControl;
            // Runs only to refresh the error icons; the result and message are discarded.
            Validate(out message, out failedControl);
        }

        /// <summary>
        /// Saves before validating because validation reads the stored configuration, not the
        /// controls.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            Save();
            return Validate(out stMessage, out failedControl);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard commands are offered, so ExecuteStandardCommand below is not expected to
            // be reached.
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException("Not supported");
        }

        #endregion

        /// <summary>
        /// The data access must exist before the picker's Validating handler can fire, since that
        /// handler saves through it.
        /// </summary>
        public AddNewObjectPage(ITestAction action)
        {
            InitializeComponent();

            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(_action);
            _selectObjectControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
            _selectObjectControl.AllowedObjectCallback = ObjectValidators.IsParentObject;
            _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            // Places the picker in column 1, row 1 of the general table, beside the parent label.
            _generalTableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 1);

            _objectTypeTreeTableView.Model = new ObjectFactoriesModel();
            _toolTip.SetToolTip(_generalObjectNameTextBox, Strings.ToolTip_ParentObject);
            _toolTip.SetToolTip(_objectTypeTreeTableView, Strings.ToolTip_ObjectFactoryTree);
            // Negative padding draws the error icon 20 pixels inside the control's edge instead of
            // outside it.
            _errorProvider.SetIconPadding(_generalObjectNameTextBox, -20);
            _errorProvider.SetIconPadding(_objectTypeTreeTableView, -20);

            _selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
        }

        /// <summary>
        /// Returns the model node of the first selected tree node, or null when nothing is
        /// selected; the tree is single-select.
        /// </summary>
        private ObjectFactoryNode SelectedNodeIf
        {
            get { return (_objectTypeTreeTableView.SelectedNodes.Count > 0) ? (ObjectFactoryNode)_objectTypeTreeTableView.GetModelNode(_objectTypeTreeTableView.SelectedNodes[0]) : null; }
        }

        /// <summary>
        /// Name control of the currently shown wizard page, kept so its TextChanged handler can be
        /// detached when the selection changes.
        /// </summary>
        Control _nameControl;
        /// <summary>
        /// Last factory base name written into the name box automatically, used to tell an
        /// untouched default from a name the user typed.
        /// </summary>
        string _previousObjectBaseName;
        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;
        private bool _reloading;

        /// <summary>
        /// Parameters are stored as a count under NumParameters plus one string per index under
        /// Parameter_0, Parameter_1 and so on. The getter reads them back in order, using an empty
        /// string for any missing entry. The setter writes the count and every element.
        /// </summary>
        private string[] CreationParameters
        {
            get
            {
                int count = _dataAccess.ReadInt("NumParameters", 0);
                var parameters = new string[count];
                for (int i = 0; i < count; ++i)
                {
                    parameters[i] = _dataAccess.ReadString(string.Format("Parameter_{0}", i), "");
                }
                return parameters;
            }
            set
            {
                _dataAccess.UpdateInt("NumParameters", value.Length);
                for (int i = 0; i < value.Length; ++i)
                {
                    _dataAccess.UpdateString(string.Format("Parameter_{0}", i), value[i]);
                }
            }
        }

        /// <summary>
        /// Detaches the old name control first; otherwise the previous wizard page would keep
        /// overwriting the name box.
        /// </summary>
        private void _objectTypeTreeTableView_SelectionChanged(object sender, EventArgs e)
        {
            if (_nameControl != null)
            {
                _nameControl.TextChanged -= NameControl_TextChanged;
                _nameControl = null;
            }
            _errorProvider.SetError(_objectTypeTreeTableView, null);
            // Removes the previous wizard page before a new one may be added.
            _objectTypeSplitter.Panel2.Controls.Clear();
            if (_objectTypeTreeTableView.SelectedNodes.Count > 0)
            {
                var selectedNode = SelectedNodeIf;
                // Replaces the name only when it is blank or still the previous automatic default.
                // Example: the box shows "Motor" from the last factory and the user selects a
                // factory whose base name is "Valve", so the box becomes "Valve". If the user had
                // typed "Motor1", it stays.
                if (string.IsNullOrWhiteSpace(_generalObjectNameTextBox.Text) ||
                    _generalObjectNameTextBox.Text == _previousObjectBaseName)
                {
                    _generalObjectNameTextBox.Text = selectedNode.Factory.ObjectBaseName;
                    _previousObjectBaseName = selectedNode.Factory.ObjectBaseName;
                }
                // Factories marked NameControlOnly have no wizard page, so the right panel stays
                // empty and no parameters are assigned.
                if (!selectedNode.NameControlOnly)
                {
                    selectedNode.WizardPage.Dock = DockStyle.Fill;
                    var wizardPageUserControl = selectedNode.WizardPage as UserControl;
                    if (wizardPageUserControl != null)
                    {
                        wizardPageUserControl.AutoSize = true;
                        wizardPageUserControl.AutoSizeMode = AutoSizeMode.GrowOnly;
                    }
                    var dpi = ComponentManager.Singleton.TryGetSystemInstance<IDpiAdapter>();
                    if (dpi != null)
                    {
                        dpi.AdaptControl(selectedNode.WizardPage);
                    }
                    SplitterPanel panel = _objectTypeSplitter.Panel2;
                    // The scroll minimum is the page size plus the panel padding. Example: a
                    // 300×200 page with 5 pixels of padding on every side gives 310×210, so scroll
                    // bars appear once the panel is smaller than that.
                    panel.AutoScrollMinSize = new System.Drawing.Size(
                        selectedNode.WizardPage.Size.Width + panel.Padding.Left + panel.Padding.Right,
                        selectedNode.WizardPage.Size.Height + panel.Padding.Top + panel.Padding.Bottom);
                    panel.AutoScroll = true;
                    panel.Controls.Add(selectedNode.WizardPage);

                    // Copies the shared name into the wizard page before subscribing, so this
                    // initial assignment does not trigger the handler.
                    _nameControl = selectedNode.NameControl;
                    _nameControl.Text = _generalObjectNameTextBox.Text;
                    _nameControl.TextChanged += NameControl_TextChanged;

                    if (_reloading)
                    {
                        // On failure the error is shown and the handler returns; the wizard page
                        // stays displayed with whatever values it already had.
                        try
                        {
                            ((IObjectFactory2)selectedNode.Factory).AssignBatchArgumentsToWizardPage(selectedNode.WizardPage, CreationParameters);
                        }
                        catch (Exception ex)
                        {
                            string message = string.Format(Strings.Error_AssignFactoryBatchArguments, ex.Message);
                            APEnvironment.Engine.MessageService.Error(message);
                            return;
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Both TextChanged handlers compare before assigning. The second assignment in a round
        /// trip finds equal text and stops, which prevents an endless loop between the two boxes.
        /// </summary>
        private void NameControl_TextChanged(object sender, EventArgs e)
        {
            if (_nameControl != null && _nameControl.Text != _generalObjectNameTextBox.Text)
	        {
                _generalObjectNameTextBox.Text = _nameControl.Text;
	        }
        }
        private void _generalObjectNameTextBox_TextChanged(object sender, EventArgs e)
        {
            if (_nameControl != null && _nameControl.Text != _generalObjectNameTextBox.Text)
            {
                _nameControl.Text = _generalObjectNameTextBox.Text;
            }
        }
        /// <summary>
        /// The parent key is removed rather than stored empty when no path is chosen. With no
        /// factory selected, FactoryName and the parameters keep their previous stored values.
        /// </summary>
        public void Save()
        {
            _dataAccess.UpdateString("ObjectName", _generalObjectNameTextBox.Text);
            var path = _selectObjectControl.ObjectPath;
            if (string.IsNullOrEmpty(path))
            {
                _dataAccess.Remove("ObjectParent");
            }
            else
            {
                _dataAccess.UpdateString("ObjectParent", path);
            }

            var node = SelectedNodeIf;
            if (node != null)
            {
                _dataAccess.UpdateString("FactoryName", node.Factory.GetType().FullName);

                if (node.NameControlOnly)
                {
                    CreationParameters = new string[0];
                }
                else
                {
                    // Asks the factory to turn the wizard page's current inputs into parameter
                    // strings, which are then stored through the CreationParameters setter.
                    CreationParameters = ((IObjectFactory2)node.Factory).CreateBatchArgumentsFromWizardPage(node.WizardPage);
                }
            }
        }

        public bool CanSave
        {
            get { return true; }
        }

        /// <summary>
        /// Clears both error icons, then obtains messages from the action itself if it can
        /// validate, otherwise from the static add-new-object check. ObjectName messages go to the
        /// name box. FactoryName, NumParameters and any Parameter_ key are collected on the tree.
        /// Other message names and non-configuration messages are ignored and do not cause failure.
        /// </summary>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            _errorProvider.SetError(_generalObjectNameTextBox, "");
            _errorProvider.SetError(_objectTypeTreeTableView, "");

            ICollection<IMessage> messages;
            IValidateableObject vo = _action as IValidateableObject;
            if (vo != null)
            {
                vo.Validate();
                messages = vo.ValidationMessages;
            }
            else
            {
                messages = TestActionAddNewObject.ValidateConfiguration(_action);
            }
            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            var treeTableViewErrorMessages = new List<string>();
            foreach (IMessage msg in messages)
            {
                IConfigurationMessage cm = msg as IConfigurationMessage;
                if (cm != null)
                {
                    switch (cm.Name)
                    {
                        case "ObjectName":
                            // The first mapped message fixes the returned text and control, while
                            // every message is still displayed. Example: ObjectName "required"
                            // followed by Parameter_0 "invalid" returns "required" with the name
                            // box, and the tree shows "invalid".
                            if (failedControl == null)
                            {
                                stMessage = cm.Text;
                                failedControl = _generalObjectNameTextBox;
                            }
                            _errorProvider.SetError(_generalObjectNameTextBox, cm.Text);
                            break;
                        case "FactoryName":
                        case "NumParameters":
                            if (failedControl == null)
                            {
                                stMessage = cm.Text;
                                failedControl = _objectTypeTreeTableView;
                            }
                            treeTableViewErrorMessages.Add(cm.Text);
                            break;
                        default:
                            if (cm.Name.StartsWith("Parameter_"))
                            {
                                if (failedControl == null)
                                {
                                    stMessage = cm.Text;
                                    failedControl = _objectTypeTreeTableView;
                                }
                                treeTableViewErrorMessages.Add(cm.Text);
                            }
                            break;
                    }
                }
            }

            if (treeTableViewErrorMessages.Count > 0)
            {
                // All tree-related messages are joined on newlines into the tree's single error
                // text.
                _errorProvider.SetError(_objectTypeTreeTableView, string.Join("\n", treeTableViewErrorMessages.ToArray()));
            }

            // Returns true only when no message was mapped to a control.
            return failedControl == null;
        }

        /// <summary>
        /// The outcome is discarded and e.Cancel is not set, so focus leaves normally; the call
        /// only stores the edit and refreshes the errors.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string message;
            Control failedControl;
            SaveAndValidate(out message, out failedControl);
        }

        #region Dispose and Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the error provider and tool tip created with it, so disposing it
            // releases them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddNewObjectPage));
            this._generalGroupBox = new System.Windows.Forms.GroupBox();
            this._generalTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._objectNameLabel = new System.Windows.Forms.Label();
            this._parentObjectLabel = new System.Windows.Forms.Label();
            this._generalObjectNameTextBox = new System.Windows.Forms.TextBox();
            this._objectTypeGroupBox = new System.Windows.Forms.GroupBox();
            this._objectTypeSplitter = new System.Windows.Forms.SplitContainer();
            this._objectTypeTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._generalGroupBox.SuspendLayout();
            this._generalTableLayoutPanel.SuspendLayout();
            this._objectTypeGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._objectTypeSplitter)).BeginInit();
            this._objectTypeSplitter.Panel1.SuspendLayout();
            this._objectTypeSplitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _generalGroupBox
            // 
            resources.ApplyResources(this._generalGroupBox, "_generalGroupBox");
            this._generalGroupBox.Controls.Add(this._generalTableLayoutPanel);
            this._generalGroupBox.Name = "_generalGroupBox";
            this._generalGroupBox.TabStop = false;
            // 
            // _generalTableLayoutPanel
            // 
            resources.ApplyResources(this._generalTableLayoutPanel, "_generalTableLayoutPanel");
            this._generalTableLayoutPanel.Controls.Add(this._objectNameLabel, 0, 0);
            this._generalTableLayoutPanel.Controls.Add(this._parentObjectLabel, 0, 1);
            this._generalTableLayoutPanel.Controls.Add(this._generalObjectNameTextBox, 1, 0);
            this._generalTableLayoutPanel.Name = "_generalTableLayoutPanel";
            // 
            // _objectNameLabel
            // 
            resources.ApplyResources(this._objectNameLabel, "_objectNameLabel");
            this._objectNameLabel.Name = "_objectNameLabel";
            // 
            // _parentObjectLabel
            // 
            resources.ApplyResources(this._parentObjectLabel, "_parentObjectLabel");
            this._parentObjectLabel.Name = "_parentObjectLabel";
            // 
            // _generalObjectNameTextBox
            // 
            resources.ApplyResources(this._generalObjectNameTextBox, "_generalObjectNameTextBox");
            this._generalObjectNameTextBox.Name = "_generalObjectNameTextBox";
            this._generalObjectNameTextBox.TextChanged += new System.EventHandler(this._generalObjectNameTextBox_TextChanged);
            this._generalObjectNameTextBox.Validating += OnValidating_SaveAndValidate;
            // 
            // _objectTypeGroupBox
            // 
            resources.ApplyResources(this._objectTypeGroupBox, "_objectTypeGroupBox");
            this._objectTypeGroupBox.Controls.Add(this._objectTypeSplitter);
            this._objectTypeGroupBox.Name = "_objectTypeGroupBox";
            this._objectTypeGroupBox.TabStop = false;
            // 
            // _objectTypeSplitter
            // 
            resources.ApplyResources(this._objectTypeSplitter, "_objectTypeSplitter");
            this._objectTypeSplitter.Name = "_objectTypeSplitter";
            // 
            // _objectTypeSplitter.Panel1
            // 
            this._objectTypeSplitter.Panel1.Controls.Add(this._objectTypeTreeTableView);
            // 
            // _objectTypeTreeTableView
            // 
            resources.ApplyResources(this._objectTypeTreeTableView, "_objectTypeTreeTableView");
            this._objectTypeTreeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._objectTypeTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._objectTypeTreeTableView.DoNotShrinkColumnsAutomatically = false;
            this._objectTypeTreeTableView.ForceFocusOnClick = false;
            this._objectTypeTreeTableView.GridLines = false;
            this._objectTypeTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._objectTypeTreeTableView.HideSelection = true;
            this._objectTypeTreeTableView.ImmediateEdit = false;
            this._objectTypeTreeTableView.Indent = 20;
            this._objectTypeTreeTableView.KeepColumnWidthsAdjusted = true;
            this._objectTypeTreeTableView.Model = null;
            this._objectTypeTreeTableView.MultiSelect = false;
            this._objectTypeTreeTableView.Name = "_objectTypeTreeTableView";
            this._objectTypeTreeTableView.NoSearchStrings = false;
            this._objectTypeTreeTableView.OpenEditOnDblClk = false;
            this._objectTypeTreeTableView.ReadOnly = false;
            this._objectTypeTreeTableView.Scrollable = true;
            this._objectTypeTreeTableView.ShowLines = false;
            this._objectTypeTreeTableView.ShowPlusMinus = false;
            this._objectTypeTreeTableView.ShowRootLines = false;
            this._objectTypeTreeTableView.ToggleOnDblClk = false;
            this._objectTypeTreeTableView.SelectionChanged += new System.EventHandler(this._objectTypeTreeTableView_SelectionChanged);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // AddNewObjectPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._objectTypeGroupBox);
            this.Controls.Add(this._generalGroupBox);
            this.Name = "AddNewObjectPage";
            this._generalGroupBox.ResumeLayout(false);
            this._generalGroupBox.PerformLayout();
            this._generalTableLayoutPanel.ResumeLayout(false);
            this._generalTableLayoutPanel.PerformLayout();
            this._objectTypeGroupBox.ResumeLayout(false);
            this._objectTypeSplitter.Panel1.ResumeLayout(false);
            this._objectTypeSplitter.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._objectTypeSplitter)).EndInit();
            this._objectTypeSplitter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Container that owns the error provider and tool tip for disposal.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private GroupBox _generalGroupBox;
        private GroupBox _objectTypeGroupBox;
        private ErrorProvider _errorProvider;
        private ToolTip _toolTip;
        private TableLayoutPanel _generalTableLayoutPanel;
        private SplitContainer _objectTypeSplitter;
        private Label _objectNameLabel;
        private Label _parentObjectLabel;
        private TextBox _generalObjectNameTextBox;
        /// <summary>
        /// Its model is an ObjectFactoriesModel assigned in the constructor; each node maps to an
        /// ObjectFactoryNode.
        /// </summary>
        private TreeTableView _objectTypeTreeTableView;
    }

    /// <summary>
    /// Page for the move-objects action, which stores a target parent path and an ordered list of
    /// object paths. Errors are shown through the two picker controls' own SetError methods rather
    /// than the page's error provider.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_f_test_driver_objects.htm")]
    public class MoveObjectsPage : UserControl, ITestCaseConfiguratorPage2
    {
        /// <summary>
        /// Single-object picker for the new parent, placed beside the new-parent label.
        /// </summary>
        private ISelectObjectControl _selectObjectControl;
        /// <summary>
        /// Multi-path picker for the objects to move; it also accepts typed custom paths.
        /// </summary>
        private ISelectObjectsAddCustomPathControl _selectObjectsControl;
        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;

        #region ITestCaseConfiguratorPage Members

        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Paths are stored as a count under NumObjects plus ObjectPath_0, ObjectPath_1 and so on,
        /// and are read back in index order.
        /// </summary>
        public void Reload()
        {
            _selectObjectControl.ObjectPath = _dataAccess.ReadString("ObjectParent", string.Empty);
            int count = _dataAccess.ReadInt("NumObjects", 0);
            string[] objectPaths = new string[count];
            for (int i = 0; i < count; ++i)
            {
                objectPaths[i] = _dataAccess.ReadString(string.Format("ObjectPath_{0}", i));
            }
            _selectObjectsControl.ObjectPaths = objectPaths;

            // A fresh action with no configuration gets the current control values stored before
            // validation.
            if (_action.Configuration.Count == 0)
            {
                Save();
            }
            string message;
            Control failedControl;
            Validate(out message, out failedControl);
        }

        /// <summary>
        /// Saves first because Validate checks the stored configuration, not the controls.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            Save();
            return Validate(out stMessage, out failedControl);
        }


        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException("Not supported");
        }

        #endregion

        /// <summary>
        /// objectsLabel is passed to the multi-path picker as its label text.
        /// </summary>
        public MoveObjectsPage(ITestAction action, string objectsLabel)
        {
            InitializeComponent();

            _selectObjectControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
            _selectObjectControl.AllowedObjectCallback = ObjectValidators.IsParentObject;
            _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _mainTableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);

            _selectObjectsControl = ComponentManager.Singleton.CreateInstance<ISelectObjectsAddCustomPathControl>(Guids.SelectObjectsAddCustomPathControl);
            _selectObjectsControl.ObjectsLabel = objectsLabel;
            _selectObjectsControl.Control.Dock = DockStyle.Fill;
            _selectObjectsPanel.Controls.Add(_selectObjectsControl.Control);
            _selectObjectsPanel.AutoSize = true;
            _selectObjectsPanel.Dock = DockStyle.Fill;

            _action = action;
            // The data access must exist before either Validating handler fires, since the handler
            // saves through it.
            _dataAccess = Helpers.CreateTestDataAccess(_action);

            _selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
            _selectObjectsControl.Control.Validating += OnValidating_SaveAndValidate;
        }

        /// <summary>
        /// An empty parent removes the key instead of storing an empty string.
        /// </summary>
        public void Save()
        {
            if (!string.IsNullOrEmpty(_selectObjectControl.ObjectPath))
            {
                _dataAccess.UpdateString("ObjectParent", _selectObjectControl.ObjectPath);
            }
            else
            {
                _dataAccess.Remove("ObjectParent");
            }
            string[] objectPaths = _selectObjectsControl.ObjectPaths;
            // Deletes indexed entries left over from a longer earlier list. Example: 5 stored
            // paths and 3 current ones remove ObjectPath_3 and ObjectPath_4, then write NumObjects
            // 3 and indices 0 to 2. If no count was stored, the -1 default skips the loop.
            int oldCount = _dataAccess.ReadInt("NumObjects", -1);
            if (oldCount > objectPaths.Length)
            {
                for (int i = objectPaths.Length; i < oldCount; ++i)
                {
                    _dataAccess.Remove(string.Format("ObjectPath_{0}", i));
                }
            }
            _dataAccess.UpdateInt("NumObjects", objectPaths.Length);
            for (int i = 0; i < objectPaths.Length; ++i)
            {
                _dataAccess.UpdateString(string.Format("ObjectPath_{0}", i), objectPaths[i]);
            }
        }

        public bool CanSave
        {
            get { return true; }
        }

        /// <summary>
        /// Mirrors the add-object validation. ObjectParent goes to the parent picker, NumObjects to
        /// the list picker, and ObjectPath_ messages are collected and joined for the list picker.
        /// The first mapped message decides the returned text and control.
        /// </summary>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            _selectObjectControl.SetError("");
            _selectObjectsControl.SetError("");

            ICollection<IMessage> messages;
            IValidateableObject vo = _action as IValidateableObject;
            if (vo != null)
            {
                vo.Validate();
                messages = vo.ValidationMessages;
            }
            else
            {
                messages = TestActionMoveObjects.ValidateConfiguration(_action);
            }
            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            var selectObjectsControlErrorMessages = new List<string>();
            foreach (IMessage msg in messages)
            {
                IConfigurationMessage cm = msg as IConfigurationMessage;
                if (cm != null)
                {
                    switch (cm.Name)
                    {
                        case "ObjectParent":
                            if (failedControl == null)
                            {
                                stMessage = cm.Text;
                                failedControl = _selectObjectControl.Control;
                            }
                            _selectObjectControl.SetError(cm.Text);
                            break;
                        case "NumObjects":
                            if (failedControl == null)
                            {
                                stMessage = cm.Text;
                                failedControl = _selectObjectsControl.Control;
                            }
                            // A NumObjects message set here is replaced by the joined ObjectPath_
                            // messages below if there are any.
                            _selectObjectsControl.SetError(cm.Text);
                            break;
                        default:
                            if (cm.Name.StartsWith("ObjectPath_"))
                            {
                                if (failedControl == null)
                                {
                                    stMessage = cm.Text;
                                    failedControl = _selectObjectsControl.Control;
                                }
                                selectObjectsControlErrorMessages.Add(cm.Text);
                            }
                            break;
                    }
                }
            }

            if (selectObjectsControlErrorMessages.Count > 0)
            {
                _selectObjectsControl.SetError(string.Join("\n", selectObjectsControlErrorMessages.ToArray()));
            }

            // True only when no message was routed to a control; unrecognised names do not fail
            // validation.
            return failedControl == null;
        }

        /// <summary>
        /// Result is ignored and the event is never cancelled; this only stores the edit and
        /// refreshes errors.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string message;
            Control failedControl;
            SaveAndValidate(out message, out failedControl);
        }

        #region Dispose and Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MoveObjectsPage));
            this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._newParentLabel = new System.Windows.Forms.Label();
            this._selectObjectsPanel = new System.Windows.Forms.Panel();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._mainTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainTableLayoutPanel
            // 
            resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
            this._mainTableLayoutPanel.Controls.Add(this._newParentLabel, 0, 0);
            this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
            // 
            // _newParentLabel
            // 
            resources.ApplyResources(this._newParentLabel, "_newParentLabel");
            this._newParentLabel.Name = "_newParentLabel";
            // 
            // _selectObjectsPanel
            // 
            resources.ApplyResources(this._selectObjectsPanel, "_selectObjectsPanel");
            this._selectObjectsPanel.Name = "_selectObjectsPanel";
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // MoveObjectsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._selectObjectsPanel);
            this.Controls.Add(this._mainTableLayoutPanel);
            this.Name = "MoveObjectsPage";
            this._mainTableLayoutPanel.ResumeLayout(false);
            this._mainTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Container that owns the tool tip and error provider for disposal.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel _mainTableLayoutPanel;
        private Label _newParentLabel;
        private Panel _selectObjectsPanel;
        private ToolTip _toolTip;
        private ErrorProvider _errorProvider;
    }
}
