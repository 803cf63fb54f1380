/*
 * Edits the scope of a clear-login-password test action. Three radio buttons pick the scope, which
 * is stored as "Device", "Default" or "All", and an object picker supplies the device path for the
 * "Device" case. Reload copies the stored "LoginCredentialsScope" and "DevicePath" entries into
 * the controls, Save writes them back, and Validate turns the action's validation messages into
 * error icons. Leaving any radio button or the picker raises Validating, which runs Save and then
 * Validate, so the stored configuration follows the controls while the user edits. Only the
 * constructor that takes an action sets up the data access and the picker that these methods use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.Core.Resources.Controls;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_devices_clearloginpassword.htm")]
    public class ClearLoginPasswordPage : UserControl, ITestCaseConfiguratorPage2
    {
        /// <summary>
        /// The test action whose configuration this page edits; it and _dataAccess stay null when
        /// only the parameterless constructor runs.
        /// </summary>
        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;
        /// <summary>
        /// The device picker is created by the environment and placed into the layout in code, at
        /// column 1, row 1, beside _devicePathLabel.
        /// </summary>
        private readonly ISelectObjectControl _selectObjectControl;

        #region construction
        public ClearLoginPasswordPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the designer controls exist before the
        /// picker is added to _mainTableLayoutPanel and before the error padding is set.
        /// </summary>
        public ClearLoginPasswordPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);
            _selectObjectControl = APEnvironment.CreateSelectObjectControl();
            InitiallizeSelectObject();
            // A negative padding moves the group box's error icon 20 pixels onto the control
            // instead of beside it.
            _errorProvider.SetIconPadding(_globalOrSpecificGroupBox, -20);
            // changes of the device path require immediate validation:
            _selectObjectControl.Control.Validating += this.OnValidating_SaveAndValidate;
        }

        #endregion
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }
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
        /// </summary>
        public void Reload()
        {
            // A missing entry reads as "Device". Any stored text other than exactly "Default" or
            // "All" also selects the device button, and because the comparison is case-sensitive,
            // "all" falls to the device case too.
            var clearPasswordScope = _dataAccess.ReadString("LoginCredentialsScope", "Device");
            if (clearPasswordScope.Equals("Default"))
            {
                _clearDefaultPasswordRadioButton.Checked = true;
            }
            else if (clearPasswordScope.Equals("All"))
            {
                _clearAllPasswordsRadioButton.Checked = true;
            }
            else
            {
                _clearSpecificPasswordRadioButton.Checked = true;
            }
            // The path is loaded even for the other scopes; the CheckedChanged handler then
            // disables the picker, and Save removes the path entry for those scopes.
            _selectObjectControl.ObjectPath = _dataAccess.ReadString("DevicePath", string.Empty);

            // Der erste Aufruf von Reload() erfolgt, wenn der Benutzer im Dialog die Testaktion zum ersten Mal auswaehlt.
            // Die Einstellungen zum Geraet koennen (vom Testaktion-Plugin selbst) vor diesem Aufruf von Reload() durch den
            // Aufruf von Save() vorbelegt worden sein; das ist der Fall, wenn der Anwender im TestManager/Editor/Fenster
            // einen neuen Test anlegt und eine Aktion einfuegt. Sind anschliessend die Eigenschaftsseiten zur Testaktion 
            // zum ersten Mal aktiv, werden diese Einstellungen nach der Aktualisierung der Anzeige direkt gespeichert:
            if (_action.Configuration.Count == 0)
            {
                Save();
            }
            string message;
            Control failedControl;
            // Validation runs on load so error icons show before the user edits anything; its
            // result and outputs are discarded.
            Validate(out message, out failedControl);
        }

        /// <summary>
        /// ITestCaseConfiguratorPage.SaveAndValidate() implementation
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            // Save must run first, because Validate checks the action's stored configuration and
            // not the controls.
            Save();
            return Validate(out stMessage, out failedControl);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Kann die angegebene Standard-Windows-Funktion ausfuehren ?
            return false;
        }

        /// <summary>
        /// CanExecuteStandardCommand returns false for every command, so callers that check it
        /// first never reach this throw.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }


        #endregion

        #region methods
        /// <summary>
        /// Initiallize object selection and layout of the control.
        /// </summary>
        private void InitiallizeSelectObject()
        {
            // Only objects accepted by ObjectValidators.IsDeviceObject can be chosen as the device
            // path.
            _selectObjectControl.AllowedObjectCallback = ObjectValidators.IsDeviceObject;
            _selectObjectControl.Control.Anchor = ((AnchorStyles.Left | AnchorStyles.Right));
            _mainTableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 1);
            // Spanning two columns lets the picker fill the row next to the path label.
            _mainTableLayoutPanel.SetColumnSpan(_selectObjectControl.Control, 2);
        }

        #endregion

        #region events
        private void _defaultOrSpecificRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // All three buttons are wired here. The picker and its label are enabled only for the
            // device scope, so a path can be edited only when Save will keep it.
            _selectObjectControl.Control.Enabled = _devicePathLabel.Enabled = _clearSpecificPasswordRadioButton.Checked;
        }

        #endregion

        #region persist and validate

        /// <summary>
        /// Persists the values of the page
        /// </summary>
        public void Save()
        {
            // Exactly one branch writes the scope. "DevicePath" is kept only for the device scope
            // and removed otherwise, so switching to Default or All drops a path chosen earlier.
            // If no button were checked, the last branch would store "All".
            if (_clearSpecificPasswordRadioButton.Checked)
            {
                _dataAccess.UpdateString("LoginCredentialsScope", "Device");
                _dataAccess.UpdateString("DevicePath", _selectObjectControl.ObjectPath);
            }
            else if (_clearDefaultPasswordRadioButton.Checked)
            {
                _dataAccess.UpdateString("LoginCredentialsScope", "Default");
                _dataAccess.Remove("DevicePath");
            }
            else
            {
                _dataAccess.UpdateString("LoginCredentialsScope", "All");
                _dataAccess.Remove("DevicePath");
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

            // Earlier markers are cleared first, so a control that has become valid loses its
            // icon.
            _errorProvider.SetError(_globalOrSpecificGroupBox, "");
            _selectObjectControl.SetError("");

            ICollection<IMessage> messages;
            // An action that validates itself refreshes ValidationMessages; any other action is
            // checked by the static ValidateConfiguration.
            var validateable = _action as IValidateableObject;
            if (validateable != null)
            {
                // calculate messages only once and use cached messages for checks
                validateable.Validate();
                messages = validateable.ValidationMessages;
            }
            else
            {
                messages = TestActionClearLoginPassword.ValidateConfiguration(_action);
            }
            // A null list and an empty list both count as valid.
            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            // Messages are taken in list order. The first message for either known name fills
            // stMessage and failedControl, and every matching message sets its control's error
            // text, so a later message for the same control replaces the earlier one. Messages
            // with other names, and those that are not configuration messages, are ignored.
            foreach (var message in messages)
            {
                var configMessage = message as IConfigurationMessage;
                if (configMessage != null)
                {
                    switch (configMessage.Name)
                    {
                        case "LoginCredentialsScope":
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                failedControl = _globalOrSpecificGroupBox;
                            }
                            _errorProvider.SetError(_globalOrSpecificGroupBox, configMessage.Text);
                            break;

                        case "DevicePath":
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                failedControl = _selectObjectControl.Control;
                            }
                            _selectObjectControl.SetError(configMessage.Text);
                            break;
                    }
                }
            }

            // Also true when messages exist but none of them concerns these two entries.
            return failedControl == null;
        }

        #endregion

        #region events

        /// <summary>
        /// Execute the validation after the page was left.
        /// Used for centralized validation in testaction editor.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            // The result is ignored and e.Cancel is left unset, so focus can still leave a control
            // holding an invalid value; only the error icons report it.
            string message;
            Control failedControl;
            SaveAndValidate(out message, out failedControl);
        }
        #endregion

        #region designer
        /// <summary>
        /// Owns the error provider and tooltip, which Dispose releases.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel _mainTableLayoutPanel;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.GroupBox _globalOrSpecificGroupBox;
        private System.Windows.Forms.RadioButton _clearSpecificPasswordRadioButton;
        private System.Windows.Forms.RadioButton _clearDefaultPasswordRadioButton;
        private System.Windows.Forms.FlowLayoutPanel _globalOrSpecificFlowLayoutPanel;
        private System.Windows.Forms.RadioButton _clearAllPasswordsRadioButton;
        private System.Windows.Forms.Label _devicePathLabel;
        private System.Windows.Forms.TableLayoutPanel _globalOrSpecificTableLayoutPanel;
        private System.Windows.Forms.Label _IOnlineManager10WarningLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Checks the device-specific button before its CheckedChanged handler is attached, while
        /// the picker that the handler touches does not exist yet. It wires each radio button's
        /// Validating to OnValidating_SaveAndValidate. Texts, tooltips and layout come from the
        /// resource file.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClearLoginPasswordPage));
            this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._devicePathLabel = new System.Windows.Forms.Label();
            this._globalOrSpecificGroupBox = new System.Windows.Forms.GroupBox();
            this._globalOrSpecificTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._clearAllPasswordsRadioButton = new System.Windows.Forms.RadioButton();
            this._clearDefaultPasswordRadioButton = new System.Windows.Forms.RadioButton();
            this._clearSpecificPasswordRadioButton = new System.Windows.Forms.RadioButton();
            this._globalOrSpecificFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._IOnlineManager10WarningLabel = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._mainTableLayoutPanel.SuspendLayout();
            this._globalOrSpecificGroupBox.SuspendLayout();
            this._globalOrSpecificTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainTableLayoutPanel
            // 
            resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
            this._mainTableLayoutPanel.Controls.Add(this._devicePathLabel, 0, 1);
            this._mainTableLayoutPanel.Controls.Add(this._globalOrSpecificGroupBox, 0, 0);
            this._mainTableLayoutPanel.Controls.Add(this._IOnlineManager10WarningLabel, 0, 2);
            this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
            // 
            // _devicePathLabel
            // 
            resources.ApplyResources(this._devicePathLabel, "_devicePathLabel");
            this._devicePathLabel.Name = "_devicePathLabel";
            // 
            // _globalOrSpecificGroupBox
            // 
            resources.ApplyResources(this._globalOrSpecificGroupBox, "_globalOrSpecificGroupBox");
            this._mainTableLayoutPanel.SetColumnSpan(this._globalOrSpecificGroupBox, 3);
            this._globalOrSpecificGroupBox.Controls.Add(this._globalOrSpecificTableLayoutPanel);
            this._globalOrSpecificGroupBox.Controls.Add(this._globalOrSpecificFlowLayoutPanel);
            this._globalOrSpecificGroupBox.Name = "_globalOrSpecificGroupBox";
            this._globalOrSpecificGroupBox.TabStop = false;
            // 
            // _globalOrSpecificTableLayoutPanel
            // 
            resources.ApplyResources(this._globalOrSpecificTableLayoutPanel, "_globalOrSpecificTableLayoutPanel");
            this._globalOrSpecificTableLayoutPanel.Controls.Add(this._clearAllPasswordsRadioButton, 0, 2);
            this._globalOrSpecificTableLayoutPanel.Controls.Add(this._clearDefaultPasswordRadioButton, 0, 1);
            this._globalOrSpecificTableLayoutPanel.Controls.Add(this._clearSpecificPasswordRadioButton, 0, 0);
            this._globalOrSpecificTableLayoutPanel.Name = "_globalOrSpecificTableLayoutPanel";
            // 
            // _clearAllPasswordsRadioButton
            // 
            resources.ApplyResources(this._clearAllPasswordsRadioButton, "_clearAllPasswordsRadioButton");
            this._clearAllPasswordsRadioButton.Name = "_clearAllPasswordsRadioButton";
            this._clearAllPasswordsRadioButton.TabStop = true;
            this._clearAllPasswordsRadioButton.UseVisualStyleBackColor = true;
            this._clearAllPasswordsRadioButton.CheckedChanged += new System.EventHandler(this._defaultOrSpecificRadioButton_CheckedChanged);
            this._clearAllPasswordsRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _clearDefaultPasswordRadioButton
            // 
            resources.ApplyResources(this._clearDefaultPasswordRadioButton, "_clearDefaultPasswordRadioButton");
            this._clearDefaultPasswordRadioButton.Name = "_clearDefaultPasswordRadioButton";
            this._toolTip.SetToolTip(this._clearDefaultPasswordRadioButton, resources.GetString("_clearDefaultPasswordRadioButton.ToolTip"));
            this._clearDefaultPasswordRadioButton.UseVisualStyleBackColor = true;
            this._clearDefaultPasswordRadioButton.CheckedChanged += new System.EventHandler(this._defaultOrSpecificRadioButton_CheckedChanged);
            this._clearDefaultPasswordRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _clearSpecificPasswordRadioButton
            // 
            resources.ApplyResources(this._clearSpecificPasswordRadioButton, "_clearSpecificPasswordRadioButton");
            this._clearSpecificPasswordRadioButton.Checked = true;
            this._clearSpecificPasswordRadioButton.Name = "_clearSpecificPasswordRadioButton";
            this._clearSpecificPasswordRadioButton.TabStop = true;
            this._toolTip.SetToolTip(this._clearSpecificPasswordRadioButton, resources.GetString("_clearSpecificPasswordRadioButton.ToolTip"));
            this._clearSpecificPasswordRadioButton.UseVisualStyleBackColor = true;
            this._clearSpecificPasswordRadioButton.CheckedChanged += new System.EventHandler(this._defaultOrSpecificRadioButton_CheckedChanged);
            this._clearSpecificPasswordRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _globalOrSpecificFlowLayoutPanel
            // 
            resources.ApplyResources(this._globalOrSpecificFlowLayoutPanel, "_globalOrSpecificFlowLayoutPanel");
            this._globalOrSpecificFlowLayoutPanel.Name = "_globalOrSpecificFlowLayoutPanel";
            // 
            // _IOnlineManager10WarningLabel
            // 
            resources.ApplyResources(this._IOnlineManager10WarningLabel, "_IOnlineManager10WarningLabel");
            this._IOnlineManager10WarningLabel.BackColor = System.Drawing.Color.Yellow;
            this._mainTableLayoutPanel.SetColumnSpan(this._IOnlineManager10WarningLabel, 3);
            this._IOnlineManager10WarningLabel.ForeColor = System.Drawing.Color.Black;
            this._IOnlineManager10WarningLabel.Name = "_IOnlineManager10WarningLabel";
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // ClearLoginPasswordPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._mainTableLayoutPanel);
            this.Name = "ClearLoginPasswordPage";
            this._mainTableLayoutPanel.ResumeLayout(false);
            this._mainTableLayoutPanel.PerformLayout();
            this._globalOrSpecificGroupBox.ResumeLayout(false);
            this._globalOrSpecificGroupBox.PerformLayout();
            this._globalOrSpecificTableLayoutPanel.ResumeLayout(false);
            this._globalOrSpecificTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
