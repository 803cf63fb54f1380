/*
 * Edits the settings of a device-message check action by reading and writing named keys through a
 * data accessor created from that action. Reload copies stored values into the controls, Save
 * writes the control state back, and Validate runs the action's validation and maps each
 * configuration message, by its key name, onto the matching control's error icon. Every input
 * control's Validating event calls SaveAndValidate, so each edit is stored when focus leaves a
 * control. SaveAndValidate saves before validating, so the check runs on the current control
 * values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_f_test_driver_devices.htm")]
	public partial class CheckDeviceMessageBasicPage : UserControl, ITestCaseConfiguratorPage2
	{
		/// <summary>
		/// The action being configured; the data accessor and the object selector below are built
		/// from it. The parameterless constructor leaves all three fields null.
		/// </summary>
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;
		private readonly ISelectObjectControl _selectObjectControl;

		/// <summary>
		/// Builds only the designer controls; no action, data access or device selector is
		/// attached.
		/// </summary>
		public CheckDeviceMessageBasicPage()
		{
			InitializeComponent();
		}

		public CheckDeviceMessageBasicPage(ITestAction action)
			: this()
		{
			_action = action;
			// All reads and writes in Reload and Save go through this accessor.
			_dataAccess = Helpers.CreateTestDataAccess(_action);
			_selectObjectControl = APEnvironment.CreateSelectObjectControl();

			InitiallizeSelectObject();

			// Reload and Save compare SelectedItem against these shared list items, so the combo
			// boxes must be filled with these instances.
			_searchPatternTypeComboBox.Items.AddRange(ItemLists.Instance.SearchTypes);
			_severityComboBox.Items.AddRange(ItemLists.Instance.Severities);

			// Negative padding places each error icon over the right edge of its control rather
			// than beside it.
			_errorProvider.SetIconPadding(_searchPatternTextBox, -20);
			_errorProvider.SetIconPadding(_searchPatternTypeComboBox, -30);
			_errorProvider.SetIconPadding(_searchByIdTextBox, -20);
			_errorProvider.SetIconPadding(_severityComboBox, -30);

			// The selector is created here rather than in the designer, so its Validating handler
			// is attached here too.
			_selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
		}

		#region ITestCaseConfiguratorPage2 Members

		public string PageName
		{
			get
			{
				return Strings.PageTitle_CheckDeviceMessage_First;
			}
		}

		public Control Control
		{
			get
			{
				return this;
			}
		}

		public void Reload()
		{
			_selectObjectControl.ObjectPath = _dataAccess.ReadString("DeviceName", string.Empty);

			// A missing SearchType key defaults to Exact; "ID" selects ID mode and any other value
			// selects pattern mode.
			string searchType = _dataAccess.ReadString("SearchType", SearchType.Exact.ToString());		// migration value
			if (searchType == SearchType.ID.ToString())
			{
				_searchByIdRadioButton.Checked = true;
				_searchByIdTextBox.Text = _dataAccess.ReadString("SearchID", string.Empty);
			}
			else
			{
				_searchByPatternRadioButton.Checked = true;

				// A search type not found in the list is kept as raw combo text, so Save writes it
				// back unchanged and Validate can flag it; for example a stored "Foo" becomes Text
				// "Foo" and is saved again as "Foo".
				GenericListItem<string> tmp = ItemLists.Instance.GetSearchTypeByValue(searchType);
				if (tmp != null)
					_searchPatternTypeComboBox.SelectedItem = tmp;
				else
					_searchPatternTypeComboBox.Text = searchType;

				_searchPatternTextBox.Text = _dataAccess.ReadString("SearchPattern", string.Empty);
				_searchRawMsgIncludeParamCheckBox.Checked = _dataAccess.ReadBool("RawMsgIncludingParams", false);
			}
			// Called directly because setting Checked on a radio button that is already checked
			// raises no CheckedChanged event.
			UpdateSearchForMsgGroup();

			string severity = _dataAccess.ReadString("Severity", LoggerSeverity.All.ToString());
			LoggerSeverity tmpSeverity;
			// An unparsable severity stays as typed text, in the same way as an unknown search
			// type.
			if (Enum.TryParse<LoggerSeverity>(severity, out tmpSeverity))
				_severityComboBox.SelectedItem = ItemLists.Instance.GetSeverityByValue(tmpSeverity);
			else
				_severityComboBox.Text = severity;

			if (_dataAccess.ReadBool("CheckFor", true))
				_checkForExistantRadioButton.Checked = true;
			else
				_checkForNotExistantRadioButton.Checked = true;

            // Migration: all components should be matched
            if (_action.Configuration.Count == 0)
            {
                // With no stored configuration, the defaults now shown in the controls are saved
                // first, then every component and range is set to All.
                Save();
                _dataAccess.UpdateString("ComponentMatchType", CommandInfoTypeMatch.Components.ToString());
                _dataAccess.UpdateString("Components", RangeAsStr.All.ToString());
                _dataAccess.UpdateString("Range", RangeAsStr.All.ToString());
            }

			string stMsg;
			Control failedControl;
			// The result is discarded; the call only puts error icons on the controls that fail.
			Validate(out stMsg, out failedControl);
		}

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			Save();
			// The outputs are reset to null before anything else so they are set even if Save
			// throws.
			return Validate(out stMessage, out failedControl);
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// No standard commands are supported, so callers must check CanExecuteStandardCommand
			// first.
			throw new InvalidOperationException(Strings.Error_NotSupported);
		}

		#endregion 

		private void InitiallizeSelectObject()
		{
			// Only device objects may be chosen in the selector.
			_selectObjectControl.AllowedObjectCallback = ObjectValidators.IsDeviceObject;
			_selectObjectControl.Control.Dock = DockStyle.Fill;
			_devicePanel.Controls.Add(_selectObjectControl.Control);
			_devicePanel.AutoSize = true;
			_devicePanel.Dock = DockStyle.Fill;
		}

		/// <summary>
		/// Enables the inputs for the chosen search mode; in pattern mode an empty search type
		/// falls back to Exact.
		/// </summary>
		private void UpdateSearchForMsgGroup()
		{
			if (_searchByIdRadioButton.Checked)
			{
				_searchPatternTextBox.Enabled = false;
				_searchByIdTextBox.Enabled = true;
				_searchPatternTypeLabel.Enabled = false;
				_searchPatternTypeComboBox.Enabled = false;
				_searchRawMsgIncludeParamCheckBox.Enabled = false;
			}
			else
			{
				_searchPatternTextBox.Enabled = true;
				_searchByIdTextBox.Enabled = false;
				_searchPatternTypeLabel.Enabled = true;
				_searchPatternTypeComboBox.Enabled = true;
				_searchRawMsgIncludeParamCheckBox.Enabled = true;
				if (String.IsNullOrEmpty(_searchPatternTypeComboBox.Text))
					_searchPatternTypeComboBox.SelectedItem = ItemLists.Instance.GetSearchTypeByValue(SearchType.Exact.ToString());
			}
		}

		private void OnCheckedChanged_SearchRadioButtons(object sender, EventArgs e)
		{
			UpdateSearchForMsgGroup();
		}

		/// <summary>
		/// Only one of SearchID and SearchPattern is kept: the key of the mode not selected is
		/// removed. RawMsgIncludingParams is stored in both modes.
		/// </summary>
		public void Save()
		{
			_dataAccess.UpdateString("DeviceName", _selectObjectControl.ObjectPath);

			if (_searchByIdRadioButton.Checked)
			{
				_dataAccess.UpdateString("SearchType", SearchType.ID.ToString());
				_dataAccess.UpdateString("SearchID", _searchByIdTextBox.Text);
				_dataAccess.Remove("SearchPattern");
			}
			else
			{
				GenericListItem<string> searchTypeItem = _searchPatternTypeComboBox.SelectedItem as GenericListItem<string>;
				if (searchTypeItem != null)
					_dataAccess.UpdateString("SearchType", searchTypeItem.Value);
				else
					_dataAccess.UpdateString("SearchType", _searchPatternTypeComboBox.Text);
				_dataAccess.UpdateString("SearchPattern", _searchPatternTextBox.Text);
				_dataAccess.Remove("SearchID");
			}
			_dataAccess.UpdateBool("RawMsgIncludingParams", _searchRawMsgIncludeParamCheckBox.Checked);

			// Severity is stored as the enum name of the selected item, else as the typed text; if
			// both are empty the key is removed, and Reload then defaults to All.
			GenericListItem<LoggerSeverity> severityItem = _severityComboBox.SelectedItem as GenericListItem<LoggerSeverity>;
			if (severityItem != null)
				_dataAccess.UpdateString("Severity", severityItem.Value.ToString());
			else if (!String.IsNullOrEmpty(_severityComboBox.Text))
				_dataAccess.UpdateString("Severity", _severityComboBox.Text);
			else
				_dataAccess.Remove("Severity");

			_dataAccess.UpdateBool("CheckFor", _checkForExistantRadioButton.Checked);
		}

		public bool CanSave
		{
			get { return true; }
		}

		/// <summary>
		/// Clears every error first so stale icons from an earlier pass disappear. Uses the
		/// action's own validation when it offers one, otherwise the static configuration check.
		/// The first recognised message fills the outputs, and every recognised message sets its
		/// control's error; for messages on Severity then DeviceName, the outputs hold the Severity
		/// text and combo box, and both controls show icons.
		/// </summary>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			_selectObjectControl.SetError("");
			_errorProvider.SetError(_searchPatternTypeComboBox, "");
			_errorProvider.SetError(_searchPatternTextBox, "");
			_errorProvider.SetError(_searchByIdTextBox, "");
			_errorProvider.SetError(_searchRawMsgIncludeParamCheckBox, "");
			_errorProvider.SetError(_severityComboBox, "");
			_errorProvider.SetError(_checkForExistantRadioButton, "");

			ICollection<IMessage> messages;
			IValidateableObject objValidator = _action as IValidateableObject;
			if (objValidator != null)
			{
				objValidator.Validate();
				messages = objValidator.ValidationMessages;
			}
			else
			{
				messages = TestActionCheckDeviceMessage.ValidateConfiguration(_action);
			}

			// Messages that are not configuration messages, or whose names match no control, are
			// skipped, so a list holding only those still returns true.
			if (messages == null || messages.Count == 0)
				return true;

			foreach (IMessage actMsg in messages)
			{
				IConfigurationMessage confMsg = actMsg as IConfigurationMessage;
				if (confMsg != null)
				{
					if (confMsg.Name == "DeviceName")
					{
						if (failedControl == null)
						{
							stMessage = confMsg.Text;
							failedControl = _selectObjectControl.Control;
						}
						_selectObjectControl.SetError(confMsg.Text);
					}
					else if (confMsg.Name == "SearchType")
					{
						if (failedControl == null)
						{
							stMessage = confMsg.Text;
							failedControl = _searchPatternTypeComboBox;
						}
						_errorProvider.SetError(_searchPatternTypeComboBox, confMsg.Text);
					}
					else if (confMsg.Name == "SearchPattern")
					{
						if (failedControl == null)
						{
							stMessage = confMsg.Text;
							failedControl = _searchPatternTextBox;
						}
						_errorProvider.SetError(_searchPatternTextBox, confMsg.Text);
					}
					else if (confMsg.Name == "SearchID")
					{
						if (failedControl == null)
						{
							stMessage = confMsg.Text;
							failedControl = _searchByIdTextBox;
						}
						_errorProvider.SetError(_searchByIdTextBox, confMsg.Text);
					}
					else if (confMsg.Name == "RawMsgIncludingParams")
					{
						if (failedControl == null)
						{
							stMessage = confMsg.Text;
							failedControl = _searchRawMsgIncludeParamCheckBox;
						}
						_errorProvider.SetError(_searchRawMsgIncludeParamCheckBox, confMsg.Text);
					}
					else if (confMsg.Name == "Severity")
					{
						if (failedControl == null)
						{
							stMessage = confMsg.Text;
							failedControl = _severityComboBox;
						}
						_errorProvider.SetError(_severityComboBox, confMsg.Text);
					}
					else if (confMsg.Name == "CheckFor")
					{
						if (failedControl == null)
						{
							stMessage = confMsg.Text;
							failedControl = _checkForExistantRadioButton;
						}
						_errorProvider.SetError(_checkForExistantRadioButton, confMsg.Text);
					}
				}
			}
			// True only when no message matched a known key.
			return (failedControl == null);
		}

		/// <summary>
		/// The result is ignored and e.Cancel is never set, so focus can leave a control whose
		/// value fails validation.
		/// </summary>
		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string stMsg;
			Control failedControl;
			SaveAndValidate(out stMsg, out failedControl);
		}
	}
}
