/*
 * Edits a gateway configuration test action: a name, an AutoCreate flag, a driver chosen from the
 * online manager's driver list, and a tree of driver parameters held in one GatewayParameters
 * model. Reload fills the controls from the stored "GatewayName", "AutoCreate", "DriverGuid" and
 * "Param_" entries, and falls back to the driver's parameters when none are stored. Save writes
 * the controls back and replaces every stored parameter entry, and Validate turns the action's
 * validation messages into error icons. Leaving any editing control, or picking an existing
 * gateway through the selection dialog, runs Save and then Validate. Changing the selected driver
 * rebuilds the model through RefillAndUseExistingValues.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.Core.Resources.Controls;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_devices_configuregateway.htm")]
    public class ConfigureGatewayPage : UserControl, ITestCaseConfiguratorPage2
    {
        #region fields
        /// <summary>
        /// This and _dataAccess stay null when only the parameterless constructor runs; Reload,
        /// Save and Validate need the action constructor.
        /// </summary>
        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;
        /// <summary>
        /// The single model behind the tree view. Reload, Save, the driver combo and the gateway
        /// dialog all read or refill this one instance, which is assigned only in the constructor.
        /// </summary>
        private GatewayParameters _parameters;
        #endregion

        #region construction
        public ConfigureGatewayPage()
        {
            InitializeComponent();
        }

        public ConfigureGatewayPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);

            // The items are driver objects shown by their Name property; Save and the selection
            // handler cast SelectedItem back to IGatewayDriver.
            _driverComboBox.DisplayMember = "Name";
            _driverComboBox.Items.AddRange(APEnvironment.OnlineMgr.GetGatewayDrivers());

            _parameters = new GatewayParameters();
            // The model is bound here because InitializeComponent leaves the view's Model null.
            _parametersTreeTableView.Model = _parameters;

            // Negative paddings move each error icon onto its control; the combo box gets 30
            // pixels, the others 20.
            _errorProvider.SetIconPadding(_nameTextBox, -20);
            _errorProvider.SetIconPadding(_driverComboBox, -30);
            _errorProvider.SetIconPadding(_parametersTreeTableView, -20);
        }
        #endregion

        #region ITestCaseConfiguratorPage Member

        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// ITestCaseConfiguratorPage.Reload() implementation
        /// Erwartet von der aktuellen Testaktion die Parameter des Geraets(Gateways) und 
        /// generiert auf Grundlage dieser Daten das User-Interface, das diese Parameter enthaelt
        /// </summary>
        public void Reload()
        {
            // A missing name reads as empty, and a missing AutoCreate entry reads as checked.
            _nameTextBox.Text = _dataAccess.ReadString("GatewayName", string.Empty);
            _autoCreateCheckBox.Checked = _dataAccess.ReadBool("AutoCreate", true);
            
            var driverGuid = _dataAccess.ReadString("DriverGuid", string.Empty);
            if (!string.IsNullOrEmpty(driverGuid))
            {
                Guid guid;
                // A parsable GUID selects the matching driver; if the online manager returns null,
                // the combo keeps what it showed before. Text that is not a GUID goes into the
                // combo unchanged. Save stores the combo text when no driver item is selected, so
                // such a value is written back as it was read.
                if (Guid.TryParse(driverGuid, out guid))
                {
                    var driver = APEnvironment.OnlineMgr.GetGatewayDriver(guid);
                    if (driver != null)
                        _driverComboBox.SelectedItem = driver;
                }
                else
                {
                    _driverComboBox.Text = driverGuid;
                }
            }
            else if (_driverComboBox.Items.Count > 0)
            {
                // With no stored driver, the first driver in the list is the default. Setting
                // SelectedItem raises SelectedIndexChanged, which refills _parameters for that
                // driver before the stored parameters are loaded below.
                _driverComboBox.SelectedItem = _driverComboBox.Items[0];
            }

            // This runs after the driver selection above, so what it loads into _parameters is
            // what the view shows.
            TestActionConfigureGateway.LoadParameters(_action, null, _parameters);

            // An empty model, as with a new action that has no stored parameters, is filled from
            // the selected driver. Without a selected driver, the tree stays empty.
            if (!_parameters.Sentinel.HasChildren && _driverComboBox.SelectedItem != null)
            {
                _parameters.Refill((IGatewayDriver)_driverComboBox.SelectedItem);
            }

            // Column 0 is resized for the rows just loaded.
            _parametersTreeTableView.AdjustColumnWidth(0, true);

            // Der erste Aufruf von Reload() erfolgt, wenn der Benutzer im Dialog die Testaktion zum ersten Mal auswaehlt.
            // Die Einstellungen zum Geraet koennen (vom Testaktion-Plugin selbst) vor diesem Aufruf von Reload() durch den
            // Aufruf von Save() vorbelegt worden sein; das ist der Fall, wenn der Anwender im TestManager/Editor/Fenster
            // einen neuen Test anlegt und eine Aktion einfuegt. Sind anschliessend die Eigenschaftsseiten zur Testaktion 
            // zum ersten Mal aktiv, werden diese Einstellungen nach der Aktualisierung der Anzeige direkt gespeichert:
            if (_action.Configuration.Count == 0)
            {
                Save();
            }

            // Validation runs on load so error icons appear at once; its results are discarded.
            string message;
            Control failedControl;
            Validate(out message, out failedControl);
        }

        /// <summary>
        /// ITestCaseConfiguratorPage.SaveAndValidate() implementation
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            // Save must come first, because Validate checks the action's stored configuration, not
            // the controls.
            Save();
            return Validate(out stMessage, out failedControl);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Kann die angegebene Standard-Windows-Funktion ausfuehren ?
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Reached only by callers that ignore CanExecuteStandardCommand, which returns false
            // for every command.
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }


        #endregion

        #region methods

        private void _nameButton_Click(object sender, EventArgs e)
        {
            // Opens the gateway selection dialog modally; any result other than OK changes
            // nothing.
            var helper = new SelectGatewayForm();
            if (helper.ShowDialog() == DialogResult.OK)
            {
                var device = helper.SelectedGateway;
                if (device != null)
                {
                    _nameTextBox.Text = device.Name;
                    // Setting the driver raises SelectedIndexChanged, which refills the model from
                    // the driver. Refill(device) runs after that, so the refill from the chosen
                    // gateway comes last.
                    _driverComboBox.SelectedItem = device.Driver;
                    _parameters.Refill(device);
                    _parametersTreeTableView.AdjustColumnWidth(0, true);
                }

                // Choosing in a dialog raises no Validating event on the fields, so save and
                // validation run here, even when OK returned no gateway.
                OnValidating_SaveAndValidate(this, new CancelEventArgs());
            }
        }

        public void Save()
        {
            _dataAccess.UpdateString("GatewayName", _nameTextBox.Text);
            _dataAccess.UpdateBool("AutoCreate", _autoCreateCheckBox.Checked);
            // With no driver item selected, the raw combo text is stored, which keeps a value that
            // Reload could not parse.
            if (_driverComboBox.SelectedItem != null)
                _dataAccess.UpdateString("DriverGuid", ((IGatewayDriver)_driverComboBox.SelectedItem).DriverGuid.ToString());
            else
                _dataAccess.UpdateString("DriverGuid", _driverComboBox.Text);

            // Remove old parameters
            foreach (string name in TestActionConfigureGateway.GetParameterNames(_action, "Param_"))
            {
                // Every stored "Param_" entry is removed before the model is written. This way,
                // parameters no longer in the model, such as those left after a driver change, do
                // not stay in the configuration.
                _dataAccess.Remove(name);
            }

            // Save parameters
            foreach (GatewayParameter parameter in _parameters)
            {
                // The key is "Param_" plus the parameter's Id, so an Id of 5 gives "Param_5". The
                // value is the parameter's configuration string.
                var key = "Param_" + parameter.Id;
                _dataAccess.UpdateString(key, parameter.GetConfiguration());
            }
        }

        public bool CanSave
        {
            get { return true; }
        }

        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // All four markers are cleared first, so fields that have become valid lose their
            // icons.
            _errorProvider.SetError(_nameTextBox, "");
            _errorProvider.SetError(_driverComboBox, "");
            _errorProvider.SetError(_parametersTreeTableView, "");
            _errorProvider.SetError(_autoCreateCheckBox, "");

            ICollection<IMessage> messages;
            // Messages come from the action's own validation when it supports IValidateableObject,
            // otherwise from the static check.
            var validateable = _action as IValidateableObject;
            if (validateable != null)
            {
                // calculate messages only once and use cached messages for checks
                validateable.Validate();
                messages = validateable.ValidationMessages;
            }
            else
            {
                messages = TestActionConfigureGateway.ValidateConfiguration(_action);
            }
            if (messages == null || messages.Count == 0)
            {
                return true;
            }
            
            // Parameter messages are collected because all of them point at the one tree view.
            // After the loop they are joined into one error text, so "A" and "B" become "A\nB".
            var parameterErrors = new List<string>();
            foreach (var message in messages)
            {
                var configMessage = message as IConfigurationMessage;
                if (configMessage != null)
                {
                    // The first message with a known name, in list order, sets stMessage and
                    // failedControl, and a later message for the same field replaces that field's
                    // error text. Names that match no case and lack the "Param_" prefix are
                    // ignored.
                    switch (configMessage.Name)
                    {
                        case "GatewayName":
                            if (failedControl == null) 
                            { 
                                stMessage = configMessage.Text; 
                                failedControl = _nameTextBox; 
                            }
                            _errorProvider.SetError(_nameTextBox, configMessage.Text);
                            break;
                        case "DriverGuid":
                            if (failedControl == null) 
                            { 
                                stMessage = configMessage.Text; 
                                failedControl = _driverComboBox;
                            }
                            _errorProvider.SetError(_driverComboBox, configMessage.Text);
                            break;
                        case "AutoCreate":
                            if (failedControl == null) 
                            { 
                                stMessage = configMessage.Text; 
                                failedControl = _autoCreateCheckBox;
                            }
                            _errorProvider.SetError(_autoCreateCheckBox, configMessage.Text);
                            break;
                        default:
                            // Parameter messages:
                            if (configMessage.Name.StartsWith("Param_"))
                            {
                                if (failedControl == null)
                                { 
                                    stMessage = configMessage.Text;
                                    failedControl = _parametersTreeTableView;
                                }
                                parameterErrors.Add(configMessage.Text);
                            }
                            break;
                    }
                }
            }
            if (parameterErrors.Count > 0)
            {
                _errorProvider.SetError(_parametersTreeTableView, string.Join("\n", parameterErrors));
            }

            // Also true when every message has an unrecognised name.
            return failedControl == null;
        }

        /// <summary>
        /// Handles Validating for the name, driver, AutoCreate and parameter controls, and is also
        /// called after the gateway dialog. The result is ignored and e.Cancel stays unset, so
        /// focus is never held on an invalid field.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string message;
            Control failedControl;
            SaveAndValidate(out message, out failedControl);
        }

        /// <summary>
        /// Runs for selections made in code as well as by the user, including those in Reload and
        /// _nameButton_Click.
        /// </summary>
        private void _driverComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_driverComboBox.SelectedItem != null)
            {
                _parameters.RefillAndUseExistingValues((IGatewayDriver)_driverComboBox.SelectedItem);
            }
        }
        #endregion

        #region designer
        /// <summary>
        /// Owns the error provider and tooltip, which Dispose releases.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel _mainTableLayoutPanel;
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.Label _driverLabel;
        private System.Windows.Forms.ComboBox _driverComboBox;
        private System.Windows.Forms.TextBox _nameTextBox;
        private System.Windows.Forms.Button _nameButton;
        private System.Windows.Forms.GroupBox _settingsGroupBox;
        private System.Windows.Forms.CheckBox _autoCreateCheckBox;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _parametersTreeTableView;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Panel panel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the tree view's Model to null; the action constructor binds _parameters afterwards.
        /// The Validating event of each editing control is wired to OnValidating_SaveAndValidate,
        /// and _nameButton's Click opens the gateway dialog. Sizes and texts come from the resource
        /// file.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureGatewayPage));
            this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._nameLabel = new System.Windows.Forms.Label();
            this._driverLabel = new System.Windows.Forms.Label();
            this._driverComboBox = new System.Windows.Forms.ComboBox();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._nameButton = new System.Windows.Forms.Button();
            this._settingsGroupBox = new System.Windows.Forms.GroupBox();
            this._parametersTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._autoCreateCheckBox = new System.Windows.Forms.CheckBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this._mainTableLayoutPanel.SuspendLayout();
            this._settingsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _mainTableLayoutPanel
            // 
            resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
            this._mainTableLayoutPanel.Controls.Add(this._nameLabel, 0, 0);
            this._mainTableLayoutPanel.Controls.Add(this._driverLabel, 0, 1);
            this._mainTableLayoutPanel.Controls.Add(this._driverComboBox, 1, 1);
            this._mainTableLayoutPanel.Controls.Add(this._nameTextBox, 1, 0);
            this._mainTableLayoutPanel.Controls.Add(this._nameButton, 2, 0);
            this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _driverLabel
            // 
            resources.ApplyResources(this._driverLabel, "_driverLabel");
            this._driverLabel.Name = "_driverLabel";
            // 
            // _driverComboBox
            // 
            resources.ApplyResources(this._driverComboBox, "_driverComboBox");
            this._mainTableLayoutPanel.SetColumnSpan(this._driverComboBox, 2);
            this._driverComboBox.FormattingEnabled = true;
            this._driverComboBox.Name = "_driverComboBox";
            this._driverComboBox.SelectedIndexChanged += new System.EventHandler(this._driverComboBox_SelectedIndexChanged);
            this._driverComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _nameButton
            // 
            resources.ApplyResources(this._nameButton, "_nameButton");
            this._nameButton.Name = "_nameButton";
            this._nameButton.UseVisualStyleBackColor = true;
            this._nameButton.Click += new System.EventHandler(this._nameButton_Click);
            // 
            // _settingsGroupBox
            // 
            this._settingsGroupBox.Controls.Add(this._parametersTreeTableView);
            resources.ApplyResources(this._settingsGroupBox, "_settingsGroupBox");
            this._settingsGroupBox.Name = "_settingsGroupBox";
            this._settingsGroupBox.TabStop = false;
            // 
            // _parametersTreeTableView
            // 
            this._parametersTreeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._parametersTreeTableView, "_parametersTreeTableView");
            this._parametersTreeTableView.DoNotShrinkColumnsAutomatically = true;
            this._parametersTreeTableView.ForceFocusOnClick = false;
            this._parametersTreeTableView.GridLines = false;
            this._parametersTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._parametersTreeTableView.HideSelection = true;
            this._parametersTreeTableView.ImmediateEdit = true;
            this._parametersTreeTableView.Indent = 20;
            this._parametersTreeTableView.KeepColumnWidthsAdjusted = false;
            this._parametersTreeTableView.Model = null;
            this._parametersTreeTableView.MultiSelect = true;
            this._parametersTreeTableView.Name = "_parametersTreeTableView";
            this._parametersTreeTableView.OpenEditOnDblClk = true;
            this._parametersTreeTableView.ReadOnly = false;
            this._parametersTreeTableView.Scrollable = true;
            this._parametersTreeTableView.ShowLines = true;
            this._parametersTreeTableView.ShowPlusMinus = true;
            this._parametersTreeTableView.ShowRootLines = true;
            this._parametersTreeTableView.ToggleOnDblClk = false;
            this._parametersTreeTableView.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _autoCreateCheckBox
            // 
            resources.ApplyResources(this._autoCreateCheckBox, "_autoCreateCheckBox");
            this._autoCreateCheckBox.Name = "_autoCreateCheckBox";
            this._autoCreateCheckBox.UseVisualStyleBackColor = true;
            this._autoCreateCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this._autoCreateCheckBox);
            this.panel1.Name = "panel1";
            // 
            // ConfigureGatewayPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._settingsGroupBox);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._mainTableLayoutPanel);
            this.Name = "ConfigureGatewayPage";
            this._mainTableLayoutPanel.ResumeLayout(false);
            this._mainTableLayoutPanel.PerformLayout();
            this._settingsGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
