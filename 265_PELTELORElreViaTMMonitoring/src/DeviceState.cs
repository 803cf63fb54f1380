/*
 * Edits the device-state settings of one test action inside the test editor and writes them back.
 * Reload loads a DeviceStateModel through a data wrapper around _action and maps each stored flag
 * string onto a three-state check box. SaveAndValidate runs the same mapping in reverse and saves
 * through a fresh wrapper. Only the constructor that takes an action sets _action. The device text
 * box can be filled from the current project selection and the connector text box from a dialog.
 * Any edit to either text box looks up the connector again and refreshes the caption label under
 * it.
 */
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IEngine = PELTELOR.ElreVia.Core.IEngine;


namespace PELTELOR.ElreVia.TMMonitoring
{
    /// <summary>
    /// Implements the UI class, which can read and write "DeviceState" test actions. This class is embedded in the main test editor.
    /// </summary>
    public class DeviceState : UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// action which is handled by this class
        /// </summary>
        private ITestAction _action;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// These three check boxes have AutoCheck and TabStop turned off, so they only act as a
        /// legend: indeterminate means the flag is not relevant, checked means it must be set, and
        /// unchecked means it must not be set.
        /// </summary>
        private CheckBox _notRelevantCheckBox;
        private CheckBox _flagNotSetCheckBox;
        private CheckBox _flagSetCheckBox;
        private GroupBox _deviceGroupBox;
        private Label _deviceNameLabel;
        private Button _deviceBrowseButton;
        private TextBox _deviceNameTextBox;
        private TextBox _deviceConnectorTextBox;
        private Label _deviceConnectorLabel;
        private GroupBox _deviceStatesGroupBox;
        private Label _deviceStateDescription;
        private GroupBox _deviceStateFlagsGroupBox;
        private CheckBox _noDriverCheckBox;
        private CheckBox _busErrorCheckBox;
        private CheckBox _moduleNotRunningCheckBox;
        private CheckBox _moduleNotConfiguredCheckBox;
        private CheckBox _noModuleCheckBox;
        private CheckBox _runningCheckBox;
        private CheckBox _moduleDiagAvailableCheckBox;
        private CheckBox _moduleErrorCheckBox;
        private Button _btnSelectConnector;
        private Label _connectorNameLabel;
        private GroupBox _timeoutGroupBox;
        private CheckBox _timeoutCheckbox;
        private Label _timeoutUnitLabel;
        private NumericUpDown _timeoutSelector;

        /// <summary>
        /// page name
        /// </summary>
        private string stName = "Device State";

        #region Constructors

        /// <summary>
        /// creating a monitoring editor instance
        /// </summary>
        public DeviceState()
        {
            // Must run before anything else, because every control field stays null until
            // InitializeComponent creates it.
            InitializeComponent();
        }

        /// <summary>
        /// creating a monitoring editor instance based on given test action
        /// </summary>
        /// <param name="action"> action</param>
        public DeviceState(ITestAction action) : this()
        {
            // Reload reads from this action and SaveAndValidate writes to it.
            _action = action;
        }

        #endregion

        #region ITestCaseConfiguratorPage implementation

        /// <summary>
        /// Name of the page which will be shown in the ToC (Table of Contents)
        /// </summary>
        public string PageName
        {
            get
            {
                return stName;
            }
        }

        /// <summary>
        /// user control which is the actual page
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Reloads the page
        /// </summary>
        public void Reload()
        {
            DeviceStateModel model = new DeviceStateModel();

            // The model is rebuilt from the action on each reload, so any unsaved edits in the
            // controls are overwritten.
            model.Load(TDMonitoringHelper.CreateDataWrapper(_action));

            _deviceNameTextBox.Text = model.Device;
            _deviceConnectorTextBox.Text = model.Connector;
            // A missing or unknown flag value shows as indeterminate, which is CfgToTriState's
            // default.
            _busErrorCheckBox.CheckState = CfgToTriState(model.StateBusError);
            _moduleDiagAvailableCheckBox.CheckState = CfgToTriState(model.StateDiagnosis);
            _moduleErrorCheckBox.CheckState = CfgToTriState(model.StateModuleError);
            _moduleNotConfiguredCheckBox.CheckState = CfgToTriState(model.StateNoConfig);
            _moduleNotRunningCheckBox.CheckState = CfgToTriState(model.StateModuleNotRunning);
            _noDriverCheckBox.CheckState = CfgToTriState(model.StateNoDriver);
            _noModuleCheckBox.CheckState = CfgToTriState(model.StateNoModule);
            _runningCheckBox.CheckState = CfgToTriState(model.StateRunning);

            // The selector's range is -1 to 1000000 (the designer's decimal with the sign bit set
            // is -1), so negative stored timeouts are clamped to 0 first. For example, a stored -5
            // shows as 0 with the box unchecked.
            _timeoutSelector.Value = Math.Max(model.Timeout, 0);
            // Only a positive timeout counts as enabled. Changing Checked here raises
            // CheckedChanged, which sets whether the selector is enabled.
            _timeoutCheckbox.Checked = model.Timeout > 0;
        }

        /// <summary>
        /// Validation and saving of the page
        /// </summary>
        /// <param name="stMessage">Validation message in case of an error</param>
        /// <param name="failedControl">Pointer to the erroneous control. May be null!</param>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // Both out parameters need a value on the success path too. An empty message and a
            // null control mean no error.
            stMessage = "";
            failedControl = null;

            DeviceStateModel model = new DeviceStateModel();

            try
            {
                // get new model data from the view
                model.Device = _deviceNameTextBox.Text.Trim();
                model.Connector = _deviceConnectorTextBox.Text.Trim();
                model.StateBusError = TriStateToCfg(_busErrorCheckBox.CheckState);
                model.StateDiagnosis = TriStateToCfg(_moduleDiagAvailableCheckBox.CheckState);
                model.StateModuleError = TriStateToCfg(_moduleErrorCheckBox.CheckState);
                model.StateModuleNotRunning = TriStateToCfg(_moduleNotRunningCheckBox.CheckState);
                model.StateNoConfig = TriStateToCfg(_moduleNotConfiguredCheckBox.CheckState);
                model.StateNoDriver = TriStateToCfg(_noDriverCheckBox.CheckState);
                model.StateNoModule = TriStateToCfg(_noModuleCheckBox.CheckState);
                model.StateRunning = TriStateToCfg(_runningCheckBox.CheckState);
                // Zero is saved when the box is unchecked. Because Reload treats only values above
                // 0 as enabled, a checked box with 0 saves 0 and comes back unchecked on the next
                // reload.
                model.Timeout = _timeoutCheckbox.Checked ? (int)_timeoutSelector.Value : 0;

                // commit new model data to the action
                model.Save(TDMonitoringHelper.CreateDataWrapper(_action));
                
                return true;
            }
            catch(Exception e)
            {
                // show the error message
                stMessage = e.Message;
                // Points the caller at the whole page, because the exception does not say which
                // control was at fault.
                failedControl = this;
                return false;
            }
        }

        /// <summary>
        /// Can the given command be handled ?
        /// </summary>
        /// <param name="commandGuid">command GUID</param>
        /// <returns>yes or no</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard command is accepted, so callers that check this first never reach
            // ExecuteStandardCommand, which throws.
            return false;
        }

        /// <summary>
        /// Executing the command
        /// </summary>
        /// <param name="commandGuid">command GUID</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region Support methods

        /// <summary>
        /// Converts configuration value to tri state.
        /// </summary>
        /// <param name="stConfigValue">"0", "1" or "2"</param>
        /// <returns>associated check box state</returns>
        private CheckState CfgToTriState(string stConfigValue)
        {
            // Maps "0" to unchecked (must not be set), "1" to indeterminate (not relevant) and "2"
            // to checked (must be set). Any other string, including null or empty, falls to the
            // default and becomes not relevant.
            switch(stConfigValue)
            {
                case "0" : return CheckState.Unchecked;
                case "1" : return CheckState.Indeterminate;
                case "2" : return CheckState.Checked;
                default : return CheckState.Indeterminate;
            }
        }

        /// <summary>
        /// Converts tri state to configuration value
        /// </summary>
        /// <param name="checkState">associated check box state</param>
        /// <returns>"0", "1" or "2"</returns>
        private string TriStateToCfg(CheckState checkState)
        {
            // The inverse of CfgToTriState, so a reload followed by a save returns the same
            // strings for valid input. The empty-string default is reached only by a CheckState
            // value outside the three defined members.
            switch(checkState)
            {
                case CheckState.Unchecked :     return "0";
                case CheckState.Indeterminate : return "1";
                case CheckState.Checked :       return "2";
                default : return "";
            }
        }

        #endregion

        /// <summary>
        /// Called when "select device" button is pressed.
        /// </summary>
        private void _deviceBrowseButton_Click(object sender, EventArgs e)
        {
            // When there is no usable path, an error is shown and the text box is left unchanged.
            // Otherwise, setting Text raises TextChanged, which refreshes the connector caption.
            string currentPath = TDMonitoringHelper.GetCurrentPath();

            if(string.IsNullOrEmpty(currentPath))
                APEnvironment.Engine.MessageService.Error("Please select a single device in the current project");
            else
                _deviceNameTextBox.Text = currentPath;
        }

        /// <summary>
        /// Called when "select connector" button is pressed.
        /// </summary>
        private void _btnSelectConnector_Click(object sender, EventArgs e)
        {
            // The lookup uses the raw text without trimming, whereas SaveAndValidate trims it
            // before storing.
            Core.Objects.IMetaObjectStub deviceObject = TDMonitoringHelper.FindDeviceObject(_deviceNameTextBox.Text);

            if(deviceObject != null)
            {
                DeviceObject.IDeviceObject device = (DeviceObject.IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(deviceObject.ProjectHandle, deviceObject.ObjectGuid).Object;
                Dialogs.SelectConnectorDlg dlg = new Dialogs.SelectConnectorDlg();

                // The current connector text is passed along with the device's connectors so the
                // dialog can work from the existing value.
                dlg.Init(device.Connectors, _deviceConnectorTextBox.Text);

                if(dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    DeviceObject.IConnector conn = dlg.SelectedConnector;

                    if(conn != null)
                    {
                        // Connectors are stored by their ConnectorId rendered as a string.
                        // UpdateConnectorCaption compares against this same form.
                        _deviceConnectorTextBox.Text = conn.ConnectorId.ToString();
                    }
                }
            }
            else
            {
                // device not found
                APEnvironment.Engine.MessageService.Error(Strings.Err_DeviceNotFound);
            }
        }

        /// <summary>
        /// Fires on every keystroke and on Reload's assignments, so the caption always follows the
        /// current text of both boxes.
        /// </summary>
        private void _deviceNameTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateConnectorCaption();
        }

        private void _deviceConnectorTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateConnectorCaption();
        }

        /// <summary>
        /// Updates the label which shows connector name according to user input.
        /// </summary>
        private void UpdateConnectorCaption()
        {
            DeviceObject.IConnector conn = null;
            // The device is looked up again on each call. No resolved device or connector is
            // cached between edits.
            Core.Objects.IMetaObjectStub deviceObject = TDMonitoringHelper.FindDeviceObject(_deviceNameTextBox.Text);

            if(deviceObject != null)
            {
                DeviceObject.IDeviceObject device = (DeviceObject.IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(deviceObject.ProjectHandle, deviceObject.ObjectGuid).Object;
                string id = _deviceConnectorTextBox.Text;

                // A linear search that takes the first connector whose ConnectorId string exactly
                // equals the text. There is no trimming, so " 2" does not match "2".
                foreach(DeviceObject.IConnector currConn in device.Connectors)
                {
                    if(currConn.ConnectorId.ToString() == id)
                    {
                        conn = currConn;
                        break;
                    }
                }
            }

            if(conn != null)
            {
                // set the connector name 
                _connectorNameLabel.Text = string.Format("{0} [{1}]", conn.VisibleInterfaceName, conn.ConnectorRole.ToString());
            }
            else
            {
                // Cleared whenever the device is not found or no connector id matches, including
                // when the connector box is empty.
                _connectorNameLabel.Text = "";
            }
        }

        /// <summary>
        /// Determines whether timeout number field is enabled.
        /// </summary>
        private void _timeoutCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            // The selector can only be edited while the timeout is in use. Its value is ignored on
            // save when the box is unchecked.
            _timeoutSelector.Enabled = _timeoutCheckbox.Checked;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the component container only during an explicit Dispose call and only when
            // it exists. The base call still disposes the child controls.
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the controls and wires four handlers: the two button clicks, the text changes of
        /// both text boxes, and the timeout check box. All eight state flags start indeterminate,
        /// and the timeout selector allows -1 to 1000000 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this._notRelevantCheckBox = new System.Windows.Forms.CheckBox();
            this._flagNotSetCheckBox = new System.Windows.Forms.CheckBox();
            this._flagSetCheckBox = new System.Windows.Forms.CheckBox();
            this._deviceGroupBox = new System.Windows.Forms.GroupBox();
            this._connectorNameLabel = new System.Windows.Forms.Label();
            this._btnSelectConnector = new System.Windows.Forms.Button();
            this._deviceBrowseButton = new System.Windows.Forms.Button();
            this._deviceNameTextBox = new System.Windows.Forms.TextBox();
            this._deviceConnectorTextBox = new System.Windows.Forms.TextBox();
            this._deviceConnectorLabel = new System.Windows.Forms.Label();
            this._deviceNameLabel = new System.Windows.Forms.Label();
            this._deviceStatesGroupBox = new System.Windows.Forms.GroupBox();
            this._deviceStateFlagsGroupBox = new System.Windows.Forms.GroupBox();
            this._runningCheckBox = new System.Windows.Forms.CheckBox();
            this._moduleDiagAvailableCheckBox = new System.Windows.Forms.CheckBox();
            this._moduleErrorCheckBox = new System.Windows.Forms.CheckBox();
            this._busErrorCheckBox = new System.Windows.Forms.CheckBox();
            this._moduleNotRunningCheckBox = new System.Windows.Forms.CheckBox();
            this._moduleNotConfiguredCheckBox = new System.Windows.Forms.CheckBox();
            this._noModuleCheckBox = new System.Windows.Forms.CheckBox();
            this._noDriverCheckBox = new System.Windows.Forms.CheckBox();
            this._deviceStateDescription = new System.Windows.Forms.Label();
            this._timeoutGroupBox = new System.Windows.Forms.GroupBox();
            this._timeoutCheckbox = new System.Windows.Forms.CheckBox();
            this._timeoutUnitLabel = new System.Windows.Forms.Label();
            this._timeoutSelector = new System.Windows.Forms.NumericUpDown();
            this._deviceGroupBox.SuspendLayout();
            this._deviceStatesGroupBox.SuspendLayout();
            this._deviceStateFlagsGroupBox.SuspendLayout();
            this._timeoutGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._timeoutSelector)).BeginInit();
            this.SuspendLayout();
            // 
            // _notRelevantCheckBox
            // 
            this._notRelevantCheckBox.AutoCheck = false;
            this._notRelevantCheckBox.AutoSize = true;
            this._notRelevantCheckBox.Checked = true;
            this._notRelevantCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._notRelevantCheckBox.Location = new System.Drawing.Point(9, 47);
            this._notRelevantCheckBox.Name = "_notRelevantCheckBox";
            this._notRelevantCheckBox.Size = new System.Drawing.Size(156, 17);
            this._notRelevantCheckBox.TabIndex = 2;
            this._notRelevantCheckBox.TabStop = false;
            this._notRelevantCheckBox.Text = "Flag is not relevant (default)";
            this._notRelevantCheckBox.ThreeState = true;
            this._notRelevantCheckBox.UseVisualStyleBackColor = true;
            // 
            // _flagNotSetCheckBox
            // 
            this._flagNotSetCheckBox.AutoCheck = false;
            this._flagNotSetCheckBox.AutoSize = true;
            this._flagNotSetCheckBox.Location = new System.Drawing.Point(9, 93);
            this._flagNotSetCheckBox.Name = "_flagNotSetCheckBox";
            this._flagNotSetCheckBox.Size = new System.Drawing.Size(129, 17);
            this._flagNotSetCheckBox.TabIndex = 4;
            this._flagNotSetCheckBox.TabStop = false;
            this._flagNotSetCheckBox.Text = "Flag must NOT be set";
            this._flagNotSetCheckBox.ThreeState = true;
            this._flagNotSetCheckBox.UseVisualStyleBackColor = true;
            // 
            // _flagSetCheckBox
            // 
            this._flagSetCheckBox.AutoCheck = false;
            this._flagSetCheckBox.AutoSize = true;
            this._flagSetCheckBox.Checked = true;
            this._flagSetCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._flagSetCheckBox.Location = new System.Drawing.Point(9, 70);
            this._flagSetCheckBox.Name = "_flagSetCheckBox";
            this._flagSetCheckBox.Size = new System.Drawing.Size(103, 17);
            this._flagSetCheckBox.TabIndex = 3;
            this._flagSetCheckBox.TabStop = false;
            this._flagSetCheckBox.Text = "Flag must be set";
            this._flagSetCheckBox.ThreeState = true;
            this._flagSetCheckBox.UseVisualStyleBackColor = true;
            // 
            // _deviceGroupBox
            // 
            this._deviceGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._deviceGroupBox.Controls.Add(this._connectorNameLabel);
            this._deviceGroupBox.Controls.Add(this._btnSelectConnector);
            this._deviceGroupBox.Controls.Add(this._deviceBrowseButton);
            this._deviceGroupBox.Controls.Add(this._deviceNameTextBox);
            this._deviceGroupBox.Controls.Add(this._deviceConnectorTextBox);
            this._deviceGroupBox.Controls.Add(this._deviceConnectorLabel);
            this._deviceGroupBox.Controls.Add(this._deviceNameLabel);
            this._deviceGroupBox.Location = new System.Drawing.Point(15, 15);
            this._deviceGroupBox.Name = "_deviceGroupBox";
            this._deviceGroupBox.Size = new System.Drawing.Size(390, 126);
            this._deviceGroupBox.TabIndex = 0;
            this._deviceGroupBox.TabStop = false;
            this._deviceGroupBox.Text = "Select a device";
            // 
            // _connectorNameLabel
            // 
            this._connectorNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._connectorNameLabel.AutoEllipsis = true;
            this._connectorNameLabel.AutoSize = true;
            this._connectorNameLabel.ForeColor = System.Drawing.SystemColors.GrayText;
            this._connectorNameLabel.Location = new System.Drawing.Point(133, 103);
            this._connectorNameLabel.Name = "_connectorNameLabel";
            this._connectorNameLabel.Size = new System.Drawing.Size(96, 13);
            this._connectorNameLabel.TabIndex = 6;
            this._connectorNameLabel.Text = "<connector name>";
            // 
            // _btnSelectConnector
            // 
            this._btnSelectConnector.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnSelectConnector.AutoSize = true;
            this._btnSelectConnector.Location = new System.Drawing.Point(352, 69);
            this._btnSelectConnector.Name = "_btnSelectConnector";
            this._btnSelectConnector.Size = new System.Drawing.Size(32, 23);
            this._btnSelectConnector.TabIndex = 3;
            this._btnSelectConnector.Text = "...";
            this._btnSelectConnector.UseVisualStyleBackColor = true;
            this._btnSelectConnector.Click += new System.EventHandler(this._btnSelectConnector_Click);
            // 
            // _deviceBrowseButton
            // 
            this._deviceBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._deviceBrowseButton.AutoSize = true;
            this._deviceBrowseButton.Location = new System.Drawing.Point(283, 39);
            this._deviceBrowseButton.Name = "_deviceBrowseButton";
            this._deviceBrowseButton.Size = new System.Drawing.Size(101, 23);
            this._deviceBrowseButton.TabIndex = 1;
            this._deviceBrowseButton.Text = "Current Selection";
            this._deviceBrowseButton.UseVisualStyleBackColor = true;
            this._deviceBrowseButton.Click += new System.EventHandler(this._deviceBrowseButton_Click);
            // 
            // _deviceNameTextBox
            // 
            this._deviceNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._deviceNameTextBox.Location = new System.Drawing.Point(136, 13);
            this._deviceNameTextBox.Name = "_deviceNameTextBox";
            this._deviceNameTextBox.Size = new System.Drawing.Size(248, 20);
            this._deviceNameTextBox.TabIndex = 0;
            this._deviceNameTextBox.TextChanged += new System.EventHandler(this._deviceNameTextBox_TextChanged);
            // 
            // _deviceConnectorTextBox
            // 
            this._deviceConnectorTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._deviceConnectorTextBox.Location = new System.Drawing.Point(136, 71);
            this._deviceConnectorTextBox.Name = "_deviceConnectorTextBox";
            this._deviceConnectorTextBox.Size = new System.Drawing.Size(210, 20);
            this._deviceConnectorTextBox.TabIndex = 2;
            this._deviceConnectorTextBox.TextChanged += new System.EventHandler(this._deviceConnectorTextBox_TextChanged);
            // 
            // _deviceConnectorLabel
            // 
            this._deviceConnectorLabel.AutoSize = true;
            this._deviceConnectorLabel.Location = new System.Drawing.Point(6, 74);
            this._deviceConnectorLabel.Name = "_deviceConnectorLabel";
            this._deviceConnectorLabel.Size = new System.Drawing.Size(124, 13);
            this._deviceConnectorLabel.TabIndex = 1;
            this._deviceConnectorLabel.Text = "Connector of the device:";
            // 
            // _deviceNameLabel
            // 
            this._deviceNameLabel.AutoSize = true;
            this._deviceNameLabel.Location = new System.Drawing.Point(6, 16);
            this._deviceNameLabel.Name = "_deviceNameLabel";
            this._deviceNameLabel.Size = new System.Drawing.Size(103, 13);
            this._deviceNameLabel.TabIndex = 0;
            this._deviceNameLabel.Text = "Name of the device:";
            // 
            // _deviceStatesGroupBox
            // 
            this._deviceStatesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._deviceStatesGroupBox.Controls.Add(this._deviceStateFlagsGroupBox);
            this._deviceStatesGroupBox.Controls.Add(this._deviceStateDescription);
            this._deviceStatesGroupBox.Controls.Add(this._notRelevantCheckBox);
            this._deviceStatesGroupBox.Controls.Add(this._flagSetCheckBox);
            this._deviceStatesGroupBox.Controls.Add(this._flagNotSetCheckBox);
            this._deviceStatesGroupBox.Location = new System.Drawing.Point(15, 147);
            this._deviceStatesGroupBox.Name = "_deviceStatesGroupBox";
            this._deviceStatesGroupBox.Size = new System.Drawing.Size(389, 246);
            this._deviceStatesGroupBox.TabIndex = 1;
            this._deviceStatesGroupBox.TabStop = false;
            this._deviceStatesGroupBox.Text = "Select relevant device state flags";
            // 
            // _deviceStateFlagsGroupBox
            // 
            this._deviceStateFlagsGroupBox.Controls.Add(this._runningCheckBox);
            this._deviceStateFlagsGroupBox.Controls.Add(this._moduleDiagAvailableCheckBox);
            this._deviceStateFlagsGroupBox.Controls.Add(this._moduleErrorCheckBox);
            this._deviceStateFlagsGroupBox.Controls.Add(this._busErrorCheckBox);
            this._deviceStateFlagsGroupBox.Controls.Add(this._moduleNotRunningCheckBox);
            this._deviceStateFlagsGroupBox.Controls.Add(this._moduleNotConfiguredCheckBox);
            this._deviceStateFlagsGroupBox.Controls.Add(this._noModuleCheckBox);
            this._deviceStateFlagsGroupBox.Controls.Add(this._noDriverCheckBox);
            this._deviceStateFlagsGroupBox.Location = new System.Drawing.Point(9, 116);
            this._deviceStateFlagsGroupBox.Name = "_deviceStateFlagsGroupBox";
            this._deviceStateFlagsGroupBox.Size = new System.Drawing.Size(374, 124);
            this._deviceStateFlagsGroupBox.TabIndex = 0;
            this._deviceStateFlagsGroupBox.TabStop = false;
            this._deviceStateFlagsGroupBox.Text = "State flags";
            // 
            // _runningCheckBox
            // 
            this._runningCheckBox.AutoSize = true;
            this._runningCheckBox.Checked = true;
            this._runningCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._runningCheckBox.Location = new System.Drawing.Point(6, 19);
            this._runningCheckBox.Name = "_runningCheckBox";
            this._runningCheckBox.Size = new System.Drawing.Size(66, 17);
            this._runningCheckBox.TabIndex = 0;
            this._runningCheckBox.Text = "Running";
            this._runningCheckBox.ThreeState = true;
            this._runningCheckBox.UseVisualStyleBackColor = true;
            // 
            // _moduleDiagAvailableCheckBox
            // 
            this._moduleDiagAvailableCheckBox.AutoSize = true;
            this._moduleDiagAvailableCheckBox.Checked = true;
            this._moduleDiagAvailableCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._moduleDiagAvailableCheckBox.Location = new System.Drawing.Point(210, 88);
            this._moduleDiagAvailableCheckBox.Name = "_moduleDiagAvailableCheckBox";
            this._moduleDiagAvailableCheckBox.Size = new System.Drawing.Size(153, 17);
            this._moduleDiagAvailableCheckBox.TabIndex = 7;
            this._moduleDiagAvailableCheckBox.Text = "Module diagnosis available";
            this._moduleDiagAvailableCheckBox.ThreeState = true;
            this._moduleDiagAvailableCheckBox.UseVisualStyleBackColor = true;
            // 
            // _moduleErrorCheckBox
            // 
            this._moduleErrorCheckBox.AutoSize = true;
            this._moduleErrorCheckBox.Checked = true;
            this._moduleErrorCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._moduleErrorCheckBox.Location = new System.Drawing.Point(210, 65);
            this._moduleErrorCheckBox.Name = "_moduleErrorCheckBox";
            this._moduleErrorCheckBox.Size = new System.Drawing.Size(85, 17);
            this._moduleErrorCheckBox.TabIndex = 5;
            this._moduleErrorCheckBox.Text = "Module error";
            this._moduleErrorCheckBox.ThreeState = true;
            this._moduleErrorCheckBox.UseVisualStyleBackColor = true;
            // 
            // _busErrorCheckBox
            // 
            this._busErrorCheckBox.AutoSize = true;
            this._busErrorCheckBox.Checked = true;
            this._busErrorCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._busErrorCheckBox.Location = new System.Drawing.Point(210, 42);
            this._busErrorCheckBox.Name = "_busErrorCheckBox";
            this._busErrorCheckBox.Size = new System.Drawing.Size(68, 17);
            this._busErrorCheckBox.TabIndex = 3;
            this._busErrorCheckBox.Text = "Bus error";
            this._busErrorCheckBox.ThreeState = true;
            this._busErrorCheckBox.UseVisualStyleBackColor = true;
            // 
            // _moduleNotRunningCheckBox
            // 
            this._moduleNotRunningCheckBox.AutoSize = true;
            this._moduleNotRunningCheckBox.Checked = true;
            this._moduleNotRunningCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._moduleNotRunningCheckBox.Location = new System.Drawing.Point(210, 19);
            this._moduleNotRunningCheckBox.Name = "_moduleNotRunningCheckBox";
            this._moduleNotRunningCheckBox.Size = new System.Drawing.Size(117, 17);
            this._moduleNotRunningCheckBox.TabIndex = 1;
            this._moduleNotRunningCheckBox.Text = "Module not running";
            this._moduleNotRunningCheckBox.ThreeState = true;
            this._moduleNotRunningCheckBox.UseVisualStyleBackColor = true;
            // 
            // _moduleNotConfiguredCheckBox
            // 
            this._moduleNotConfiguredCheckBox.AutoSize = true;
            this._moduleNotConfiguredCheckBox.Checked = true;
            this._moduleNotConfiguredCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._moduleNotConfiguredCheckBox.Location = new System.Drawing.Point(6, 88);
            this._moduleNotConfiguredCheckBox.Name = "_moduleNotConfiguredCheckBox";
            this._moduleNotConfiguredCheckBox.Size = new System.Drawing.Size(132, 17);
            this._moduleNotConfiguredCheckBox.TabIndex = 6;
            this._moduleNotConfiguredCheckBox.Text = "Module not configured";
            this._moduleNotConfiguredCheckBox.ThreeState = true;
            this._moduleNotConfiguredCheckBox.UseVisualStyleBackColor = true;
            // 
            // _noModuleCheckBox
            // 
            this._noModuleCheckBox.AutoSize = true;
            this._noModuleCheckBox.Checked = true;
            this._noModuleCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._noModuleCheckBox.Location = new System.Drawing.Point(6, 65);
            this._noModuleCheckBox.Name = "_noModuleCheckBox";
            this._noModuleCheckBox.Size = new System.Drawing.Size(109, 17);
            this._noModuleCheckBox.TabIndex = 4;
            this._noModuleCheckBox.Text = "Module not found";
            this._noModuleCheckBox.ThreeState = true;
            this._noModuleCheckBox.UseVisualStyleBackColor = true;
            // 
            // _noDriverCheckBox
            // 
            this._noDriverCheckBox.AutoSize = true;
            this._noDriverCheckBox.Checked = true;
            this._noDriverCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._noDriverCheckBox.Location = new System.Drawing.Point(6, 42);
            this._noDriverCheckBox.Name = "_noDriverCheckBox";
            this._noDriverCheckBox.Size = new System.Drawing.Size(102, 17);
            this._noDriverCheckBox.TabIndex = 2;
            this._noDriverCheckBox.Text = "Driver not found";
            this._noDriverCheckBox.ThreeState = true;
            this._noDriverCheckBox.UseVisualStyleBackColor = true;
            // 
            // _deviceStateDescription
            // 
            this._deviceStateDescription.Location = new System.Drawing.Point(6, 16);
            this._deviceStateDescription.Name = "_deviceStateDescription";
            this._deviceStateDescription.Size = new System.Drawing.Size(377, 28);
            this._deviceStateDescription.TabIndex = 1;
            this._deviceStateDescription.Text = "The list below includes all possible flags of the state of a device. You have three possible settings for each flag of a state.";
            // 
            // _timeoutGroupBox
            // 
            this._timeoutGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._timeoutGroupBox.Controls.Add(this._timeoutCheckbox);
            this._timeoutGroupBox.Controls.Add(this._timeoutUnitLabel);
            this._timeoutGroupBox.Controls.Add(this._timeoutSelector);
            this._timeoutGroupBox.Location = new System.Drawing.Point(15, 400);
            this._timeoutGroupBox.Name = "_timeoutGroupBox";
            this._timeoutGroupBox.Size = new System.Drawing.Size(390, 49);
            this._timeoutGroupBox.TabIndex = 2;
            this._timeoutGroupBox.TabStop = false;
            this._timeoutGroupBox.Text = "Timeout";
            // 
            // _timeoutCheckbox
            // 
            this._timeoutCheckbox.AutoSize = true;
            this._timeoutCheckbox.Location = new System.Drawing.Point(15, 20);
            this._timeoutCheckbox.Name = "_timeoutCheckbox";
            this._timeoutCheckbox.Size = new System.Drawing.Size(82, 17);
            this._timeoutCheckbox.TabIndex = 3;
            this._timeoutCheckbox.Text = "Use timeout";
            this._timeoutCheckbox.UseVisualStyleBackColor = true;
            this._timeoutCheckbox.CheckedChanged += new System.EventHandler(this._timeoutCheckbox_CheckedChanged);
            // 
            // _timeoutUnitLabel
            // 
            this._timeoutUnitLabel.AutoSize = true;
            this._timeoutUnitLabel.Location = new System.Drawing.Point(262, 21);
            this._timeoutUnitLabel.Name = "_timeoutUnitLabel";
            this._timeoutUnitLabel.Size = new System.Drawing.Size(20, 13);
            this._timeoutUnitLabel.TabIndex = 2;
            this._timeoutUnitLabel.Text = "ms";
            // 
            // _timeoutSelector
            // 
            this._timeoutSelector.Location = new System.Drawing.Point(136, 19);
            this._timeoutSelector.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this._timeoutSelector.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this._timeoutSelector.Name = "_timeoutSelector";
            this._timeoutSelector.Size = new System.Drawing.Size(120, 20);
            this._timeoutSelector.TabIndex = 1;
            // 
            // DeviceState
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.Controls.Add(this._timeoutGroupBox);
            this.Controls.Add(this._deviceStatesGroupBox);
            this.Controls.Add(this._deviceGroupBox);
            this.Name = "DeviceState";
            this.Size = new System.Drawing.Size(415, 457);
            this._deviceGroupBox.ResumeLayout(false);
            this._deviceGroupBox.PerformLayout();
            this._deviceStatesGroupBox.ResumeLayout(false);
            this._deviceStatesGroupBox.PerformLayout();
            this._deviceStateFlagsGroupBox.ResumeLayout(false);
            this._deviceStateFlagsGroupBox.PerformLayout();
            this._timeoutGroupBox.ResumeLayout(false);
            this._timeoutGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._timeoutSelector)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
