using System;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.TestManager.Editor;

	[AssociatedOnlineHelpTopicAttribute(
		"elrevia_test_manager.chm::/_tm_test_action_devices_provideloginpassword.htm")]
	public class ProvideLoginPasswordPage : System.Windows.Forms.UserControl, ITestCaseConfiguratorPage2
	{
		readonly PELTELOR.ElreVia.TestManager.Storage.ITestAction _action;
		readonly PELTELOR.ElreVia.TestManager.ITestDataAccess _dataAccess;
		readonly PELTELOR.ElreVia.TestManager.Controls.ISelectObjectControl _selectObjectControl;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel _mainTableLayoutPanel;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.Label _devicePathLabel;
		private System.Windows.Forms.Label _userNameLabel;
		private System.Windows.Forms.Label _passwordLabel;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.GroupBox _globalOrSpecificGroupBox;
		private System.Windows.Forms.RadioButton _setAsSpecificPasswordRadioButton;
		private System.Windows.Forms.RadioButton _setAsDefaultPasswordRadioButton;
		private System.Windows.Forms.TextBox _userNameTextBox;
		private System.Windows.Forms.TextBox _passwordTextBox;
		private System.Windows.Forms.TableLayoutPanel _globalOrSpecificTableLayoutPanel;

		public ProvideLoginPasswordPage()
		{
			InitializeComponent();
		}

		public ProvideLoginPasswordPage(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
			: this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(action);
			_selectObjectControl = APEnvironment.CreateSelectObjectControl();

			InitiallizeSelectObject();
			_errorProvider.SetIconPadding(_globalOrSpecificGroupBox, -20);
			_errorProvider.SetIconPadding(_userNameTextBox, -20);
			_errorProvider.SetIconPadding(_passwordTextBox, -20);
			_selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}

		#region ITestCaseConfiguratorPage Members

		public string PageName
		{
			get { return null; }
		}

		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		public void Reload()
		{
			if (_dataAccess.ReadString("LoginCredentialsScope", "Device").Equals("Default"))
			{
				_setAsDefaultPasswordRadioButton.Checked = true;
			}
			else
			{
				_setAsSpecificPasswordRadioButton.Checked = true;
			}
			_selectObjectControl.ObjectPath = _dataAccess.ReadString("DevicePath", string.Empty);
			_userNameTextBox.Text = _dataAccess.ReadString("LoginUsername", string.Empty);
			_passwordTextBox.Text = _dataAccess.ReadString("LoginPassword", string.Empty);
			if (_action.Configuration.Count == 0)
			{
				// anytime configuration data are missing (e.g. loading a project which was created with an older 
				// version of test manager) the values shown on the individual pages should be used as default values and immediately be stored into the data
				// to have these default configuration when the page is never loaded/saved in the same session or test case
				Save();
			}
			Validate(out _, out _);
		}

		public bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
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
			throw new InvalidOperationException(Strings.Error_NotSupported);
		}
		#endregion

		void InitiallizeSelectObject()
		{
			_selectObjectControl.AllowedObjectCallback = ObjectValidators.IsDeviceObject;
			_selectObjectControl.Control.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			_globalOrSpecificTableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 1);
		}

		private void _defaultOrSpecificRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			_selectObjectControl.Control.Enabled = _devicePathLabel.Enabled = _setAsSpecificPasswordRadioButton.Checked;
		}

		public void Save()
		{
			if (_setAsSpecificPasswordRadioButton.Checked)
			{
				_dataAccess.UpdateString("LoginCredentialsScope", "Device");
				_dataAccess.UpdateString("DevicePath", _selectObjectControl.ObjectPath);
			}
			else
			{
				_dataAccess.UpdateString("LoginCredentialsScope", "Default");
				_dataAccess.Remove("DevicePath");
			}
			_dataAccess.UpdateString("LoginUsername", _userNameTextBox.Text);
			_dataAccess.UpdateString("LoginPassword", _passwordTextBox.Text);
		}

		public bool CanSave { get { return true; } }

		private bool Validate(out string stMessage, out System.Windows.Forms.Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			//Clear current error
			_errorProvider.SetError(_globalOrSpecificGroupBox, "");
			_selectObjectControl.SetError("");
			_errorProvider.SetError(_userNameTextBox, "");
			_errorProvider.SetError(_passwordTextBox, "");

			System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.Messages.IMessage> messages;
			if (_action is PELTELOR.ElreVia.TestManager.Validation.IValidateableObject action)
			{
				action.Validate();
				messages = action.ValidationMessages;
			}
			else
			{
				messages = TestActionProvideLoginPassword.ValidateConfiguration(_action);
			}

			if ((messages is null) || (messages.Count == 0))
			{
				return true;
			}
			foreach (var msg in messages)
			{
				if (msg is PELTELOR.ElreVia.TestManager.IConfigurationMessage configMsg)
				{
					switch (configMsg.Name)
					{
						case "LoginCredentialsScope":
							if (failedControl == null)
							{
								stMessage = configMsg.Text;
								failedControl = _globalOrSpecificGroupBox;
							}
							_errorProvider.SetError(_globalOrSpecificGroupBox, configMsg.Text);
							break;
						case "DevicePath":
							if (failedControl == null)
							{
								stMessage = configMsg.Text;
								failedControl = _selectObjectControl.Control;
							}
							_selectObjectControl.SetError(configMsg.Text);
							break;
						case "LoginUsername":
							if (failedControl == null)
							{
								stMessage = configMsg.Text;
								failedControl = _userNameTextBox;
							}
							_errorProvider.SetError(_userNameTextBox, configMsg.Text);
							break;
						case "LoginPassword":
							if (failedControl == null)
							{
								stMessage = configMsg.Text;
								failedControl = _passwordTextBox;
							}
							_errorProvider.SetError(_passwordTextBox, configMsg.Text);
							break;
					}
				}
			}

			return (failedControl == null);
		}
		#region Handling of OnValidating events
		void OnValidating_SaveAndValidate(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SaveAndValidate(out _, out _);
		}
		#endregion

		#region Component Designer generated code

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProvideLoginPasswordPage));
			this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._userNameLabel = new System.Windows.Forms.Label();
			this._passwordLabel = new System.Windows.Forms.Label();
			this._globalOrSpecificGroupBox = new System.Windows.Forms.GroupBox();
			this._globalOrSpecificTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._devicePathLabel = new System.Windows.Forms.Label();
			this._setAsSpecificPasswordRadioButton = new System.Windows.Forms.RadioButton();
			this._setAsDefaultPasswordRadioButton = new System.Windows.Forms.RadioButton();
			this._userNameTextBox = new System.Windows.Forms.TextBox();
			this._passwordTextBox = new System.Windows.Forms.TextBox();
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
			this._mainTableLayoutPanel.Controls.Add(this._userNameLabel, 0, 0);
			this._mainTableLayoutPanel.Controls.Add(this._passwordLabel, 0, 1);
			this._mainTableLayoutPanel.Controls.Add(this._globalOrSpecificGroupBox, 0, 2);
			this._mainTableLayoutPanel.Controls.Add(this._userNameTextBox, 1, 0);
			this._mainTableLayoutPanel.Controls.Add(this._passwordTextBox, 1, 1);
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
			this._setAsSpecificPasswordRadioButton.CheckedChanged += new System.EventHandler(this._defaultOrSpecificRadioButton_CheckedChanged);
			this._setAsSpecificPasswordRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _setAsDefaultPasswordRadioButton
			// 
			resources.ApplyResources(this._setAsDefaultPasswordRadioButton, "_setAsDefaultPasswordRadioButton");
			this._globalOrSpecificTableLayoutPanel.SetColumnSpan(this._setAsDefaultPasswordRadioButton, 2);
			this._setAsDefaultPasswordRadioButton.Name = "_setAsDefaultPasswordRadioButton";
			this._toolTip.SetToolTip(this._setAsDefaultPasswordRadioButton, resources.GetString("_setAsDefaultPasswordRadioButton.ToolTip"));
			this._setAsDefaultPasswordRadioButton.UseVisualStyleBackColor = true;
			this._setAsDefaultPasswordRadioButton.CheckedChanged += new System.EventHandler(this._defaultOrSpecificRadioButton_CheckedChanged);
			this._setAsDefaultPasswordRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _userNameTextBox
			// 
			resources.ApplyResources(this._userNameTextBox, "_userNameTextBox");
			this._userNameTextBox.Name = "_userNameTextBox";
			this._userNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _passwordTextBox
			// 
			resources.ApplyResources(this._passwordTextBox, "_passwordTextBox");
			this._passwordTextBox.Name = "_passwordTextBox";
			this._passwordTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// ProvideLoginPasswordPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._mainTableLayoutPanel);
			this.Name = "ProvideLoginPasswordPage";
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
