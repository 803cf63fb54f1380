/*
 * Presents a test action's login settings as a Windows Forms page: the online change mode, the
 * application state, whether unknown applications are deleted, optional login credentials and
 * whether persistent variables may be reinitialised. The action constructor gets a data-access
 * wrapper for the action, and every read and write goes through it as string or bool values under
 * fixed keys. Reload copies stored values into the controls, saves at once when the configuration
 * is empty, then validates so error icons appear. Leaving most input controls raises Validating,
 * which calls SaveAndValidate, so each edit is stored and checked as focus moves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverOnline.ConfigPages
{
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_online_login.htm")] 
	public class LoginPage : UserControl, ITestCaseConfiguratorPage2
	{
		private readonly ITestAction _action;
		/// <summary>
		/// Created from the action in the second constructor; the parameterless constructor leaves
		/// it null, so only a page built with an action can run Reload or Save.
		/// </summary>
		private readonly ITestDataAccess _dataAccess;

		/// <summary>
		/// Owns the tooltip and error provider, which Dispose releases with it.
		/// </summary>
		private IContainer components;
		private ToolTip _toolTip;
		private ErrorProvider _errorProvider;
		private GroupBox _authenticationGroupBox;
		private TableLayoutPanel _authenticationTableLayoutPanel;
		private CheckBox _usernameCheckBox;
		private Label _passwordLabel;
		private TextBox _usernameTextBox;
		private TextBox _passwordTextBox;
		private GroupBox _applicationStateGroupBox;
		private TableLayoutPanel _applicationStateTableLayoutPanel;
		private RadioButton _applicationStateStartRadioButton;
		private RadioButton _applicationStateKeepCurrentRadioButton;
		private RadioButton _applicationStateStopRadioButton;
		private GroupBox _onlineChangeGroupBox;
		private TableLayoutPanel _onlineChangeTableLayoutPanel;
		private RadioButton _onlineChangeNoChangeRadioButton;
		private RadioButton _onlineChangeTryOnlineChangeRadioButton;
		private RadioButton _onlineChangeAlwaysOnlineChangeRadioButton;
		private CheckBox _allowReinitPersVarsCheckBox;
		private TableLayoutPanel _tableLayoutPanel;
		private CheckBox _deleteUnknownAppsCheckBox;
		private RadioButton _onlineChangeNoOnlineChangeNoDownloadRadioButton;

		/// <summary>
		/// Builds only the controls; no action or data access is attached.
		/// </summary>
		public LoginPage()
		{
			InitializeComponent();
		}

		public LoginPage(ITestAction action)
			: this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(action);

			// A negative padding of 20 pixels draws each error icon over the right edge of its
			// control instead of beside it.
			_errorProvider.SetIconPadding(_usernameTextBox, -20);
			_errorProvider.SetIconPadding(_passwordTextBox, -20);
			_errorProvider.SetIconPadding(_onlineChangeGroupBox, -20);
			_errorProvider.SetIconPadding(_applicationStateGroupBox, -20);
		}

		#region ITestCaseConfiguratorPage Members

		public string PageName
		{ get { return null; } }

		public Control Control
		{ get { return this; } }

		public void Reload()
		{
			// A missing key or any value other than the three named ones selects the "Never"
			// button; for example, a stored "Foo" shows No change.
			switch (_dataAccess.ReadString("OnlineChange", "Never"))
			{
				case "Try":
					_onlineChangeTryOnlineChangeRadioButton.Checked = true;
					break;
				case "Force":
					_onlineChangeAlwaysOnlineChangeRadioButton.Checked = true;
					break;
				case "Keep":
					_onlineChangeNoOnlineChangeNoDownloadRadioButton.Checked = true;
					break;
				default:
					_onlineChangeNoChangeRadioButton.Checked = true;
					break;
			}

			// Read after the online change mode because "Keep" is shown only when Force is
			// checked; with "Try" stored, a stored "Keep" displays as Start.
			switch (_dataAccess.ReadString("ApplicationState", "Start"))
			{
				case "Keep":
					if (_onlineChangeAlwaysOnlineChangeRadioButton.Checked)
						_applicationStateKeepCurrentRadioButton.Checked = true;
					else
						_applicationStateStartRadioButton.Checked = true;
					break;
				case "Stop":
					_applicationStateStopRadioButton.Checked = true;
					break;
				default:
					_applicationStateStartRadioButton.Checked = true;
					break;
			}

			_deleteUnknownAppsCheckBox.Checked = _dataAccess.ReadBool("DeleteUnknownApps", true);

            // The presence of the key, not its value, sets the checkbox, so a stored empty
            // username still counts as enabled.
            _usernameCheckBox.Checked = _dataAccess.Exists("LoginUsername");
            if (_usernameCheckBox.Checked)
            {
	            _usernameTextBox.Text = _dataAccess.ReadString("LoginUsername", string.Empty);
	            _passwordTextBox.Text = _dataAccess.ReadString("LoginPassword", string.Empty);
            }
            // Called directly because setting Checked to its current value raises no
            // CheckedChanged, which would leave the text boxes in their designer state.
            UpdateAuthFields();

			_allowReinitPersVarsCheckBox.Checked = _dataAccess.ReadBool("AllowReinitPersVars", true);

			// save immediately if configuration was empty
			if (_action.Configuration.Count == 0)
				Save();

			// The result is discarded; the call only refreshes the error icons.
			string stMessage;
			Control failedControl;
			Validate(out stMessage, out failedControl);
		}

		/// <summary>
		/// Saves first because validation receives the action, not the controls, so it must see the
		/// values now on screen.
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

		/// <summary>
		/// Never supported, matching CanExecuteStandardCommand, which always returns false.
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new InvalidOperationException(Strings.Error_NotSupported); 
		}

		#endregion

		#region onlineChange / applicationState

		/// <summary>
		/// Wired to three of the online change buttons; leaving Force for any other button unchecks
		/// Force, which raises this handler and disables Keep current.
		/// </summary>
		private void OnOnlineChangeRadioButtons_CheckedChanged(object sender, EventArgs e)
		{
			// "Keep current state" only applicable when online change is forced
			_applicationStateKeepCurrentRadioButton.Enabled = _onlineChangeAlwaysOnlineChangeRadioButton.Checked;
		}

		#endregion

		#region authentication

		private void _usernameCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateAuthFields();
		}

		/// <summary>
		/// Both boxes follow the checkbox together, so a password can't be edited without a
		/// username.
		/// </summary>
		private void UpdateAuthFields()
		{
			_usernameTextBox.Enabled = _usernameCheckBox.Checked;
			_passwordTextBox.Enabled = _usernameCheckBox.Checked;
		}

		#endregion

		/// <summary>
		/// Writes every key on each call, overwriting earlier values; the "OnlineChange" and
		/// "ApplicationState" keys are written only if a button in their group is checked.
		/// </summary>
		public void Save()
		{
			if (_onlineChangeNoChangeRadioButton.Checked)
				_dataAccess.UpdateString("OnlineChange", "Never");
			else if (_onlineChangeTryOnlineChangeRadioButton.Checked)
				_dataAccess.UpdateString("OnlineChange", "Try");
			else if (_onlineChangeAlwaysOnlineChangeRadioButton.Checked)
				_dataAccess.UpdateString("OnlineChange", "Force");
			else if (_onlineChangeNoOnlineChangeNoDownloadRadioButton.Checked)
				_dataAccess.UpdateString("OnlineChange", "Keep");

			if (_applicationStateStartRadioButton.Checked)
				_dataAccess.UpdateString("ApplicationState", "Start");
			else if (_applicationStateKeepCurrentRadioButton.Checked)
			{
				// Keep is written only while online change is forced, which matches Reload. In any
				// other case Start is written, which is what Reload would display.
				if (_onlineChangeAlwaysOnlineChangeRadioButton.Checked)
					_dataAccess.UpdateString("ApplicationState", "Keep");
				else
					_dataAccess.UpdateString("ApplicationState", "Start");
			}
			else if (_applicationStateStopRadioButton.Checked)
				_dataAccess.UpdateString("ApplicationState", "Stop");

			_dataAccess.UpdateBool("DeleteUnknownApps", _deleteUnknownAppsCheckBox.Checked);

			// only save authentication data when checkbox is set
			if (_usernameCheckBox.Checked)
			{
				// Written even when empty, so the key exists and Reload will check the username
				// box again.
				_dataAccess.UpdateString("LoginUsername", _usernameTextBox.Text);
				_dataAccess.UpdateString("LoginPassword", _passwordTextBox.Text);
			}
			else
			{
				// Removing the keys makes Exists return false, which is what Reload uses to clear
				// the checkbox.
				_dataAccess.Remove("LoginUsername");
				_dataAccess.Remove("LoginPassword");
			}

			_dataAccess.UpdateBool("AllowReinitPersVars", _allowReinitPersVarsCheckBox.Checked);
		}

		public bool CanSave
		{ get { return true; } }

		/// <summary>
		/// Clears all six error icons, then maps each configuration message to a control by its
		/// Name. The first recognised message sets stMessage and failedControl; every recognised
		/// message sets an icon, and a later message for the same control replaces the earlier
		/// text.
		/// </summary>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// clear errors
			_errorProvider.SetError(_usernameTextBox, "");
			_errorProvider.SetError(_passwordTextBox, "");
			_errorProvider.SetError(_onlineChangeGroupBox, "");
			_errorProvider.SetError(_applicationStateGroupBox, "");
			_errorProvider.SetError(_deleteUnknownAppsCheckBox, "");
			_errorProvider.SetError(_allowReinitPersVarsCheckBox, "");

			// find errors
			ICollection<IMessage> messages;
			// The action validates itself when it can; otherwise the test runner checks its
			// configuration.
			IValidateableObject validationProvider = _action as IValidateableObject;
			if (validationProvider == null)
			{	// use internal validation fallback
				messages = TestRunner.Instance.ValidateConfiguration(_action);
			}
			else
			{	// use test action validation
				validationProvider.Validate();
				messages = validationProvider.ValidationMessages;
			}

			// display errors
			if (messages != null && messages.Count > 0)
			{
				foreach (IMessage message in messages)
				{
					// Messages of other types, and names not listed below, get no icon and don't
					// count as failures.
					IConfigurationMessage configurationMessage = message as IConfigurationMessage;
					if (configurationMessage == null)
						continue;

					switch (configurationMessage.Name)
					{
						case "OnlineChange":
							if (failedControl == null)
							{
								stMessage = configurationMessage.Text;
								failedControl = _onlineChangeGroupBox;
							}
							_errorProvider.SetError(_onlineChangeGroupBox, configurationMessage.Text);
							break;

						case "ApplicationState":
							if (failedControl == null)
							{
								stMessage = configurationMessage.Text;
								failedControl = _applicationStateGroupBox;
							}
							_errorProvider.SetError(_applicationStateGroupBox, configurationMessage.Text);
							break;

						case "DeleteUnknownApps":
							if (failedControl == null)
							{
								stMessage = configurationMessage.Text;
								failedControl = _deleteUnknownAppsCheckBox;
							}
							_errorProvider.SetError(_deleteUnknownAppsCheckBox, configurationMessage.Text);
							break;

						case "LoginUsername":
							if (failedControl == null)
							{
								stMessage = configurationMessage.Text;
								failedControl = _usernameTextBox;
							}
							_errorProvider.SetError(_usernameTextBox, configurationMessage.Text);
							break;

						case "LoginPassword":
							if (failedControl == null)
							{
								stMessage = configurationMessage.Text;
								failedControl = _passwordTextBox;
							}
							_errorProvider.SetError(_passwordTextBox, configurationMessage.Text);
							break;

						case "AllowReinitPersVars":
							if (failedControl == null)
							{
								stMessage = configurationMessage.Text;
								failedControl = _allowReinitPersVarsCheckBox;
							}
							_errorProvider.SetError(_allowReinitPersVarsCheckBox, configurationMessage.Text);
							break;
					}
				}
			}

			// True when no recognised message was found, including when messages is null or empty.
			return failedControl == null;
		}

		/// <summary>
		/// e.Cancel is never set, so focus always moves on; the handler only stores the edit and
		/// refreshes icons.
		/// </summary>
		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string stMessage;
			Control failedControl;
			SaveAndValidate(out stMessage, out failedControl);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Text and layout come from the resource file. The error provider never blinks and is
		/// attached to this page. The Validating events of most input controls go to
		/// OnValidating_SaveAndValidate.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginPage));
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._authenticationGroupBox = new System.Windows.Forms.GroupBox();
			this._authenticationTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._usernameCheckBox = new System.Windows.Forms.CheckBox();
			this._passwordLabel = new System.Windows.Forms.Label();
			this._usernameTextBox = new System.Windows.Forms.TextBox();
			this._passwordTextBox = new System.Windows.Forms.TextBox();
			this._applicationStateGroupBox = new System.Windows.Forms.GroupBox();
			this._applicationStateTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._applicationStateStartRadioButton = new System.Windows.Forms.RadioButton();
			this._applicationStateKeepCurrentRadioButton = new System.Windows.Forms.RadioButton();
			this._applicationStateStopRadioButton = new System.Windows.Forms.RadioButton();
			this._onlineChangeGroupBox = new System.Windows.Forms.GroupBox();
			this._onlineChangeTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._onlineChangeNoOnlineChangeNoDownloadRadioButton = new System.Windows.Forms.RadioButton();
			this._onlineChangeNoChangeRadioButton = new System.Windows.Forms.RadioButton();
			this._onlineChangeTryOnlineChangeRadioButton = new System.Windows.Forms.RadioButton();
			this._onlineChangeAlwaysOnlineChangeRadioButton = new System.Windows.Forms.RadioButton();
			this._allowReinitPersVarsCheckBox = new System.Windows.Forms.CheckBox();
			this._deleteUnknownAppsCheckBox = new System.Windows.Forms.CheckBox();
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this._authenticationGroupBox.SuspendLayout();
			this._authenticationTableLayoutPanel.SuspendLayout();
			this._applicationStateGroupBox.SuspendLayout();
			this._applicationStateTableLayoutPanel.SuspendLayout();
			this._onlineChangeGroupBox.SuspendLayout();
			this._onlineChangeTableLayoutPanel.SuspendLayout();
			this._tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// _authenticationGroupBox
			// 
			resources.ApplyResources(this._authenticationGroupBox, "_authenticationGroupBox");
			this._authenticationGroupBox.Controls.Add(this._authenticationTableLayoutPanel);
			this._authenticationGroupBox.Name = "_authenticationGroupBox";
			this._authenticationGroupBox.TabStop = false;
			// 
			// _authenticationTableLayoutPanel
			// 
			resources.ApplyResources(this._authenticationTableLayoutPanel, "_authenticationTableLayoutPanel");
			this._authenticationTableLayoutPanel.Controls.Add(this._usernameCheckBox, 0, 0);
			this._authenticationTableLayoutPanel.Controls.Add(this._passwordLabel, 0, 1);
			this._authenticationTableLayoutPanel.Controls.Add(this._usernameTextBox, 1, 0);
			this._authenticationTableLayoutPanel.Controls.Add(this._passwordTextBox, 1, 1);
			this._authenticationTableLayoutPanel.Name = "_authenticationTableLayoutPanel";
			// 
			// _usernameCheckBox
			// 
			resources.ApplyResources(this._usernameCheckBox, "_usernameCheckBox");
			this._usernameCheckBox.Name = "_usernameCheckBox";
			this._usernameCheckBox.UseVisualStyleBackColor = true;
			this._usernameCheckBox.CheckedChanged += new System.EventHandler(this._usernameCheckBox_CheckedChanged);
			this._usernameCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _passwordLabel
			// 
			resources.ApplyResources(this._passwordLabel, "_passwordLabel");
			this._passwordLabel.Name = "_passwordLabel";
			// 
			// _usernameTextBox
			// 
			resources.ApplyResources(this._usernameTextBox, "_usernameTextBox");
			this._usernameTextBox.Name = "_usernameTextBox";
			this._usernameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _passwordTextBox
			// 
			resources.ApplyResources(this._passwordTextBox, "_passwordTextBox");
			this._passwordTextBox.Name = "_passwordTextBox";
			this._passwordTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _applicationStateGroupBox
			// 
			resources.ApplyResources(this._applicationStateGroupBox, "_applicationStateGroupBox");
			this._applicationStateGroupBox.Controls.Add(this._applicationStateTableLayoutPanel);
			this._applicationStateGroupBox.Name = "_applicationStateGroupBox";
			this._applicationStateGroupBox.TabStop = false;
			// 
			// _applicationStateTableLayoutPanel
			// 
			resources.ApplyResources(this._applicationStateTableLayoutPanel, "_applicationStateTableLayoutPanel");
			this._applicationStateTableLayoutPanel.Controls.Add(this._applicationStateStartRadioButton, 0, 0);
			this._applicationStateTableLayoutPanel.Controls.Add(this._applicationStateKeepCurrentRadioButton, 0, 1);
			this._applicationStateTableLayoutPanel.Controls.Add(this._applicationStateStopRadioButton, 0, 2);
			this._applicationStateTableLayoutPanel.Name = "_applicationStateTableLayoutPanel";
			// 
			// _applicationStateStartRadioButton
			// 
			resources.ApplyResources(this._applicationStateStartRadioButton, "_applicationStateStartRadioButton");
			this._applicationStateStartRadioButton.Name = "_applicationStateStartRadioButton";
			this._applicationStateStartRadioButton.TabStop = true;
			this._applicationStateStartRadioButton.UseVisualStyleBackColor = true;
			this._applicationStateStartRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _applicationStateKeepCurrentRadioButton
			// 
			resources.ApplyResources(this._applicationStateKeepCurrentRadioButton, "_applicationStateKeepCurrentRadioButton");
			this._applicationStateKeepCurrentRadioButton.Name = "_applicationStateKeepCurrentRadioButton";
			this._applicationStateKeepCurrentRadioButton.TabStop = true;
			this._applicationStateKeepCurrentRadioButton.UseVisualStyleBackColor = true;
			this._applicationStateKeepCurrentRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _applicationStateStopRadioButton
			// 
			resources.ApplyResources(this._applicationStateStopRadioButton, "_applicationStateStopRadioButton");
			this._applicationStateStopRadioButton.Name = "_applicationStateStopRadioButton";
			this._applicationStateStopRadioButton.TabStop = true;
			this._applicationStateStopRadioButton.UseVisualStyleBackColor = true;
			this._applicationStateStopRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _onlineChangeGroupBox
			// 
			resources.ApplyResources(this._onlineChangeGroupBox, "_onlineChangeGroupBox");
			this._onlineChangeGroupBox.Controls.Add(this._onlineChangeTableLayoutPanel);
			this._onlineChangeGroupBox.Name = "_onlineChangeGroupBox";
			this._onlineChangeGroupBox.TabStop = false;
			// 
			// _onlineChangeTableLayoutPanel
			// 
			resources.ApplyResources(this._onlineChangeTableLayoutPanel, "_onlineChangeTableLayoutPanel");
			this._onlineChangeTableLayoutPanel.Controls.Add(this._onlineChangeNoOnlineChangeNoDownloadRadioButton, 0, 3);
			this._onlineChangeTableLayoutPanel.Controls.Add(this._onlineChangeNoChangeRadioButton, 0, 0);
			this._onlineChangeTableLayoutPanel.Controls.Add(this._onlineChangeTryOnlineChangeRadioButton, 0, 1);
			this._onlineChangeTableLayoutPanel.Controls.Add(this._onlineChangeAlwaysOnlineChangeRadioButton, 0, 2);
			this._onlineChangeTableLayoutPanel.Name = "_onlineChangeTableLayoutPanel";
			// 
			// _onlineChangeNoOnlineChangeNoDownloadRadioButton
			// 
			resources.ApplyResources(this._onlineChangeNoOnlineChangeNoDownloadRadioButton, "_onlineChangeNoOnlineChangeNoDownloadRadioButton");
			this._onlineChangeNoOnlineChangeNoDownloadRadioButton.Name = "_onlineChangeNoOnlineChangeNoDownloadRadioButton";
			this._onlineChangeNoOnlineChangeNoDownloadRadioButton.TabStop = true;
			this._onlineChangeNoOnlineChangeNoDownloadRadioButton.UseVisualStyleBackColor = true;
			// 
			// _onlineChangeNoChangeRadioButton
			// 
			resources.ApplyResources(this._onlineChangeNoChangeRadioButton, "_onlineChangeNoChangeRadioButton");
			this._onlineChangeNoChangeRadioButton.Name = "_onlineChangeNoChangeRadioButton";
			this._onlineChangeNoChangeRadioButton.TabStop = true;
			this._onlineChangeNoChangeRadioButton.UseVisualStyleBackColor = true;
			this._onlineChangeNoChangeRadioButton.CheckedChanged += new System.EventHandler(this.OnOnlineChangeRadioButtons_CheckedChanged);
			this._onlineChangeNoChangeRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _onlineChangeTryOnlineChangeRadioButton
			// 
			resources.ApplyResources(this._onlineChangeTryOnlineChangeRadioButton, "_onlineChangeTryOnlineChangeRadioButton");
			this._onlineChangeTryOnlineChangeRadioButton.Name = "_onlineChangeTryOnlineChangeRadioButton";
			this._onlineChangeTryOnlineChangeRadioButton.TabStop = true;
			this._onlineChangeTryOnlineChangeRadioButton.UseVisualStyleBackColor = true;
			this._onlineChangeTryOnlineChangeRadioButton.CheckedChanged += new System.EventHandler(this.OnOnlineChangeRadioButtons_CheckedChanged);
			this._onlineChangeTryOnlineChangeRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _onlineChangeAlwaysOnlineChangeRadioButton
			// 
			resources.ApplyResources(this._onlineChangeAlwaysOnlineChangeRadioButton, "_onlineChangeAlwaysOnlineChangeRadioButton");
			this._onlineChangeAlwaysOnlineChangeRadioButton.Name = "_onlineChangeAlwaysOnlineChangeRadioButton";
			this._onlineChangeAlwaysOnlineChangeRadioButton.TabStop = true;
			this._onlineChangeAlwaysOnlineChangeRadioButton.UseVisualStyleBackColor = true;
			this._onlineChangeAlwaysOnlineChangeRadioButton.CheckedChanged += new System.EventHandler(this.OnOnlineChangeRadioButtons_CheckedChanged);
			this._onlineChangeAlwaysOnlineChangeRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _allowReinitPersVarsCheckBox
			// 
			resources.ApplyResources(this._allowReinitPersVarsCheckBox, "_allowReinitPersVarsCheckBox");
			this._tableLayoutPanel.SetColumnSpan(this._allowReinitPersVarsCheckBox, 2);
			this._allowReinitPersVarsCheckBox.Name = "_allowReinitPersVarsCheckBox";
			this._allowReinitPersVarsCheckBox.UseVisualStyleBackColor = true;
			this._allowReinitPersVarsCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _deleteUnknownAppsCheckBox
			// 
			resources.ApplyResources(this._deleteUnknownAppsCheckBox, "_deleteUnknownAppsCheckBox");
			this._tableLayoutPanel.SetColumnSpan(this._deleteUnknownAppsCheckBox, 2);
			this._deleteUnknownAppsCheckBox.Name = "_deleteUnknownAppsCheckBox";
			this._deleteUnknownAppsCheckBox.UseVisualStyleBackColor = true;
			this._deleteUnknownAppsCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _tableLayoutPanel
			// 
			resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
			this._tableLayoutPanel.Controls.Add(this._deleteUnknownAppsCheckBox, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._allowReinitPersVarsCheckBox, 0, 1);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			// 
			// LoginPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tableLayoutPanel);
			this.Controls.Add(this._applicationStateGroupBox);
			this.Controls.Add(this._onlineChangeGroupBox);
			this.Controls.Add(this._authenticationGroupBox);
			this.Name = "LoginPage";
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this._authenticationGroupBox.ResumeLayout(false);
			this._authenticationGroupBox.PerformLayout();
			this._authenticationTableLayoutPanel.ResumeLayout(false);
			this._authenticationTableLayoutPanel.PerformLayout();
			this._applicationStateGroupBox.ResumeLayout(false);
			this._applicationStateGroupBox.PerformLayout();
			this._applicationStateTableLayoutPanel.ResumeLayout(false);
			this._applicationStateTableLayoutPanel.PerformLayout();
			this._onlineChangeGroupBox.ResumeLayout(false);
			this._onlineChangeGroupBox.PerformLayout();
			this._onlineChangeTableLayoutPanel.ResumeLayout(false);
			this._onlineChangeTableLayoutPanel.PerformLayout();
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
