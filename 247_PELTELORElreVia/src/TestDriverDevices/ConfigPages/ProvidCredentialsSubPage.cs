/*
 * Provides the credentials sub-page of a device test action, storing "UseCredentials",
 * "LoginCredentialsScope" ("Device" or "Default"), "DeviceName", "LoginUsername" and
 * "LoginPassword" in the action's configuration. A constructor flag decides whether this page owns
 * "DeviceName" or leaves it to another page, in which case the device picker is hidden and never
 * written. The activation checkbox enables the credential fields and updates the page title shown
 * on a parent tab. Save writes nothing until credentials are activated or were stored before, and
 * Validate maps validation messages by key name to error icons on the matching controls.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_devices_setcommunicationpath.htm")]
    public class ProvideCredentialsSubPage : UserControl, ITestCaseConfiguratorPage2, ITestCaseConfiguratorPage
    {
        #region members
        readonly ITestAction _action;
        readonly ITestDataAccess _dataAccess;
        readonly ISelectObjectControl _selectObjectControl;

        private IContainer components;
        private TableLayoutPanel _globalOrSpecificTableLayoutPanel;
        private Label _devicePathLabel;
        private RadioButton _setAsSpecificPasswordRadioButton;
        private ToolTip _toolTip;
        private RadioButton _setAsDefaultPasswordRadioButton;
        private TableLayoutPanel _mainTableLayoutPanel;
        private Label _userNameLabel;
        private Label _passwordLabel;
        private GroupBox _globalOrSpecificGroupBox;
        private TextBox _userNameTextBox;
        private TextBox _passwordTextBox;
        private ErrorProvider _errorProvider;
        private CheckBox checkBoxActivate;
        
        /// <summary>
        /// When true, "DeviceName" belongs to another page: the picker is hidden, Save neither
        /// writes nor removes that key, and its errors never set the failed control.
        /// </summary>
        private bool _bDeviceNameDefinedByFirstPage = true;
        #endregion

        public ProvideCredentialsSubPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// this() runs first so the radio button and the other designer controls exist before their
        /// text is set.
        /// </summary>
        public ProvideCredentialsSubPage(ITestAction action, bool deviceNameDefinedByFirstPage) : this()
        {
            _bDeviceNameDefinedByFirstPage = deviceNameDefinedByFirstPage;
            if (_bDeviceNameDefinedByFirstPage)
                _setAsSpecificPasswordRadioButton.Text = Strings.Label_SpecifiedDevice;
            else
                _setAsSpecificPasswordRadioButton.Text = Strings.Label_FollowingDevice;

            this._action = action;
            this._dataAccess = Helpers.CreateTestDataAccess(action);
            _selectObjectControl = APEnvironment.CreateSelectObjectControl();
            InitiallizeSelectObject();

            // Negative padding draws each error icon 20 pixels further left than the default,
            // overlapping the control instead of sitting outside it.
            _errorProvider.SetIconPadding(this._globalOrSpecificGroupBox, -20);
            _errorProvider.SetIconPadding(this._userNameTextBox, -20);
            _errorProvider.SetIconPadding(this._passwordTextBox, -20);
            _selectObjectControl.Control.Validating += new System.ComponentModel.CancelEventHandler(OnValidating_SaveAndValidate);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }	

        #region ITestCaseConfiguratorPage2 Members
        public string PageName
        {
	        get 
	        {
		        string s = Strings.PageTitle_Credentials;
                string sAddOn = "";
                // Gives a title of the form "{title} ({addon})", with the addon depending on
                // whether credentials are active.
                if (this.checkBoxActivate.Checked)
                    sAddOn = Strings.PageTitleAddon_Credentials_Active;
                else
                    sAddOn = Strings.PageTitleAddon_Credentials_Inactive;

                return string.Format("{0} ({1})", s, sAddOn);
	        }
        }

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }	
	
        public void Reload()
        {
            checkBoxActivate.Checked = _dataAccess.ReadBool("UseCredentials", false);
            // Any stored scope other than "Default", including a missing key (read as "Device"),
            // selects the device-specific option.
            if( _dataAccess.ReadString("LoginCredentialsScope", "Device").Equals("Default") )
                _setAsDefaultPasswordRadioButton.Checked = true;
            else
                _setAsSpecificPasswordRadioButton.Checked = true;
            // Loaded even when the picker is hidden, so its value is present for validation.
            _selectObjectControl.ObjectPath = _dataAccess.ReadString("DeviceName", string.Empty);
            if (_bDeviceNameDefinedByFirstPage)
            {// hide device path in subdialog
                _selectObjectControl.Control.Visible = false;
                _devicePathLabel.Visible = false;
            }
            _userNameTextBox.Text = _dataAccess.ReadString("LoginUsername", string.Empty);
            _passwordTextBox.Text = _dataAccess.ReadString("LoginPassword", string.Empty);
            
            
            // On a new action with the checkbox unchecked, Save writes nothing, so the
            // configuration can still be empty afterwards.
            if (_action.Configuration.Count == 0)
                Save(); // ensure that there is at least one argument, so when don't change anything in the dialog, nothing gets lost!

            string s;
            Control c;
            Validate(out s, out c);
            // Needed because setting Checked to its current value raises no CheckedChanged, which
            // would leave the enabled states unset.
            UpdateEnabledStates(checkBoxActivate.Checked);
        }

        public bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
        {
		    stMessage = null;
		    failedControl = null;
		    Save();
            // Save runs first because validation reads the action's stored configuration.
            return Validate(out stMessage, out failedControl);
        }

        #endregion
	
        #region ICommandTarget Members
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }
        #endregion

        #region private methodes

        void InitiallizeSelectObject()
        {
            _selectObjectControl.AllowedObjectCallback = ObjectValidators.IsDeviceObject;
            _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            // Column 1, row 1 places the picker beside _devicePathLabel and between the two radio
            // buttons in rows 0 and 2.
            _globalOrSpecificTableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 1);
        }

        private void _defaultOrSpecificRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Path Edit and Browse Button are only enabled when device-specific checkbox is chosen and activated
            _selectObjectControl.Control.Enabled = _devicePathLabel.Enabled = _setAsSpecificPasswordRadioButton.Checked;
        }

        public void Save()
        {
            // Do not write test object when all settings are untouched/default:
            //  User did not activate test object edit mask, and test object has not been edited before
            if (_dataAccess.Exists("UseCredentials")
                || this.checkBoxActivate.Checked)
            {
                // This could be edit of an old test object, or user activated credential edit mask now 
                _dataAccess.UpdateBool("UseCredentials", checkBoxActivate.Checked);
                // The scope and "DeviceName" are kept consistent: "Device" stores the picker's
                // path, "Default" removes any stored device, but only when this page owns that
                // key.
                if (_setAsSpecificPasswordRadioButton.Checked)
                {
                    _dataAccess.UpdateString("LoginCredentialsScope", "Device");
                    if (!_bDeviceNameDefinedByFirstPage)
                        _dataAccess.UpdateString("DeviceName", _selectObjectControl.ObjectPath);
                }
                else
                {
                    _dataAccess.UpdateString("LoginCredentialsScope", "Default");
                    if (!_bDeviceNameDefinedByFirstPage)
                        _dataAccess.Remove("DeviceName");
                }
                // Username and password are written whichever scope is chosen.
                _dataAccess.UpdateString("LoginUsername", _userNameTextBox.Text);
                _dataAccess.UpdateString("LoginPassword", _passwordTextBox.Text);
            }
        }
        #endregion
	
        #region ITestCaseConfiguratorPage2 Members
        public bool CanSave
        {
            get { return true; }
        }
        #endregion

        /// <summary>
        /// Validates the configuration described by this page and sets the error provider state of all
        /// controls not being set correctly. 
        /// </summary>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // clear all errors:
            _errorProvider.SetError(this._globalOrSpecificGroupBox, string.Empty);
            // All four error marks are cleared first, so a field that is now valid loses its old
            // error.
            _selectObjectControl.SetError(string.Empty);
            _errorProvider.SetError(this._userNameTextBox, string.Empty);
            _errorProvider.SetError(this._passwordTextBox, string.Empty);

            ICollection<IMessage> validationMessages = null;
            IValidateableObject validateableObject = this._action as IValidateableObject;
            if (validateableObject != null)
            {
                // ask action for validation messages
                validateableObject.Validate();
                validationMessages = validateableObject.ValidationMessages;
            }
            else
                // ask action for validation messages cause it does not supply the interface IValidateableObject
                validationMessages = TestActionSetCommunicationPath.ValidateConfiguration(this._action);

            if (validationMessages == null || validationMessages.Count == 0)
                return true; // OK! no validation errors

            // go through all messages and set error flags at GUI
            foreach(IMessage currentMessage in validationMessages)
            {
                IConfigurationMessage currentConfigMessage = currentMessage as IConfigurationMessage;
                if(currentConfigMessage == null)
                    continue;
                
                // Messages with other names are skipped, and within each name the first message is
                // the one reported, while the last one is the one displayed.
                switch (currentConfigMessage.Name)
                {
                case "LoginCredentialsScope":
                    if(failedControl == null)
                    {
                        stMessage = currentConfigMessage.Text;
                        failedControl = this._globalOrSpecificGroupBox;
                    }
                    this._errorProvider.SetError(this._globalOrSpecificGroupBox, currentConfigMessage.Text);
                    break;
                case "DeviceName":
                    if(failedControl == null)
                    {
                        // A "DeviceName" error is still shown on the picker, but when another page
                        // owns that key it is not treated as a failure, so a configuration whose
                        // only message is for "DeviceName" returns true.
                        if (!_bDeviceNameDefinedByFirstPage)
                        {
                            stMessage = currentConfigMessage.Text;
                            failedControl = this._selectObjectControl.Control;
                        }
                    }
                    this._selectObjectControl.SetError(currentConfigMessage.Text);
                    break;
                case "LoginUsername":
                    if(failedControl == null)
                    {
                        stMessage = currentConfigMessage.Text;
                        failedControl = this._userNameTextBox;
                    }
                    this._errorProvider.SetError(this._userNameTextBox, currentConfigMessage.Text);
                    break;
                case "LoginPassword":
                    if(failedControl == null)
                    {
                        stMessage = currentConfigMessage.Text;
                        failedControl = this._passwordTextBox;	
                    }
                    this._errorProvider.SetError(this._passwordTextBox, currentConfigMessage.Text);
                    break;
                }
            } // end foreach

            // True unless a message hit one of the keys handled above.
            return failedControl == null;
        } // end Validate

        void OnValidating_SaveAndValidate(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            // Result discarded and e.Cancel never set, so focus can always leave the picker.
            this.SaveAndValidate(out stMessage, out failedControl);
        }

        private void checkBoxActivate_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates(checkBoxActivate.Checked);

            // Only a page placed directly on a TabPage gets its tab text updated to match the new
            // title.
            TabPage tabPageParent = this.Parent as TabPage;
            if (tabPageParent != null)
                tabPageParent.Text = PageName;
        }

        /// <summary>
        /// The checkbox itself stays enabled so credentials can be switched back on, and the
        /// picker's own enabled state is left unchanged here.
        /// </summary>
        private void UpdateEnabledStates(bool bEnabledState)
        {
            _globalOrSpecificGroupBox.Enabled       = bEnabledState;
            _passwordTextBox.Enabled                = bEnabledState;
            _userNameTextBox.Enabled                = bEnabledState;
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProvideCredentialsSubPage));
            _globalOrSpecificTableLayoutPanel = new TableLayoutPanel();
            _devicePathLabel = new Label();
            _setAsSpecificPasswordRadioButton = new RadioButton();
            _setAsDefaultPasswordRadioButton = new RadioButton();
            _mainTableLayoutPanel = new TableLayoutPanel();
            _userNameLabel = new Label();
            _passwordLabel = new Label();
            _globalOrSpecificGroupBox = new GroupBox();
            _userNameTextBox = new TextBox();
            _passwordTextBox = new TextBox();
            checkBoxActivate = new CheckBox();
            _errorProvider = new ErrorProvider(components);
            _toolTip = new ToolTip(components);
            _globalOrSpecificTableLayoutPanel.SuspendLayout();
            _mainTableLayoutPanel.SuspendLayout();
            _globalOrSpecificGroupBox.SuspendLayout();
            ((ISupportInitialize)_errorProvider).BeginInit();
            SuspendLayout();
            // 
            // _globalOrSpecificTableLayoutPanel
            // 
            resources.ApplyResources(_globalOrSpecificTableLayoutPanel, "_globalOrSpecificTableLayoutPanel");
            _globalOrSpecificTableLayoutPanel.Controls.Add(_devicePathLabel, 0, 1);
            _globalOrSpecificTableLayoutPanel.Controls.Add(_setAsSpecificPasswordRadioButton, 0, 0);
            _globalOrSpecificTableLayoutPanel.Controls.Add(_setAsDefaultPasswordRadioButton, 0, 2);
            _globalOrSpecificTableLayoutPanel.Name = "_globalOrSpecificTableLayoutPanel";
            // 
            // _devicePathLabel
            // 
            resources.ApplyResources(_devicePathLabel, "_devicePathLabel");
            _devicePathLabel.Name = "_devicePathLabel";
            // 
            // _setAsSpecificPasswordRadioButton
            // 
            resources.ApplyResources(_setAsSpecificPasswordRadioButton, "_setAsSpecificPasswordRadioButton");
            _setAsSpecificPasswordRadioButton.Checked = true;
            _globalOrSpecificTableLayoutPanel.SetColumnSpan(_setAsSpecificPasswordRadioButton, 2);
            _setAsSpecificPasswordRadioButton.Name = "_setAsSpecificPasswordRadioButton";
            _setAsSpecificPasswordRadioButton.TabStop = true;
            _toolTip.SetToolTip(_setAsSpecificPasswordRadioButton, resources.GetString("_setAsSpecificPasswordRadioButton.ToolTip"));
            _setAsSpecificPasswordRadioButton.UseVisualStyleBackColor = true;
            // 
            // _setAsDefaultPasswordRadioButton
            // 
            resources.ApplyResources(_setAsDefaultPasswordRadioButton, "_setAsDefaultPasswordRadioButton");
            _globalOrSpecificTableLayoutPanel.SetColumnSpan(_setAsDefaultPasswordRadioButton, 2);
            _setAsDefaultPasswordRadioButton.Name = "_setAsDefaultPasswordRadioButton";
            _toolTip.SetToolTip(_setAsDefaultPasswordRadioButton, resources.GetString("_setAsDefaultPasswordRadioButton.ToolTip"));
            _setAsDefaultPasswordRadioButton.UseVisualStyleBackColor = true;
            // 
            // _mainTableLayoutPanel
            // 
            resources.ApplyResources(_mainTableLayoutPanel, "_mainTableLayoutPanel");
            _mainTableLayoutPanel.Controls.Add(_userNameLabel, 0, 1);
            _mainTableLayoutPanel.Controls.Add(_passwordLabel, 0, 2);
            _mainTableLayoutPanel.Controls.Add(_globalOrSpecificGroupBox, 0, 3);
            _mainTableLayoutPanel.Controls.Add(_userNameTextBox, 1, 1);
            _mainTableLayoutPanel.Controls.Add(_passwordTextBox, 1, 2);
            _mainTableLayoutPanel.Controls.Add(checkBoxActivate, 0, 0);
            _mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
            // 
            // _userNameLabel
            // 
            resources.ApplyResources(_userNameLabel, "_userNameLabel");
            _userNameLabel.Name = "_userNameLabel";
            // 
            // _passwordLabel
            // 
            resources.ApplyResources(_passwordLabel, "_passwordLabel");
            _passwordLabel.Name = "_passwordLabel";
            // 
            // _globalOrSpecificGroupBox
            // 
            resources.ApplyResources(_globalOrSpecificGroupBox, "_globalOrSpecificGroupBox");
            _mainTableLayoutPanel.SetColumnSpan(_globalOrSpecificGroupBox, 3);
            _globalOrSpecificGroupBox.Controls.Add(_globalOrSpecificTableLayoutPanel);
            _globalOrSpecificGroupBox.Name = "_globalOrSpecificGroupBox";
            _globalOrSpecificGroupBox.TabStop = false;
            // 
            // _userNameTextBox
            // 
            resources.ApplyResources(_userNameTextBox, "_userNameTextBox");
            _userNameTextBox.Name = "_userNameTextBox";
            // 
            // _passwordTextBox
            // 
            resources.ApplyResources(_passwordTextBox, "_passwordTextBox");
            _passwordTextBox.Name = "_passwordTextBox";
            // 
            // checkBoxActivate
            // 
            resources.ApplyResources(checkBoxActivate, "checkBoxActivate");
            checkBoxActivate.Name = "checkBoxActivate";
            _toolTip.SetToolTip(checkBoxActivate, resources.GetString("checkBoxActivate.ToolTip"));
            checkBoxActivate.UseVisualStyleBackColor = true;
            checkBoxActivate.CheckedChanged += new EventHandler(checkBoxActivate_CheckedChanged);
            // 
            // _errorProvider
            // 
            _errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            _errorProvider.ContainerControl = this;
            // 
            // ProvideCredentialsSubPage
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_mainTableLayoutPanel);
            Name = "ProvideCredentialsSubPage";
            _globalOrSpecificTableLayoutPanel.ResumeLayout(false);
            _globalOrSpecificTableLayoutPanel.PerformLayout();
            _mainTableLayoutPanel.ResumeLayout(false);
            _mainTableLayoutPanel.PerformLayout();
            _globalOrSpecificGroupBox.ResumeLayout(false);
            _globalOrSpecificGroupBox.PerformLayout();
            ((ISupportInitialize)_errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

    }


    /// <summary>
    /// Implements a checkbox being readonly, which means the checked state
    /// cannot be changed by user. The control acts like a label with an bitmap.
    /// </summary>
    class ReadOnlyCheckBox : CheckBox
    {
        /// <summary>
        /// Mouse enter and leave are swallowed, so the base class's hover handling never runs.
        /// </summary>
        protected override void OnMouseEnter(System.EventArgs eventargs)
        {
        }
        protected override void OnMouseLeave(System.EventArgs eventargs)
        {
        }
        /// <summary>
        /// Mouse down and up are not passed to the base class, so its mouse handling, including
        /// pressing the box, does not run.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs mevent)
        {
        }
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs mevent)
        {
        }
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // Space is marked suppressed and not passed on, while every other key reaches the base
            // handler unchanged.
            if (e.KeyCode == System.Windows.Forms.Keys.Space)
            {
                e.SuppressKeyPress = true;
                return;
            }
            base.OnKeyDown (e);
        }
    }
}
