using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
	/// <summary>
	/// A configurator page for a <see cref="TestActionSetProjectInformation"/> action.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_projects_setprojectinformation.htm")]
	public partial class SetProjectInformationPage : UserControl, ITestCaseConfiguratorPage2
	{
		#region Fields

		/// <summary>
		/// Category state lives in these two arrays, not in the read-only text box. Reload and the
		/// categories dialog replace them, and Save writes them back.
		/// </summary>
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;
		private readonly IProjectInfoServices _projectInfoServices;
		private Guid[] _selectedCategoryIds;
		private ILibraryCategory[] _allCategories;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an instance of <see cref="SetProjectInformationPage"/>.
		/// </summary>
		/// <param name="action">The action.</param>
		public SetProjectInformationPage(ITestAction action)
		{
			InitializeComponent();
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(_action);
			_projectInfoServices = APEnvironment.CreateProjectInfoServices();
			// Start with no categories so that Save and the dialog have arrays to work on before
			// Reload finds stored ones.
			_selectedCategoryIds = new Guid[0];
			_allCategories = _projectInfoServices.CreateLibraryCategoryArray(0);

			// the distance between the text box and the icon needs to be negative for
			// the icon to appear inside.
			_errorProvider.SetIconPadding(_companyTextBox, -20);
			_errorProvider.SetIconPadding(_titleTextBox, -20);
			_errorProvider.SetIconPadding(_versionTextBox, -20);
			_errorProvider.SetIconPadding(_libraryCategoriesTextBox, -20);
		}

		#endregion

		#region Other Methods

		/// <summary>
		/// Gets a name for the Page
		/// </summary>
		public string PageName { get { return null; } }


		/// <summary>
		/// Gets the control associated with this page
		/// </summary>
		public Control Control { get { return this; } }


		/// <summary>
		/// Reloads the informations for the given <see cref="ITestAction"/>.
		/// </summary>
		public void Reload()
		{
			// setting all the fields according to the action's configuration
			SetCheckboxAndTextbox(_companyCheckBox, _companyTextBox, "Company");
			SetCheckboxAndTextbox(_titleCheckBox, _titleTextBox, "Title");
			SetCheckboxAndTextbox(_versionCheckBox, _versionTextBox, "Version");
			SetTristateCheckbox(_releasedCheckBox, "Released");

			// Both keys are needed to rebuild the categories, since Save writes or removes them as
			// a pair. If either one is missing, the state falls back to no categories.
			if (_dataAccess.Exists("LibraryCategories")
				&& _dataAccess.Exists("LibraryCategoryIds"))
			{
				string sLibCategories = _dataAccess.ReadString("LibraryCategories");
				string sLibCategoryIds = _dataAccess.ReadString("LibraryCategoryIds");

				TestActionSetProjectInformation.LoadLibraryCategories(sLibCategories, sLibCategoryIds, out _allCategories, out _selectedCategoryIds);
				// Setting the text also ticks or clears the categories checkbox through its
				// TextChanged handler. Reload does not set that checkbox directly.
				_libraryCategoriesTextBox.Text = _projectInfoServices.CategoryDisplayList(_allCategories, _selectedCategoryIds);
			}
			else
			{
				// Only the arrays are reset here; the text box keeps whatever text it already
				// shows.
				_selectedCategoryIds = new Guid[0];
				_allCategories = _projectInfoServices.CreateLibraryCategoryArray(0);
			}

			SetCheckboxAndTextbox(_defaultNamespaceCheckBox, _defaultNamespaceTextBox, "DefaultNamespace");
			SetCheckboxAndTextbox(_authorCheckBox, _authorTextBox, "Author");
			SetCheckboxAndTextbox(_descriptionCheckBox, _descriptionTextBox, "Description");

			SetTristateCheckbox(_autoGeneratePousCheckBox, "AutoGeneratePOUs");

			// in case the configuration is empty (that means: we don't change anything),
			// it is mandatory that there is at least one entry in the configuration,
			// because otherwise the parent app will not save ... so we write down the default values.
			if (_action.Configuration.Count == 0)
			{
				// Save reads the controls, which Reload has just filled, so this writes the values
				// as shown.
				Save();
			}

			string msg;
			Control failedControl;
			// the validation is needed here for the error icons to appear.
			this.Validate(out msg, out failedControl);
		}


		/// <summary>
		/// Does the check for a specific page
		/// </summary>
		/// <param name="stMessage">The warning.</param>
		/// <param name="failedControl">The control which should get the focus .</param>
		/// <returns>True if the control passed the check</returns>
		public Boolean SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Validation reads the action's stored configuration, not the controls, so the input
			// has to be saved first.
			Save();

			return this.Validate(out stMessage, out failedControl);
		}


		/// <summary>
		/// Checks if the command is supported.
		/// </summary>
		/// <param name="commandGuid">Guid of the Command.</param>
		/// <returns>
		/// 	<c>true</c> if command is supported; otherwise, <c>false</c>.
		/// </returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// No standard command is supported, so ExecuteStandardCommand is not expected to be
			// called.
			return false;
		}


		/// <summary>
		/// Executes the specified command.
		/// </summary>
		/// <param name="commandGuid">Command Guid.</param>
		/// <exception cref="System.InvalidOperationException">Exception with a description text from the resource strings.</exception>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new InvalidOperationException(Strings.Error_NotSupported);
		}


		/// <summary>
		/// Sets a checkbox and its textbox according to whether a config key exists.
		/// </summary>
		/// <param name="checkBox">The checkbox.</param>
		/// <param name="textBox">The textbox.</param>
		/// <param name="configKey">The config key.</param>
		private void SetCheckboxAndTextbox(CheckBox checkBox, TextBox textBox, string configKey)
		{
			if (!_dataAccess.Exists(configKey))
			{
				// The text box keeps its previous text; only the checkbox marks the field as
				// unused.
				checkBox.Checked = false;
				return;
			}
			checkBox.Checked = true;
			// Assigning a different text raises TextChanged, which sets Checked from whether the
			// text is empty. A stored empty value can therefore end up unchecked.
			textBox.Text = _dataAccess.ReadString(configKey);
		}


		/// <summary>
		/// Sets the tristate checkbox.
		/// </summary>
		/// <param name="checkBox">The tristate checkbox.</param>
		/// <param name="configKey">The config key.</param>
		private void SetTristateCheckbox(CheckBox checkBox, string configKey)
		{
			// A missing key means the value is left unchanged, shown as Indeterminate.
			// GetTristateCheckbox maps it back to removing the key.
			if (!_dataAccess.Exists(configKey))
			{
				checkBox.CheckState = CheckState.Indeterminate;
				return;
			}
			if (_dataAccess.ReadBool(configKey))
			{
				checkBox.CheckState = CheckState.Checked;
				return;
			}
			checkBox.CheckState = CheckState.Unchecked;
		}


		/// <summary>
		/// Stores the textbox or removes the config key, according to whether the check is checked.
		/// </summary>
		/// <param name="checkBox">The checkbox.</param>
		/// <param name="textBox">The textbox.</param>
		/// <param name="configKey">The config key.</param>
		private void GetCheckboxAndTextbox(CheckBox checkBox, TextBox textBox, string configKey)
		{
			// A checked box with empty text is stored as an empty string. An unchecked box removes
			// the key, so the step leaves that field unchanged.
			if (checkBox.Checked) 
			{
				_dataAccess.UpdateString(configKey, textBox.Text);
				return;
			}
			_dataAccess.Remove(configKey);
		}


		/// <summary>
		/// Stores the checkbox and textbox.
		/// </summary>
		/// <param name="checkBox">The check box.</param>
		/// <param name="textBox">The text box.</param>
		/// <param name="configKey">The configuration key.</param>
		/// <returns><c>false</c> if the check is checked and textbox is empty; otherwise <c>true</c>.</returns>
		private Boolean GetCheckboxAndTextboxWithCheck(CheckBox checkBox, TextBox textBox, string configKey)
		{
			// On false nothing is written, so any previously stored value stays in the
			// configuration.
			if (checkBox.Checked && string.IsNullOrEmpty(textBox.Text))
			{
				return false;
			}
			GetCheckboxAndTextbox(checkBox, textBox, configKey);
			return true;
		}


		/// <summary>
		/// Stores the tristate checkbox.
		/// </summary>
		/// <param name="checkBox">The tristate checkbox.</param>
		/// <param name="configKey">The configuration key.</param>
		private void GetTristateCheckbox(CheckBox checkBox, string configKey)
		{
			switch (checkBox.CheckState)
			{
				case CheckState.Indeterminate:
					_dataAccess.Remove(configKey);
					break;
				case CheckState.Checked:
					_dataAccess.UpdateBool(configKey, true);
					break;
				case CheckState.Unchecked:
					_dataAccess.UpdateBool(configKey, false);
					break;
				default:
					break;
			}
		}

		#endregion

		#region EventHandler

		/// <summary>
		/// These handlers tie each checkbox to its text. Typing ticks the box, and clearing the
		/// text unticks it, which means "leave unchanged" rather than "set empty".
		/// </summary>
		private void _companyTextBox_TextChanged(object sender, EventArgs e)
		{
			_companyCheckBox.Checked = !string.IsNullOrEmpty(_companyTextBox.Text);
		}


		private void _titleTextBox_TextChanged(object sender, EventArgs e)
		{
			_titleCheckBox.Checked = !string.IsNullOrEmpty(_titleTextBox.Text);
		}


		private void _versionTextBox_TextChanged(object sender, EventArgs e)
		{
			_versionCheckBox.Checked = !string.IsNullOrEmpty(_versionTextBox.Text);
		}


		private void _libraryCategoriesTextBox_TextChanged(object sender, EventArgs e)
		{
			// This text box is read-only, so it changes only through Reload or the categories
			// dialog.
			_libraryCategoriesCheckBox.Checked = !string.IsNullOrEmpty(_libraryCategoriesTextBox.Text);
		}


		private void _defaultNamespaceTextBox_TextChanged(object sender, EventArgs e)
		{
			_defaultNamespaceCheckBox.Checked = !string.IsNullOrEmpty(_defaultNamespaceTextBox.Text);
		}


		private void _authorTextBox_TextChanged(object sender, EventArgs e)
		{
			_authorCheckBox.Checked = !string.IsNullOrEmpty(_authorTextBox.Text);
		}


		private void _descriptionTextBox_TextChanged(object sender, EventArgs e)
		{
			_descriptionCheckBox.Checked = !string.IsNullOrEmpty(_descriptionTextBox.Text);
		}


		private void _libraryCategoriesButton_Click(object sender, EventArgs e)
		{
			// The display text is refreshed only when the dialog returns true.
			if (_projectInfoServices.LibraryCategoriesDialog(SystemInstances.FrameForm, ref _allCategories, ref _selectedCategoryIds))
			{
				_libraryCategoriesTextBox.Text = _projectInfoServices.CategoryDisplayList(_allCategories, _selectedCategoryIds);
			}
		}

		#endregion

		#region ITestCaseConfiguratorPage2 Members

		/// <summary>
		/// Called by the editor whenever it closes.
		/// </summary>
		public void Save()
		{
			// taking all the input on this page
			GetCheckboxAndTextbox(_companyCheckBox, _companyTextBox, "Company");
			GetCheckboxAndTextbox(_titleCheckBox, _titleTextBox, "Title");
			GetCheckboxAndTextbox(_versionCheckBox, _versionTextBox, "Version");
			GetTristateCheckbox(_releasedCheckBox, "Released");

			// Both keys are written or removed together, because Reload rebuilds the categories
			// only when both exist.
			if (_libraryCategoriesCheckBox.Checked)
			{
				string libLevelsJoined;
				string libIdsJoined;
				TestActionSetProjectInformation.SaveLibraryCategories(_allCategories, _selectedCategoryIds, out libLevelsJoined, out libIdsJoined);

				_dataAccess.UpdateString("LibraryCategories", libLevelsJoined);
				_dataAccess.UpdateString("LibraryCategoryIds", libIdsJoined);
			}
			else
			{
				_dataAccess.Remove("LibraryCategories");
				_dataAccess.Remove("LibraryCategoryIds");
			}

			GetCheckboxAndTextbox(_defaultNamespaceCheckBox, _defaultNamespaceTextBox, "DefaultNamespace");
			GetCheckboxAndTextbox(_authorCheckBox, _authorTextBox, "Author");
			GetCheckboxAndTextbox(_descriptionCheckBox, _descriptionTextBox, "Description");

			GetTristateCheckbox(_autoGeneratePousCheckBox, "AutoGeneratePOUs");
		}


		/// <summary>
		/// Gets a value indicating whether this instance can be saved.
		/// </summary>
		/// <value><c>true</c> if this instance can be saved; otherwise, <c>false</c>.</value>
		public bool CanSave { get { return true; } }

		#endregion


		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			// Icons from the previous run are cleared first, so fixed fields lose their markers.
			_errorProvider.SetError(_companyTextBox, "");
			_errorProvider.SetError(_titleTextBox, "");
			_errorProvider.SetError(_versionTextBox, "");
			_errorProvider.SetError(_releasedCheckBox, "");
			_errorProvider.SetError(_libraryCategoriesTextBox, "");
			_errorProvider.SetError(_autoGeneratePousCheckBox, "");

			ICollection<IMessage> messages;
			// The action's own validation is preferred. The static check on the configuration is
			// the fallback.
			IValidateableObject validatable = _action as IValidateableObject;
			if (validatable != null)
			{
				validatable.Validate();
				messages = validatable.ValidationMessages;
			}
			else
			{
				messages = TestActionSetProjectInformation.ValidateConfiguration(_action);
			}

			if (messages == null || messages.Count == 0)
				return true;

			// Messages for both category keys are gathered for the single categories icon. For
			// example, messages "A" and "B" show as "A\nB".
			List<string> libCategoriesMessages = new List<string>();
			foreach (IMessage message in messages)
			{
				// Messages that are not configuration messages are ignored. They neither set an
				// icon nor fail the page.
				IConfigurationMessage configMessage = message as IConfigurationMessage;
				if (configMessage != null)
				{
					switch (configMessage.Name)
					{
						case "Company":
							// The first recognised message decides the returned text and the
							// control to focus. Later messages only set icons, and SetError keeps
							// the last text given for a control.
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = _companyTextBox;
							}
							_errorProvider.SetError(_companyTextBox, configMessage.Text);
							break;
						case "Title":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = _titleTextBox;
							}
							_errorProvider.SetError(_titleTextBox, configMessage.Text);
							break;
						case "Version":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = _versionTextBox;
							}
							_errorProvider.SetError(_versionTextBox, configMessage.Text);
							break;
						case "Released":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = _releasedCheckBox;
							}
							_errorProvider.SetError(_releasedCheckBox, configMessage.Text);
							break;
						case "LibraryCategories":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = _libraryCategoriesTextBox;
							}
							libCategoriesMessages.Add(configMessage.Text);
							break;
						case "LibraryCategoryIds":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = _libraryCategoriesTextBox;
							}
							libCategoriesMessages.Add(configMessage.Text);
							break;
						case "AutoGeneratePOUs":
							if (failedControl == null)
							{
								stMessage = configMessage.Text;
								failedControl = _autoGeneratePousCheckBox;
							}
							_errorProvider.SetError(_autoGeneratePousCheckBox, configMessage.Text);
							break;
						// Names not listed here, such as DefaultNamespace, Author and Description,
						// get no icon and do not fail the page.
						default:
							break;
					}
				}
			}

			if (libCategoriesMessages.Count > 0)
			{
				_errorProvider.SetError(_libraryCategoriesTextBox, string.Join("\n", libCategoriesMessages));
			}

			// True when no recognised configuration message was found, even if other messages
			// exist.
			return failedControl == null;
		}


		#region Events

		/// <summary>
		/// Handles the <see cref="E:Validating"/> event by saving and validating the page.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string message;
			Control failed;

			// The result is discarded and e.Cancel is never set, so focus can always leave. Each
			// focus change saves the input and refreshes the icons.
			SaveAndValidate(out message, out failed);
		}

		#endregion
	}
}
