/*
 * Edits the configuration of a rename-object test action: the path of the object to rename and its
 * new name, stored as ObjectPath and NewObjectName through ITestDataAccess. Reload fills the
 * picker and text box, Save writes both back, and Validate places the action's messages on the
 * picker or, through the page's ErrorProvider, on the text box. Leaving either the picker or the
 * name text box saves and revalidates straight away.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_objects_renameobject.htm")]
	public partial class RenameObjectPage : UserControl, ITestCaseConfiguratorPage2
	{
		private readonly ISelectObjectControl _selectObjectControl;
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;

		/// <summary>
		/// InitializeComponent has to run first, because the table it creates receives the picker
		/// in column 1, row 0, beside the object label, and it also wires the text box's Validating
		/// handler.
		/// </summary>
		public RenameObjectPage(ITestAction action)
		{
			InitializeComponent();

			_selectObjectControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
			_selectObjectControl.AllowedObjectCallback = ObjectValidators.IsObjectCanRename;
			_selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			tableLayoutPanel1.Controls.Add(_selectObjectControl.Control, 1, 0);

			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(_action);

			// A negative padding moves the error icon 20 pixels in toward the text box, so it
			// overlaps the box's edge.
			_errorProvider.SetIconPadding(_nameTextBox, -20);

			// The handler never sets Cancel, so focus is not held on a control that shows an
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

		/// <summary>
		/// Missing keys read as empty strings.
		/// </summary>
		public void Reload()
		{
			this._selectObjectControl.ObjectPath = _dataAccess.ReadString("ObjectPath", String.Empty);
			this._nameTextBox.Text = _dataAccess.ReadString("NewObjectName", String.Empty);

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

			// Save must come first, because Validate checks the stored configuration, not the
			// controls.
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

		/// <summary>
		/// Both keys are always written, empty values included, unlike the pages that remove an
		/// empty ObjectParent.
		/// </summary>
		public void Save()
		{
			_dataAccess.UpdateString("ObjectPath", _selectObjectControl.ObjectPath);
			_dataAccess.UpdateString("NewObjectName", _nameTextBox.Text);
		}

		public bool CanSave
		{
			get { return true; }
		}

		/// <summary>
		/// Both error displays are cleared first, so a corrected field loses its mark. Messages
		/// with other names are ignored and do not fail the page; the first matching one fills
		/// stMessage and failedControl.
		/// </summary>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			_selectObjectControl.SetError("");
			_errorProvider.SetError(_nameTextBox, "");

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
				messages = TestActionRenameObject.ValidateConfiguration(_action);
			}
			if ((messages == null) || (messages.Count == 0))
				return true;

			foreach (IMessage message in messages)
			{
				IConfigurationMessage configurationMessage = message as IConfigurationMessage;
				if (configurationMessage == null) continue;
				switch (configurationMessage.Name)
				{
					case "ObjectPath":
						if (failedControl == null)
						{
							stMessage = configurationMessage.Text;
							failedControl = _selectObjectControl.Control;
						}
						_selectObjectControl.SetError(configurationMessage.Text);
						break;
					// The text box is a plain TextBox, so its error goes through the page's own
					// ErrorProvider instead of a SetError method on a picker.
					case "NewObjectName":
						if (failedControl == null)
						{
							stMessage = configurationMessage.Text;
							failedControl = _nameTextBox;
						}
						_errorProvider.SetError(_nameTextBox, configurationMessage.Text);
						break;
				}
			}

			return failedControl == null;
		}

		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			String stMessage;
			Control failedControl;
			SaveAndValidate(out stMessage, out failedControl);
		}
	}
}
