/*
 * Edits a test action's login settings: the answer to each query raised during download, expected
 * messages and unknown-message handling through an embedded message control, and optional
 * credentials. Reload builds a LoginModel from the action's data wrapper and copies its values
 * into the controls. SaveAndValidate copies them back, checks the required fields and saves the
 * model through a new wrapper. Reload must run before SaveAndValidate because _dataModel is only
 * created there, and the constructor taking an action must be used because the parameterless one
 * leaves _msgHandlingControl unset.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.LogicalView;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.PlcLogicEngObjects;
using PELTELOR.ElreVia.Utilities.Controls;
using PELTELOR.ElreVia.Utilities.Controls.GenericDialogControl;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Controls;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.DeviceObject.DeviceView;
using PELTELOR.ElreVia.DeviceManager;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
	public partial class Login : UserControl, ITestCaseConfiguratorPage
	{
		private readonly ITestAction _action;
		private LoginModel _dataModel;
		private IMessageHandlingControl _msgHandlingControl;
		public Login()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Puts the message control in row 7 of the queries table, spanning both columns. Row 7 is
		/// the only percent-sized row, so the control takes the remaining height.
		/// </summary>
		public Login( ITestAction action ) : this()
		{
			_action = action;
			_msgHandlingControl = APEnvironment.CreateMessageHandlingControl();
			_queriesTableLayoutPanel.Controls.Add( _msgHandlingControl.Control, 0, 7 );
			_queriesTableLayoutPanel.SetColumnSpan( _msgHandlingControl.Control, 2 );
			_msgHandlingControl.Control.Dock = DockStyle.Fill;
		}

		public string PageName { get { return null; } }
		public Control Control { get { return this; } }

		public void Reload()
		{
			ITestDataAccess t = TMBaseHelper.CreateDataWrapper(_action);
			_dataModel = new LoginModel();
			_dataModel.Load(t);
			_downloadComboBox.Text = _dataModel.QueryDownload;
			_onlineChangeComboBox.Text = _dataModel.QueryOnlineChange;
			_foreignAppsComboBox.Text = _dataModel.QueryUnknownApps;
			_initPersistentVarsComboBox.Text = _dataModel.QueryInitPersistentGvl;
			_unknownAppInRunComboBox.Text = _dataModel.QueryUnknownAppInRun;
			_variableLocationChangedComboBox.Text = _dataModel.QueryLocationChanged;
			// If the model says no boot-app update is needed, the combo box is cleared, and
			// SaveAndValidate then stores null for UpdateBootApp.
			if (_dataModel.IsUpdateBootAppNecessary)
			{
				_updateBootAppComboBox.Text = _dataModel.UpdateBootApp ?? "";
			}
			else
				_updateBootAppComboBox.Text = ""; 
			_msgHandlingControl.ExpectedMessages = _dataModel.ExpectedMessages;
			_msgHandlingControl.UnknownMessageHandling = _dataModel.UnknownMessageHandling;
			// Credentials count as present only when the user name is non-empty, and the password
			// is then loaded along with it.
			if (string.IsNullOrEmpty(_dataModel.UserName))
			{
				_userNameTextBox.Text = _passwordTextBox.Text = "";
				_authActiveCheckBox.Checked = false;
			}
			else
			{
				_userNameTextBox.Text = _dataModel.UserName;
				_passwordTextBox.Text = _dataModel.PassWord ?? "";
				_authActiveCheckBox.Checked = true;
			}
			// Called directly because assigning Checked its current value raises no CheckedChanged
			// event, which would leave the text boxes' enabled state out of step.
			_authActiveCheckBox_CheckedChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Delete is only offered while the keyboard focus is inside the message control.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return commandGuid == StandardCommandGuids.GUID_EDITDELETE && _msgHandlingControl.Control.ContainsFocus;
		}
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if( commandGuid == StandardCommandGuids.GUID_EDITDELETE && _msgHandlingControl.Control.ContainsFocus )
				_msgHandlingControl.ExecuteEditDelete();
		}

		/// <summary>
		/// The query fields are written to the model before any check, so after a failed check the
		/// model already holds them but Save has not run. Checks run in order: boot app, user name,
		/// password. Any exception is reported with this page as the failed control.
		/// </summary>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = "";
			failedControl = null;
			try
			{
				_dataModel.QueryDownload = _downloadComboBox.Text;
				_dataModel.QueryOnlineChange = _onlineChangeComboBox.Text;
				_dataModel.QueryUnknownApps = _foreignAppsComboBox.Text;
				_dataModel.QueryInitPersistentGvl = _initPersistentVarsComboBox.Text;
				_dataModel.QueryUnknownAppInRun = _unknownAppInRunComboBox.Text;
				_dataModel.QueryLocationChanged = _variableLocationChangedComboBox.Text;
				_dataModel.UnknownMessageHandling = _msgHandlingControl.UnknownMessageHandling;
				if (_dataModel.IsUpdateBootAppNecessary)
				{
					if (string.IsNullOrWhiteSpace(_updateBootAppComboBox.Text))
					{
						stMessage = "Select handling of update boot application!";
						failedControl = _updateBootAppComboBox;
						return false;
					}
					_dataModel.UpdateBootApp = _updateBootAppComboBox.Text;
				}
				else
				{
					_dataModel.UpdateBootApp = null;
				}
				if (_authActiveCheckBox.Checked)
				{
					if (string.IsNullOrWhiteSpace(_userNameTextBox.Text))
					{
						stMessage = "No username given!";
						failedControl = _userNameTextBox;
						return false;
					}
					// The user name must contain non-whitespace text, but any non-empty password
					// is accepted, including one made only of spaces.
					if (string.IsNullOrEmpty(_passwordTextBox.Text))
					{
						stMessage = "No password given!";
						failedControl = _passwordTextBox;
						return false;
					}
					_dataModel.UserName = _userNameTextBox.Text;
					_dataModel.PassWord = _passwordTextBox.Text;
				}
				else
				{
					_dataModel.UserName = _dataModel.PassWord = null;
				}

				_dataModel.Save(TMBaseHelper.CreateDataWrapper(_action));
				return true;
			}
			catch (Exception ex)
			{
				stMessage = ex.Message;
				failedControl = this;
				return false;
			}
		}

		/// <summary>
		/// Adds the entry only when the name is absent, so an existing value is never overwritten
		/// with the default.
		/// </summary>
		private void CreateConfigurationIfNotExists(string stName, string stDefault)
		{
			if (!_action.Configuration.Contains(stName))
				_action.Configuration.Add(stName).Value = stDefault;
		}

		/// <summary>
		/// The variable-location row is shown only for Online Change. The boot-app row is enabled
		/// for Online Change, Download or Login Without Change, and disabled for any other
		/// selection or none.
		/// </summary>
		private void _onlineChangeComboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			bool b = object.Equals(_onlineChangeComboBox.SelectedItem, Strings.DLG_LOGIN_OPTION_ONLINE_CHANGE);
			label6.Enabled = b;
            label6.Visible = b;
            _variableLocationChangedComboBox.Enabled = b;
            _variableLocationChangedComboBox.Visible = b;
            bool bb = b || object.Equals(_onlineChangeComboBox.SelectedItem, Strings.DLG_LOGIN_OPTION_DOWNLOAD)
                || object.Equals(_onlineChangeComboBox.SelectedItem, Strings.DLG_LOGIN_OPTION_LOGIN_WITHOUT_CHANGE);
            label7.Enabled = bb;
            _updateBootAppComboBox.Enabled = bb;
        }

        private void _authActiveCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_userNameTextBox.Enabled = _passwordTextBox.Enabled = _authActiveCheckBox.Checked;
		}
	}
}
