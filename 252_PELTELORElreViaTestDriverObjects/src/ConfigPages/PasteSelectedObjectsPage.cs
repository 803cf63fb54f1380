/*
 * Edits the configuration of a paste-selected-objects test action: a parent object path and a
 * navigator-mode flag, stored as ObjectParent and NavigatorMode through ITestDataAccess. Reload
 * fills the picker and check box, Save writes them back, and Validate shows only ObjectParent
 * validation messages. Leaving the parent picker saves and revalidates at once through its
 * Validating event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverObjects.ConfigPages
{
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_objects_pasteselectedobjects.htm")]
	public partial class PasteSelectedObjectsPage : UserControl, ITestCaseConfiguratorPage2
	{
		private readonly ISelectObjectControl _selectObjectControl;
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;

		/// <summary>
		/// InitializeComponent has to run first, because the layout table it creates receives the
		/// picker in column 1, row 0, beside the label.
		/// </summary>
		public PasteSelectedObjectsPage(ITestAction action)
		{
			InitializeComponent();

			_selectObjectControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
			_selectObjectControl.AllowedObjectCallback = ObjectValidators.IsParentObject;
			_selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			_selectObjectTableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);

			_action = action;
			// The accessor is bound to the given action, so all reads and writes go to that
			// action's configuration.
			_dataAccess = Helpers.CreateTestDataAccess(_action);

			// The handler never sets Cancel, so focus can leave the picker even while it shows an
			// error.
			_selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
		}

		public String PageName
		{
			get { return null; }
		}

		public Control Control
		{
			get { return this; }
		}

		public void Reload()
		{
			// A missing parent reads as empty and a missing flag as unchecked.
			this._selectObjectControl.ObjectPath = _dataAccess.ReadString("ObjectParent", String.Empty);
			this._navigatorModeCheckBox.Checked = _dataAccess.ReadBool("NavigatorMode", false);

			// Init data for unchanged page
			if (_action.Configuration.Count == 0)
				Save();

			String stMessage;
			Control failedControl;
			// The result is discarded; the call only shows error marks when the page loads.
			Validate(out stMessage, out failedControl);
		}

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Save must come first, because Validate checks the action's stored configuration
			// rather than the controls.
			Save();
			return Validate(out stMessage, out failedControl);
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// Always throws; CanExecuteStandardCommand returns false for every command.
			throw new InvalidOperationException("Not supported");
		}

		public void Save()
		{
			// An empty path removes the key instead of storing an empty string.
			if (!String.IsNullOrEmpty(_selectObjectControl.ObjectPath))
				_dataAccess.UpdateString("ObjectParent", _selectObjectControl.ObjectPath);
			else
				_dataAccess.Remove("ObjectParent");

			// An unchecked box writes false only when the key already exists, so a configuration
			// without the flag stays without it.
			if (this._navigatorModeCheckBox.Checked)
				_dataAccess.UpdateBool("NavigatorMode", true);
			else
			{
				if (_dataAccess.Exists("NavigatorMode"))
					_dataAccess.UpdateBool("NavigatorMode", false);
			}
		}

		public bool CanSave
		{
			get { return true; }
		}

		/// <summary>
		/// Only ObjectParent messages count: a message for any other key is skipped, and the method
		/// still returns true. Each matching text is set on the picker, and the first one also
		/// fills stMessage and failedControl.
		/// </summary>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			_selectObjectControl.SetError("");

			ICollection<IMessage> messages;
#pragma warning disable 612
			var validateableObject = _action as IValidateableObject;
#pragma warning restore 612
			if (validateableObject != null)
			{
				validateableObject.Validate();
				messages = validateableObject.ValidationMessages;
			}
			else
			{
				messages = TestActionPasteSelectedObjects.ValidateConfiguration(_action);
			}
			if ((messages == null) || (messages.Count == 0))
				return true;

			foreach (IMessage message in messages)
			{
				IConfigurationMessage configurationMessage = message as IConfigurationMessage;
				if (configurationMessage == null) continue;
				if (configurationMessage.Name != "ObjectParent") continue;
				if (failedControl == null)
				{
					stMessage = configurationMessage.Text;
					failedControl = _selectObjectControl.Control;
				}
				_selectObjectControl.SetError(configurationMessage.Text);
			}

			return failedControl == null;
		}

		private void OnValidating_SaveAndValidate(object sender, System.ComponentModel.CancelEventArgs e)
		{
			String stMessage;
			Control failedControl;
			SaveAndValidate(out stMessage, out failedControl);
		}
	}
}
