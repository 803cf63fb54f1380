using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{
	/// <summary>
	/// Implementation of <see cref="ITestCaseConfiguratorPage"/> to configure a synchronization action.
	/// </summary>
	[AssociatedOnlineHelpTopic(@"elrevia_test_manager.chm::/_tm_f_test_driver_system.htm")]
	public partial class SynchronizePage : UserControl, ITestCaseConfiguratorPage2
	{
		/// <summary>
		/// Set only by the action constructor; Reload, Save and validation need a page built with
		/// an action.
		/// </summary>
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;

		/// <summary>
		/// Initializes a new instance of <see cref="SynchronizePage"/>.
		/// </summary>
		public SynchronizePage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of <see cref="SynchronizePage"/> for the action specified.
		/// </summary>
		/// <param name="action">Action to be configured.</param>
		public SynchronizePage(ITestAction action)
			: this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(action);
			// A negative padding draws the error icon 20 pixels inside the right edge of the text
			// box rather than beside it.
			_errorProvider.SetIconPadding(_nameTextBox, -20);
			_errorProvider.SetIconPadding(_addressTextBox, -20);
			_errorProvider.SetIconPadding(_portTextBox, -20);
			_errorProvider.SetIconPadding(_timeoutTextBox, -20);
		}

		/// <summary>
		/// Gets the page name. This page has no name.
		/// </summary>
		public string PageName
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the configuration page's UI control.
		/// </summary>
		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Reloads the configuration page.
		/// </summary>
		public void Reload()
		{
			// A missing or unknown type falls through to the default case and shows as Wait.
			var type = _dataAccess.ReadString("SyncType", "Wait");
			switch (type)
			{
				case "Wait":
				default:
					_typeWaitRadioButton.Checked = true;
					break;
				case "Set":
					_typeSetRadioButton.Checked = true;
					break;
			}

			_nameTextBox.Text = _dataAccess.ReadString("SyncName", string.Empty);
			_addressTextBox.Text = _dataAccess.ReadString("SyncAddress", "localhost");
			_portTextBox.Text = _dataAccess.ReadString("SyncPort", string.Empty);
			_timeoutTextBox.Text = _dataAccess.ReadString("SyncTimeout", string.Empty);
			_asyncSetModeCheckBox.Checked = _dataAccess.ReadBool("SyncAsync", false);
			// Called directly because setting Checked to the value it already has raises no
			// CheckedChanged, and Wait starts checked.
			UpdateTypeAndMode();

			// Create default configuration if missing.
			if (_action.Configuration.Count == 0)
			{
				// Writes the values now shown, for example address "localhost", so a new action
				// gets a stored configuration.
				Save();
			}

			// Immediately validate to display error messages when the page is opened.
			string message;
			Control failedControl;
			// The result is not used; this call only sets the error icons.
			Validate(out message, out failedControl);
		}

		/// <summary>
		/// Saves and validates the configuration page.
		/// </summary>
		/// <param name="stMessage">Error message if returned value is false.</param>
		/// <param name="failedControl">Control that caused the validation to fail.</param>
		/// <returns>True if validation succeeds, otherwise false.</returns>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Must run first, because validation checks the action's stored configuration, not the
			// controls.
			Save();

			return Validate(out stMessage, out failedControl);
		}

		/// <summary>
		/// Tests whether the command specified is supported.
		/// </summary>
		/// <param name="commandGuid">Command GUID.</param>
		/// <returns>True if the command is supported, otherwise false.</returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		/// <summary>
		/// Executes the command specified.
		/// </summary>
		/// <param name="commandGuid">Command GUID.</param>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// No standard command is supported, so callers should check CanExecuteStandardCommand
			// first.
			throw new InvalidOperationException(Strings.Error_NotSupported);
		}

		private void OnCheckedChanged_Type(object sender, EventArgs e)
		{
			UpdateTypeAndMode();
		}

		private void _asyncSetModeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateTypeAndMode();
		}

		private void UpdateTypeAndMode()
		{
			// Address and the async option apply only to Set.
			var enabled = _typeSetRadioButton.Checked;
			_addressLabel.Enabled = enabled;
			_addressTextBox.Enabled = enabled;
			_addressInfoLabel.Enabled = enabled;
			_asyncSetModeCheckBox.Enabled = enabled;

			// Timeout is disabled only for Set in async mode, which matches Save removing
			// SyncTimeout in that case.
			enabled = !_typeSetRadioButton.Checked || !_asyncSetModeCheckBox.Checked;
			_timeoutLabel.Enabled = enabled;
			_timeoutTextBox.Enabled = enabled;
			_timeoutInfoLabel.Enabled = enabled;
		}

		#region Data

		/// <summary>
		/// Saves the configuration page.
		/// </summary>
		public void Save()
		{
			// If neither radio button is checked, the stored SyncType is left unchanged.
			if (_typeWaitRadioButton.Checked)
			{
				_dataAccess.UpdateString("SyncType", "Wait");
			}
			else if (_typeSetRadioButton.Checked)
			{
				_dataAccess.UpdateString("SyncType", "Set");
			}

			_dataAccess.UpdateString("SyncName", _nameTextBox.Text);

			if (_typeSetRadioButton.Checked)
			{
				_dataAccess.UpdateString("SyncAddress", _addressTextBox.Text);
			}
			else
			{
				// Keys that do not apply to the chosen type are removed, not kept, so old values
				// are not validated.
				_dataAccess.Remove("SyncAddress");
			}

			_dataAccess.UpdateString("SyncPort", _portTextBox.Text);

			if (_typeSetRadioButton.Checked && _asyncSetModeCheckBox.Checked)
			{
				_dataAccess.Remove("SyncTimeout");
			}
			else
			{
				_dataAccess.UpdateString("SyncTimeout", _timeoutTextBox.Text);
			}

			if (_typeSetRadioButton.Checked)
			{
				_dataAccess.UpdateBool("SyncAsync", _asyncSetModeCheckBox.Checked);
			}
			else
			{
				_dataAccess.Remove("SyncAsync");
			}
		}

		/// <summary>
		/// Tests whether the configuration page can be saved.
		/// </summary>
		/// <returns>True, if the page can be saved, otherwise false.</returns>
		public bool CanSave
		{
			get { return true; }
		}

		#endregion

		#region Validation

		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Clear error messages.
			_errorProvider.SetError(_typeFlowLayoutPanel, "");
			_errorProvider.SetError(_nameTextBox, "");
			_errorProvider.SetError(_addressTextBox, "");
			_errorProvider.SetError(_portTextBox, "");
			_errorProvider.SetError(_timeoutTextBox, "");
			_errorProvider.SetError(_asyncSetModeCheckBox, "");

			ICollection<IMessage> result;
			var validateableAction = _action as IValidateableObject;
			if (validateableAction != null)
			{
				validateableAction.Validate();
				result = validateableAction.ValidationMessages;
			}
			else
			{
				// Used when the action cannot validate itself.
				result = TestRunner.Instance.ValidateConfiguration(_action);
			}

			if (result == null || result.Count == 0)
			{
				return true;   // Validation OK
			}

			// Only configuration messages with a known key mark a control; if none match, this
			// returns true even though messages exist.
			foreach (var message in result)
			{
				var configurationMessage = message as IConfigurationMessage;
				if (null == configurationMessage)
				{
					continue;
				}

				switch (configurationMessage.Name)
				{
					case "SyncType":
						// The first matching message sets the returned text and control; later
						// ones only set their icon.
						if (failedControl == null)
						{
							stMessage = configurationMessage.Text;
							failedControl = _typeFlowLayoutPanel;
						}
						_errorProvider.SetError(_typeFlowLayoutPanel, configurationMessage.Text);
						break;

					case "SyncName":
						if (failedControl == null)
						{
							stMessage = configurationMessage.Text;
							failedControl = _nameTextBox;
						}
						_errorProvider.SetError(_nameTextBox, configurationMessage.Text);
						break;

					case "SyncAddress":
						if (failedControl == null)
						{
							stMessage = configurationMessage.Text;
							failedControl = _addressTextBox;
						}
						_errorProvider.SetError(_addressTextBox, configurationMessage.Text);
						break;

					case "SyncPort":
						if (failedControl == null)
						{
							stMessage = configurationMessage.Text;
							failedControl = _portTextBox;
						}
						_errorProvider.SetError(_portTextBox, configurationMessage.Text);
						break;

					case "SyncTimeout":
						if (failedControl == null)
						{
							stMessage = configurationMessage.Text;
							failedControl = _timeoutTextBox;
						}
						_errorProvider.SetError(_timeoutTextBox, configurationMessage.Text);
						break;

					case "SyncAsync":
						if (failedControl == null)
						{
							stMessage = configurationMessage.Text;
							failedControl = _asyncSetModeCheckBox;
						}
						_errorProvider.SetError(_asyncSetModeCheckBox, configurationMessage.Text);
						break;
				}
			}

			return failedControl == null;   // Validation OK if no failed control has been found
		}

		private void OnValidating_SaveAndValidate(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string message;
			Control failedControl;
			// e.Cancel is never set, so focus can always leave the field whatever the result.
			SaveAndValidate(out message, out failedControl);
		}

		#endregion
	}
}
