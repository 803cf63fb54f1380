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
	/// Implementation of <see cref="ITestCaseConfiguratorPage"/> to configure a uninstall and check message handler action.
	/// </summary>
	[AssociatedOnlineHelpTopic(@"elrevia_test_manager.chm::/_tm_test_action_system_uninstallandcheckmessagehandler.htm")]
	public partial class UninstallAndCheckMessageHandlerPage : UserControl, ITestCaseConfiguratorPage2
	{
		/// <summary>
		/// Set only by the action constructor; Reload, Save and validation need a page built with
		/// an action.
		/// </summary>
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;

		/// <summary>
		/// Initializes a new instance of <see cref="UninstallAndCheckMessageHandlerPage"/>.
		/// </summary>
		public UninstallAndCheckMessageHandlerPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of <see cref="UninstallAndCheckMessageHandlerPage"/> for the action specified.
		/// </summary>
		/// <param name="action">Action to be configured.</param>
		public UninstallAndCheckMessageHandlerPage(ITestAction action)
			: this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(action);
			// A negative padding draws the error icon inside the right edge of the text box.
			_errorProvider.SetIconPadding(_identifierTextBox, -20);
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
			_identifierTextBox.Text = _dataAccess.ReadString("Identifier", string.Empty);
			// A missing TimeoutMs shows as "0", so a box cleared and saved (key removed) shows "0"
			// again after reload.
			_timeoutTextBox.Text = _dataAccess.ReadString("TimeoutMs", "0");

			// Create default configuration if missing.
			if (_action.Configuration.Count == 0)
			{
				// Stores the defaults now shown: an empty identifier and TimeoutMs "0".
				Save();
			}

			// Immediately validate to display error messages when the page is opened.
			string message;
			Control failedControl;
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

			Save();

			// Must run first, because validation checks the action's stored configuration, not the
			// controls.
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

		#region Data

		/// <summary>
		/// Saves the configuration page.
		/// </summary>
		public void Save()
		{
			// not optional
			_dataAccess.UpdateString("Identifier", _identifierTextBox.Text);

			// optional
			if (!string.IsNullOrEmpty(_timeoutTextBox.Text))
			{
				_dataAccess.UpdateString("TimeoutMs", _timeoutTextBox.Text);
			}
			else
			{
				// An empty box removes the key instead of storing an empty string.
				_dataAccess.Remove("TimeoutMs");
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
			_errorProvider.SetError(_identifierTextBox, "");
			// Both icons are cleared first so that a field that is now valid loses its old error.
			_errorProvider.SetError(_timeoutTextBox, "");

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

			// Messages that are not configuration messages, or have other keys, are skipped; if
			// none match, this returns true.
			foreach (var message in result)
			{
				var configurationMessage = message as IConfigurationMessage;
				if (null == configurationMessage)
				{
					continue;
				}

				switch (configurationMessage.Name)
				{
					case "Identifier":
						// The first matching message sets the returned text and control; later
						// ones only set their icon.
						if (failedControl == null)
						{
							stMessage = configurationMessage.Text;
							failedControl = _identifierTextBox;
						}
						_errorProvider.SetError(_identifierTextBox, configurationMessage.Text);
						break;

					case "TimeoutMs":
						if (failedControl == null)
						{
							stMessage = configurationMessage.Text;
							failedControl = _timeoutTextBox;
						}
						_errorProvider.SetError(_timeoutTextBox, configurationMessage.Text);
						break;
				}
			}
			return failedControl == null;   // Validation OK if no failed control has been found
		}

		private void OnValidating_SaveAndValidate(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string message;
			Control failedControl;
			// e.Cancel is never set, so focus can always leave the field.
			SaveAndValidate(out message, out failedControl);
		}

		#endregion
	}
}
