using System;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.TestManager.Editor;

	[AssociatedOnlineHelpTopicAttribute(
		"elrevia_test_manager.chm::/_tm_test_action_devices_setloginfallbackoptions.htm")]
	public class SetLoginFallbackPolicyPage : System.Windows.Forms.UserControl, ITestCaseConfiguratorPage2
	{
		readonly PELTELOR.ElreVia.TestManager.Storage.ITestAction _action;
		readonly PELTELOR.ElreVia.TestManager.ITestDataAccess _dataAccess;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.GroupBox _fallbackSelectionGroupBox;
		private System.Windows.Forms.CheckBox _fallbackProjectCredentialsCheckBox;
		private System.Windows.Forms.CheckBox _fallbackInteractiveCheckBox;
		private System.Windows.Forms.GroupBox _fallbackModeGroupBox;
		private System.Windows.Forms.RadioButton _loginFailsRadioButton;
		private System.Windows.Forms.RadioButton _loginAllFallbacksRadioButton;
		private System.Windows.Forms.RadioButton _loginSpecificFallbacksRadioButton;
		private System.Windows.Forms.Label _IOnlineManager10WarningLabel;

		public SetLoginFallbackPolicyPage()
		{
			InitializeComponent();
		}

		public SetLoginFallbackPolicyPage(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
			: this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(action);
			_errorProvider.SetIconPadding(_fallbackModeGroupBox, -20);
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
			if (!Enum.TryParse(_dataAccess.ReadString("LoginFallbackOptions", ""), true, out CredentialSourceKind credentialSources))
			{
				credentialSources = (CredentialSourceKind)(-1);
			}
			if (credentialSources == (CredentialSourceKind)(-1))
			{
				_loginAllFallbacksRadioButton.Checked = true;
			}
			else if (credentialSources == CredentialSourceKind.None)
			{
				_loginFailsRadioButton.Checked = true;
			}
			else
			{
				_loginSpecificFallbacksRadioButton.Checked = true;
			}
			_fallbackProjectCredentialsCheckBox.Checked = credentialSources.HasFlag(CredentialSourceKind.ProjectUserManagement);
			_fallbackInteractiveCheckBox.Checked = credentialSources.HasFlag(CredentialSourceKind.Interactive);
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

		void SelectModeRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			_fallbackSelectionGroupBox.Enabled = _loginSpecificFallbacksRadioButton.Checked;
		}

		public void Save()
		{
			CredentialSourceKind credentialSources =
				_loginAllFallbacksRadioButton.Checked ? (CredentialSourceKind)(-1) :
				_loginFailsRadioButton.Checked ? CredentialSourceKind.None :
				HandleSpecific();
			_dataAccess.UpdateString("LoginFallbackOptions", credentialSources.ToString());

			CredentialSourceKind HandleSpecific()
			{
				var flags = CredentialSourceKind.None;
				if (_fallbackProjectCredentialsCheckBox.Checked)
				{
					flags |= CredentialSourceKind.ProjectUserManagement;
				}
				if (_fallbackInteractiveCheckBox.Checked)
				{
					flags |= CredentialSourceKind.Interactive;
				}
				return flags;
			}
		}

		public bool CanSave { get { return true; } }

		private bool Validate(out string stMessage, out System.Windows.Forms.Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			//Clear current error
			_errorProvider.SetError(_fallbackModeGroupBox, "");

			System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.Messages.IMessage> messages;
			if (_action is PELTELOR.ElreVia.TestManager.Validation.IValidateableObject action)
			{
				action.Validate();
				messages = action.ValidationMessages;
			}
			else
			{
				messages = TestActionSetLoginFallbackOptions.ValidateConfiguration(_action);
			}

			if ((messages is null) || (messages.Count == 0))
			{
				return true;
			}
			foreach (var msg in messages)
			{
				if ((msg is PELTELOR.ElreVia.TestManager.IConfigurationMessage configMsg) &&
					(configMsg.Name == "LoginFallbackOptions"))
				{
					if (failedControl == null)
					{
						stMessage = configMsg.Text;
						failedControl = _fallbackModeGroupBox;
					}
					_errorProvider.SetError(_fallbackModeGroupBox, configMsg.Text);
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetLoginFallbackPolicyPage));
			this._fallbackSelectionGroupBox = new System.Windows.Forms.GroupBox();
			this._fallbackInteractiveCheckBox = new System.Windows.Forms.CheckBox();
			this._fallbackProjectCredentialsCheckBox = new System.Windows.Forms.CheckBox();
			this._fallbackModeGroupBox = new System.Windows.Forms.GroupBox();
			this._loginSpecificFallbacksRadioButton = new System.Windows.Forms.RadioButton();
			this._loginAllFallbacksRadioButton = new System.Windows.Forms.RadioButton();
			this._loginFailsRadioButton = new System.Windows.Forms.RadioButton();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._IOnlineManager10WarningLabel = new System.Windows.Forms.Label();
			this._fallbackSelectionGroupBox.SuspendLayout();
			this._fallbackModeGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _fallbackSelectionGroupBox
			// 
			resources.ApplyResources(this._fallbackSelectionGroupBox, "_fallbackSelectionGroupBox");
			this._fallbackSelectionGroupBox.Controls.Add(this._fallbackInteractiveCheckBox);
			this._fallbackSelectionGroupBox.Controls.Add(this._fallbackProjectCredentialsCheckBox);
			this._fallbackSelectionGroupBox.Name = "_fallbackSelectionGroupBox";
			this._fallbackSelectionGroupBox.TabStop = false;
			// 
			// _fallbackInteractiveCheckBox
			// 
			resources.ApplyResources(this._fallbackInteractiveCheckBox, "_fallbackInteractiveCheckBox");
			this._fallbackInteractiveCheckBox.Name = "_fallbackInteractiveCheckBox";
			this._toolTip.SetToolTip(this._fallbackInteractiveCheckBox, resources.GetString("_fallbackInteractiveCheckBox.ToolTip"));
			this._fallbackInteractiveCheckBox.UseVisualStyleBackColor = true;
			this._fallbackInteractiveCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _fallbackProjectCredentialsCheckBox
			// 
			resources.ApplyResources(this._fallbackProjectCredentialsCheckBox, "_fallbackProjectCredentialsCheckBox");
			this._fallbackProjectCredentialsCheckBox.Name = "_fallbackProjectCredentialsCheckBox";
			this._toolTip.SetToolTip(this._fallbackProjectCredentialsCheckBox, resources.GetString("_fallbackProjectCredentialsCheckBox.ToolTip"));
			this._fallbackProjectCredentialsCheckBox.UseVisualStyleBackColor = true;
			this._fallbackProjectCredentialsCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _fallbackModeGroupBox
			// 
			resources.ApplyResources(this._fallbackModeGroupBox, "_fallbackModeGroupBox");
			this._fallbackModeGroupBox.Controls.Add(this._loginSpecificFallbacksRadioButton);
			this._fallbackModeGroupBox.Controls.Add(this._loginAllFallbacksRadioButton);
			this._fallbackModeGroupBox.Controls.Add(this._loginFailsRadioButton);
			this._fallbackModeGroupBox.Name = "_fallbackModeGroupBox";
			this._fallbackModeGroupBox.TabStop = false;
			// 
			// _loginSpecificFallbacksRadioButton
			// 
			resources.ApplyResources(this._loginSpecificFallbacksRadioButton, "_loginSpecificFallbacksRadioButton");
			this._loginSpecificFallbacksRadioButton.Name = "_loginSpecificFallbacksRadioButton";
			this._loginSpecificFallbacksRadioButton.TabStop = true;
			this._loginSpecificFallbacksRadioButton.UseVisualStyleBackColor = true;
			this._loginSpecificFallbacksRadioButton.CheckedChanged += new System.EventHandler(this.SelectModeRadioButtonCheckedChanged);
			this._loginSpecificFallbacksRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _loginAllFallbacksRadioButton
			// 
			resources.ApplyResources(this._loginAllFallbacksRadioButton, "_loginAllFallbacksRadioButton");
			this._loginAllFallbacksRadioButton.Name = "_loginAllFallbacksRadioButton";
			this._loginAllFallbacksRadioButton.TabStop = true;
			this._loginAllFallbacksRadioButton.UseVisualStyleBackColor = true;
			this._loginAllFallbacksRadioButton.CheckedChanged += new System.EventHandler(this.SelectModeRadioButtonCheckedChanged);
			this._loginAllFallbacksRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _loginFailsRadioButton
			// 
			resources.ApplyResources(this._loginFailsRadioButton, "_loginFailsRadioButton");
			this._loginFailsRadioButton.Name = "_loginFailsRadioButton";
			this._loginFailsRadioButton.TabStop = true;
			this._loginFailsRadioButton.UseVisualStyleBackColor = true;
			this._loginFailsRadioButton.CheckedChanged += new System.EventHandler(this.SelectModeRadioButtonCheckedChanged);
			this._loginFailsRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// _IOnlineManager10WarningLabel
			// 
			resources.ApplyResources(this._IOnlineManager10WarningLabel, "_IOnlineManager10WarningLabel");
			this._IOnlineManager10WarningLabel.BackColor = System.Drawing.Color.Yellow;
			this._IOnlineManager10WarningLabel.ForeColor = System.Drawing.Color.Black;
			this._IOnlineManager10WarningLabel.Name = "_IOnlineManager10WarningLabel";
			// 
			// SetLoginFallbackPolicyPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._IOnlineManager10WarningLabel);
			this.Controls.Add(this._fallbackModeGroupBox);
			this.Controls.Add(this._fallbackSelectionGroupBox);
			this.Name = "SetLoginFallbackPolicyPage";
			this._fallbackSelectionGroupBox.ResumeLayout(false);
			this._fallbackSelectionGroupBox.PerformLayout();
			this._fallbackModeGroupBox.ResumeLayout(false);
			this._fallbackModeGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
