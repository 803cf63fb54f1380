/*
 * Edits the settings of an extract-project-archive test action: which archive to extract, where to
 * extract it, two checkboxes, and the load-project options, all stored in the action's
 * configuration through a test data access object. Reload copies the stored values into the
 * controls, and Save writes them back under the same keys. Validate turns the resulting validation
 * messages into error icons and reports the first failing control. Each text box, checkbox and the
 * options control runs save-then-validate when it validates, and so does each browse button after
 * a dialog choice, so edits are stored as soon as focus leaves a field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
	[AssociatedOnlineHelpTopic(
		"elrevia_test_manager.chm::/_tm_test_action_projects_extractprojectarchive.htm")]
	public partial class ExtractProjectArchivePage
		: UserControl, ITestCaseConfiguratorPage2
	{
		private readonly TestManager.Storage.ITestAction _action;
		private readonly ITestDataAccess _dataAccess;

		public ExtractProjectArchivePage(TestManager.Storage.ITestAction action)
		{
			this.InitializeComponent();

			this._action = action;
			// Every read and write in this page goes through this accessor, which is built from
			// the action passed in.
			this._dataAccess = Helpers.CreateTestDataAccess(_action);

			// A negative padding moves the error icon 20 pixels toward the text box, so it sits
			// over the box's right edge rather than beside it.
			_errorProvider.SetIconPadding(_projectArchiveTextBox, -20);
			_errorProvider.SetIconPadding(_destinationFolderTextBox, -20);
		}

		#region ITestCaseConfiguratorPage Members

		public string PageName
		{
			get
			{
				return null;
			}
		}

		public Control Control
		{
			get
			{
				return this;
			}
		}
		
		/// <summary>
		/// Missing keys fall back to an empty string or false.
		/// </summary>
		public void Reload()
		{
			_projectArchiveTextBox.Text = _dataAccess.ReadString("ProjectArchiveFile", string.Empty);
			_destinationFolderTextBox.Text = _dataAccess.ReadString("ProjectArchiveDestination", string.Empty);
			_overwriteExistingCheckBox.Checked = _dataAccess.ReadBool("OverrideAllExisting", false);
			_extracAllAdditionalFilesCheckBox.Checked = _dataAccess.ReadBool("ExtractAllAdditinalFiles", false);
			_loadProjectOptionsControl.LoadConfig(_dataAccess);

			// With an empty configuration, this writes the defaults just loaded, so later
			// validation sees stored keys.
			if (_action.Configuration.Count == 0)
			{
				// sofern noch keine Konfiguration vorhanden ist: jetzt eine anlegen
				Save();
			}

			// validate
			string stMessage;
			Control failedControl;
			// The result is discarded; this call only refreshes the error icons.
			Validate(out stMessage, out failedControl);
		}

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Saving first means validation checks what the controls show, not the previously
			// stored values.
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

		private void _projectArchiveButton_Click(object sender, EventArgs e)
		{
			FileDialog dialog = new OpenFileDialog();

			try
			{
				// FileInfo throws on an empty or malformed path, and the empty catch then lets the
				// dialog open without a preset folder or name.
				FileInfo projectArchiveFile = new FileInfo(_projectArchiveTextBox.Text);

				dialog.InitialDirectory = projectArchiveFile.DirectoryName;
				dialog.FileName = projectArchiveFile.Name;
			}
			catch (Exception)
			{				
			}

			dialog.Title = Strings.Dailog_Title_SelectProjectArchive;
			dialog.DefaultExt = @"projectarchive";
			dialog.Filter = Strings.FileFilter_ProjectArchive;

			if (dialog.ShowDialog(SystemInstances.FrameForm) == DialogResult.OK)
			{
				_projectArchiveTextBox.Text =  dialog.FileName;
				// Changing Text from code raises no Validating event, so save and validation are
				// triggered here by hand.
				OnValidating_SaveAndValidate(this, new CancelEventArgs());
			}
		}

		private void _destinationFolderButton_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			
			string stExistingFolder = _destinationFolderTextBox.Text;
			// The dialog is preset only when the typed folder exists, otherwise it opens at its
			// default location.
			if (Directory.Exists(stExistingFolder))
			{
				dialog.SelectedPath = stExistingFolder;
			} 
			
			dialog.ShowNewFolderButton = true;

			if (dialog.ShowDialog(SystemInstances.FrameForm)== DialogResult.OK)
			{
				_destinationFolderTextBox.Text = dialog.SelectedPath;
				OnValidating_SaveAndValidate(this, new CancelEventArgs());
			}
		}

		/// <summary>
		/// These key strings, spelling included, must match Reload and the case labels in Validate,
		/// or values and error icons stop lining up.
		/// </summary>
		public void Save()
		{
			_dataAccess.UpdateString("ProjectArchiveFile", _projectArchiveTextBox.Text);
			_dataAccess.UpdateString("ProjectArchiveDestination", _destinationFolderTextBox.Text);
			_dataAccess.UpdateBool("OverrideAllExisting", _overwriteExistingCheckBox.Checked);
			_dataAccess.UpdateBool("ExtractAllAdditinalFiles", _extracAllAdditionalFilesCheckBox.Checked);
			_loadProjectOptionsControl.SaveConfig(_dataAccess);
		}

		public bool CanSave
		{
			get
			{
				return true;
			}
		}

		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Icons from an earlier run are cleared first, so only current messages leave a mark.
			_errorProvider.SetError(_projectArchiveTextBox, "");
			_errorProvider.SetError(_destinationFolderTextBox, "");
			_errorProvider.SetError(_overwriteExistingCheckBox, "");
			_errorProvider.SetError(_extracAllAdditionalFilesCheckBox, "");

			ICollection<Core.Messages.IMessage> messages;
			IValidateableObject validateableAction = _action as IValidateableObject;
			if (validateableAction != null)
			{
				validateableAction.Validate();
				messages = validateableAction.ValidationMessages;
			}
			else
			{
				messages = TestActionExtractProjectArchive.ValidateConfiguration(_action);
			}

			// The options control receives the same messages and may fill stMessage and
			// failedControl by ref before the loop below.
			_loadProjectOptionsControl.Validate(messages, ref stMessage, ref failedControl);

			// With no messages the page counts as valid and the loop is skipped.
			if (messages == null || messages.Count == 0)
			{
				return true; // ok
			}

			// Only configuration messages whose Name matches one of the four keys are shown; other
			// messages do not make the result false. If two messages name the same control, the
			// later text replaces the icon text.
			foreach (Core.Messages.IMessage message in messages)
			{
				IConfigurationMessage configMessage = message as IConfigurationMessage;
				if (configMessage != null)
				{
					switch (configMessage.Name)
					{
					case "ProjectArchiveFile":
						// The first matching message wins, so stMessage and failedControl describe
						// the earliest problem while every problem still gets its icon.
						if (failedControl == null)
						{
							stMessage = configMessage.Text;
							failedControl = _projectArchiveTextBox;
						}	
						_errorProvider.SetError(_projectArchiveTextBox, configMessage.Text);
						break;
					case "ProjectArchiveDestination":
						if (failedControl == null)
						{
							stMessage = configMessage.Text;
							failedControl = _destinationFolderTextBox;
						}	
						_errorProvider.SetError(_destinationFolderTextBox, configMessage.Text);
						break;
					case "OverrideAllExisting":						
						if (failedControl == null)
						{
							stMessage = configMessage.Text;
							failedControl = _overwriteExistingCheckBox;
						}	
						_errorProvider.SetError(_overwriteExistingCheckBox, configMessage.Text);
						break;
					case "ExtractAllAdditinalFiles":						
						if (failedControl == null)
						{
							stMessage = configMessage.Text;
							failedControl = _extracAllAdditionalFilesCheckBox;
						}	
						_errorProvider.SetError(_extracAllAdditionalFilesCheckBox, configMessage.Text);
						break;
					}
				}			
			}

			return failedControl == null;			
		}

		/// <summary>
		/// Shared Validating handler; the outcome is shown only as error icons, and the event is
		/// never cancelled, so focus can always move on.
		/// </summary>
		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string stMessage;
			Control failedControl;
			SaveAndValidate(out stMessage, out failedControl);
		}
	}
}
