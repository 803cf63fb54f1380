/*
 * Lets the user turn login credentials on or off for a test action, choose whether they apply to
 * one device or as the default, and enter a username and password. The constructor wires in a
 * device selector and binds a DeviceCredentialsModel to a binding source. Reload replaces that
 * model with the stored configuration and copies it into the controls. Save writes the control
 * values both through the data wrapper and into the model. SaveAndValidate runs Save and then
 * Validate, and it is called by the host and also whenever the device selector loses focus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

using PELTELOR.ElreVia.TestDriverDeviceObject;
using PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
    public class ProvideCredentialsSubPage : UserControl, ITestCaseConfiguratorPage2
    {
        //----------------------
        //--- Private 
        #region --- private ---

        readonly ITestAction _action;
        readonly ITestDataAccess _dataAccess;
        readonly ISelectObjectControl _selectObjectControl;

        //----------------------
        DeviceCredentialsModel _internalDatamodel;
        /// <summary>
        /// When true, the device name comes from another page, so Reload hides the device selector
        /// and Save never writes or removes DeviceName.
        /// </summary>
        private bool _bDeviceNameDefinedByFirstPage = true;

        #endregion

        #region --- designer ---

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
        private BindingSource deviceCredentialsModelBindingSource;

        #endregion

        //----
        public ProvideCredentialsSubPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The title carries an active or inactive suffix from the checkbox, and
        /// checkBoxActivate_CheckedChanged copies it onto the owning tab so the tab shows the
        /// current state.
        /// </summary>
        public string PageName
        {
            get
            {
                string stTitle = Strings.PageTitle_Credentials;
                string stAddon = "";
                if (checkBoxActivate.Checked)
                    stAddon = Strings.PageTitleAddon_Credentials_Active;
                else
                    stAddon = Strings.PageTitleAddon_Credentials_Inactive;
                return string.Format("{0} ({1})", stTitle, stAddon);
            }
        }

        public Control Control => this;

        public ProvideCredentialsSubPage(ITestAction action, bool deviceNameDefinedByFirstPage)
            : this()
        {
            _bDeviceNameDefinedByFirstPage = deviceNameDefinedByFirstPage;

            if (_bDeviceNameDefinedByFirstPage == true)
            {
                _setAsSpecificPasswordRadioButton.Text = Strings.Label_SpecifiedDevice;
            }
            else
            {
                _setAsSpecificPasswordRadioButton.Text = Strings.Label_FollowingDevice;
            }

            _action = action;
            // Save writes every key through this wrapper.
            _dataAccess = TestDriverShared.DeviceObject.Util.CreateDataWrapper(action);
            _selectObjectControl = APEnvironment.CreateSelectObjectControl();

            InitiallizeSelectObject();

            // A padding of -20 moves each error icon 20 pixels toward its control rather than
            // placing it beside the control.
            _errorProvider.SetIconPadding(_globalOrSpecificGroupBox, -20);
            _errorProvider.SetIconPadding(_userNameTextBox, -20);
            _errorProvider.SetIconPadding(_passwordTextBox, -20);
            // When focus leaves the device selector, SaveAndValidate runs, so the chosen path is
            // stored without waiting for the host.
            _selectObjectControl.Control.Validating += new CancelEventHandler(OnValidating_SaveAndValidate);

            // BeginInit and EndInit bracket the data source change; the designer binds only the
            // username text to LoginUsername.
            _internalDatamodel = new DeviceCredentialsModel(deviceNameDefinedByFirstPage);
            ((System.ComponentModel.ISupportInitialize)deviceCredentialsModelBindingSource).BeginInit();
            deviceCredentialsModelBindingSource.DataSource = _internalDatamodel;
            ((System.ComponentModel.ISupportInitialize)deviceCredentialsModelBindingSource).EndInit();
            //  Binding is done in Designer
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Replaces the model with the stored configuration, then pushes it into the controls in
        /// the order visibility, checkbox, scope, then text fields.
        /// </summary>
        public void Reload()
        {
            ((System.ComponentModel.ISupportInitialize)deviceCredentialsModelBindingSource).BeginInit();
            TestConfigData conf = new TestConfigData(_action);
            _internalDatamodel = conf.LoadDeviceCredentialsConfig(_action, _bDeviceNameDefinedByFirstPage);
            deviceCredentialsModelBindingSource.DataSource = _internalDatamodel;

            ((System.ComponentModel.ISupportInitialize)deviceCredentialsModelBindingSource).EndInit();
            if (true == _bDeviceNameDefinedByFirstPage) // new model feature
            {
                _selectObjectControl.Control.Visible = false;
                _devicePathLabel.Visible = false;
            }

            // Allways use the actual settings
            checkBoxActivate.Checked = _internalDatamodel.UseCredentials;

            // Without stored settings the controls keep their designer defaults: specific scope
            // checked and empty username and password.
            if (_internalDatamodel.IsInitialized == true) // Settings exist
            {
                if (_internalDatamodel.IsSpecific == true)
                    _setAsSpecificPasswordRadioButton.Checked = true;
                else
                    _setAsDefaultPasswordRadioButton.Checked = true;

                _selectObjectControl.ObjectPath = _internalDatamodel.DeviceName;
                _userNameTextBox.Text = _internalDatamodel.LoginUsername;
                _passwordTextBox.Text = _internalDatamodel.LoginPassword;
            }

            // An action with no configuration entries is saved at once, but Save writes only if
            // the checkbox is checked, because IsInitialized is false here.
            if (_action.Configuration.Count == 0)
            {
                this.Save();
            }
            string stMessage;
            Control failedControl;
            // The Validate result is ignored here.
            Validate(out stMessage, out failedControl);
            // Called directly because setting Checked to the value it already has raises no
            // CheckedChanged, so the handler would not update the enabled states.
            UpdateEnabledStates(checkBoxActivate.Checked);
        }


        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            Save();

            return Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// This page supports no standard commands, and ExecuteStandardCommand throws for every
        /// GUID.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        #region --- private ---


        /// <summary>
        /// Only objects accepted by IsDeviceObject can be picked, and the selector goes into column
        /// 1 of row 1, beside _devicePathLabel in column 0.
        /// </summary>
        private void InitiallizeSelectObject()
        {
            _selectObjectControl.AllowedObjectCallback =
                new AllowedObjectDelegate(TestDriverShared.DeviceObject.Util.IsDeviceObject);

            _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _globalOrSpecificTableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 1);
        }
        /// <summary>
        /// Enables the selector and its label only for the device-specific scope.
        /// </summary>
        private void _defaultOrSpecificRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _selectObjectControl.Control.Enabled = _devicePathLabel.Enabled = _setAsSpecificPasswordRadioButton.Checked;
        }

        #endregion

        /// <summary>
        /// Writes nothing until settings exist or the checkbox is checked. For example, on a new
        /// action with the box unchecked nothing is stored; once checked, IsInitialized becomes
        /// true, so a later uncheck still stores UseCredentials as false.
        /// </summary>
        public void Save()
        {
            if (_internalDatamodel.IsInitialized || checkBoxActivate.Checked)
            {
                _dataAccess.UpdateBool("UseCredentials", checkBoxActivate.Checked);
                _internalDatamodel.IsInitialized = true;
                _internalDatamodel.UseCredentials = checkBoxActivate.Checked;

                if (_setAsSpecificPasswordRadioButton.Checked == true)
                {
                    _dataAccess.UpdateString("LoginCredentialsScope", "Device");
                    _internalDatamodel.LoginCredentialsScope = "Device";
                    // New model feature
                    if (false == _bDeviceNameDefinedByFirstPage)
                    {
                        // The device path is taken from the selector only when this page owns the
                        // device name.
                        _dataAccess.UpdateString("DeviceName", _selectObjectControl.ObjectPath);
                        _internalDatamodel.DeviceName = _selectObjectControl.ObjectPath;
                    }
                }
                else
                {
                    _dataAccess.UpdateString("LoginCredentialsScope", "Default");
                    _internalDatamodel.LoginCredentialsScope = "Default";
                    // New model feature
                    if (false == _bDeviceNameDefinedByFirstPage)
                    {
                        // The default scope drops the stored device name so that no stale path
                        // stays behind.
                        _dataAccess.Remove("DeviceName");
                        _internalDatamodel.DeviceName = "";
                    }
                }

                // Username and password are stored for both scopes.
                _dataAccess.UpdateString("LoginUsername", _userNameTextBox.Text);
                _internalDatamodel.LoginUsername = _userNameTextBox.Text;
                _dataAccess.UpdateString("LoginPassword", _passwordTextBox.Text);
                _internalDatamodel.LoginPassword = _passwordTextBox.Text;
            }
        }

        public bool CanSave => true;

        /// <summary>
        /// Always succeeds, with an empty message and no failed control.
        /// </summary>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = string.Empty;
            failedControl = null;
            return true;
        }


        // More or less the same as SaveAndValidate
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;

            this.SaveAndValidate(out stMessage, out failedControl);
        }

        private void checkBoxActivate_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates(checkBoxActivate.Checked);

            // Pagetitle
            TabPage tabPageOwner = this.Parent as TabPage;
            if (tabPageOwner != null)
            {
                tabPageOwner.Text = this.PageName;
            }
        }

        /// <summary>
        /// The checkbox is left enabled so the user can switch the credentials back on.
        /// </summary>
        private void UpdateEnabledStates(bool bEnabledState)
        {
            _globalOrSpecificGroupBox.Enabled = bEnabledState;
            _passwordTextBox.Enabled = bEnabledState;
            _userNameTextBox.Enabled = bEnabledState;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The username box is bound to LoginUsername, but the password box is not bound and is
        /// filled only in Reload. The error provider also reads its errors from the binding source.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProvideCredentialsSubPage));
            this._globalOrSpecificTableLayoutPanel = new TableLayoutPanel();
            this._devicePathLabel = new Label();
            this._setAsSpecificPasswordRadioButton = new RadioButton();
            this._setAsDefaultPasswordRadioButton = new RadioButton();
            this._mainTableLayoutPanel = new TableLayoutPanel();
            this._userNameLabel = new Label();
            this._passwordLabel = new Label();
            this._globalOrSpecificGroupBox = new GroupBox();
            this._userNameTextBox = new TextBox();
            this.deviceCredentialsModelBindingSource = new BindingSource(this.components);
            this._passwordTextBox = new TextBox();
            this.checkBoxActivate = new CheckBox();
            this._errorProvider = new ErrorProvider(this.components);
            this._toolTip = new ToolTip(this.components);
            this._globalOrSpecificTableLayoutPanel.SuspendLayout();
            this._mainTableLayoutPanel.SuspendLayout();
            this._globalOrSpecificGroupBox.SuspendLayout();
            ((ISupportInitialize)this.deviceCredentialsModelBindingSource).BeginInit();
            ((ISupportInitialize)this._errorProvider).BeginInit();
            this.SuspendLayout();
            // 
            // _globalOrSpecificTableLayoutPanel
            // 
            resources.ApplyResources(this._globalOrSpecificTableLayoutPanel, "_globalOrSpecificTableLayoutPanel");
            this._globalOrSpecificTableLayoutPanel.Controls.Add(this._devicePathLabel, 0, 1);
            this._globalOrSpecificTableLayoutPanel.Controls.Add(this._setAsSpecificPasswordRadioButton, 0, 0);
            this._globalOrSpecificTableLayoutPanel.Controls.Add(this._setAsDefaultPasswordRadioButton, 0, 2);
            this._globalOrSpecificTableLayoutPanel.Name = "_globalOrSpecificTableLayoutPanel";
            // 
            // _devicePathLabel
            // 
            resources.ApplyResources(this._devicePathLabel, "_devicePathLabel");
            this._devicePathLabel.Name = "_devicePathLabel";
            // 
            // _setAsSpecificPasswordRadioButton
            // 
            resources.ApplyResources(this._setAsSpecificPasswordRadioButton, "_setAsSpecificPasswordRadioButton");
            this._setAsSpecificPasswordRadioButton.Checked = true;
            this._globalOrSpecificTableLayoutPanel.SetColumnSpan(this._setAsSpecificPasswordRadioButton, 2);
            this._setAsSpecificPasswordRadioButton.Name = "_setAsSpecificPasswordRadioButton";
            this._setAsSpecificPasswordRadioButton.TabStop = true;
            this._toolTip.SetToolTip(this._setAsSpecificPasswordRadioButton, resources.GetString("_setAsSpecificPasswordRadioButton.ToolTip"));
            this._setAsSpecificPasswordRadioButton.UseVisualStyleBackColor = true;
            // 
            // _setAsDefaultPasswordRadioButton
            // 
            resources.ApplyResources(this._setAsDefaultPasswordRadioButton, "_setAsDefaultPasswordRadioButton");
            this._globalOrSpecificTableLayoutPanel.SetColumnSpan(this._setAsDefaultPasswordRadioButton, 2);
            this._setAsDefaultPasswordRadioButton.Name = "_setAsDefaultPasswordRadioButton";
            this._toolTip.SetToolTip(this._setAsDefaultPasswordRadioButton, resources.GetString("_setAsDefaultPasswordRadioButton.ToolTip"));
            this._setAsDefaultPasswordRadioButton.UseVisualStyleBackColor = true;
            // 
            // _mainTableLayoutPanel
            // 
            resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
            this._mainTableLayoutPanel.Controls.Add(this._userNameLabel, 0, 1);
            this._mainTableLayoutPanel.Controls.Add(this._passwordLabel, 0, 2);
            this._mainTableLayoutPanel.Controls.Add(this._globalOrSpecificGroupBox, 0, 3);
            this._mainTableLayoutPanel.Controls.Add(this._userNameTextBox, 1, 1);
            this._mainTableLayoutPanel.Controls.Add(this._passwordTextBox, 1, 2);
            this._mainTableLayoutPanel.Controls.Add(this.checkBoxActivate, 0, 0);
            this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
            // 
            // _userNameLabel
            // 
            resources.ApplyResources(this._userNameLabel, "_userNameLabel");
            this._userNameLabel.Name = "_userNameLabel";
            // 
            // _passwordLabel
            // 
            resources.ApplyResources(this._passwordLabel, "_passwordLabel");
            this._passwordLabel.Name = "_passwordLabel";
            // 
            // _globalOrSpecificGroupBox
            // 
            resources.ApplyResources(this._globalOrSpecificGroupBox, "_globalOrSpecificGroupBox");
            this._mainTableLayoutPanel.SetColumnSpan(this._globalOrSpecificGroupBox, 3);
            this._globalOrSpecificGroupBox.Controls.Add(this._globalOrSpecificTableLayoutPanel);
            this._globalOrSpecificGroupBox.Name = "_globalOrSpecificGroupBox";
            this._globalOrSpecificGroupBox.TabStop = false;
            // 
            // _userNameTextBox
            // 
            resources.ApplyResources(this._userNameTextBox, "_userNameTextBox");
            this._userNameTextBox.DataBindings.Add(new Binding("Text", this.deviceCredentialsModelBindingSource, "LoginUsername", true));
            this._userNameTextBox.Name = "_userNameTextBox";
            // 
            // deviceCredentialsModelBindingSource
            // 
            this.deviceCredentialsModelBindingSource.DataSource = typeof(DeviceCredentialsModel);
            // 
            // _passwordTextBox
            // 
            resources.ApplyResources(this._passwordTextBox, "_passwordTextBox");
            this._passwordTextBox.Name = "_passwordTextBox";
            // 
            // checkBoxActivate
            // 
            resources.ApplyResources(this.checkBoxActivate, "checkBoxActivate");
            this.checkBoxActivate.Name = "checkBoxActivate";
            this.checkBoxActivate.UseVisualStyleBackColor = true;
            this.checkBoxActivate.CheckedChanged += new EventHandler(this.checkBoxActivate_CheckedChanged);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            this._errorProvider.DataSource = this.deviceCredentialsModelBindingSource;
            // 
            // ProvideCredentialsSubPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._mainTableLayoutPanel);
            this.Name = "ProvideCredentialsSubPage";
            this._globalOrSpecificTableLayoutPanel.ResumeLayout(false);
            this._globalOrSpecificTableLayoutPanel.PerformLayout();
            this._mainTableLayoutPanel.ResumeLayout(false);
            this._mainTableLayoutPanel.PerformLayout();
            this._globalOrSpecificGroupBox.ResumeLayout(false);
            this._globalOrSpecificGroupBox.PerformLayout();
            ((ISupportInitialize)this.deviceCredentialsModelBindingSource).EndInit();
            ((ISupportInitialize)this._errorProvider).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
