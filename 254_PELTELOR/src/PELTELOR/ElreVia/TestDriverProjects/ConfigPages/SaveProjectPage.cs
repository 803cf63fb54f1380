using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
    /// <summary>
    /// The UI to edit test action SaveProject
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_test_action_projects_saveproject.htm")]
    public partial class SaveProjectPage : UserControl, ITestCaseConfiguratorPage2
    {
        #region Fields

        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveProjectPage"/> class.
        /// </summary>
        public SaveProjectPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveProjectPage"/> class.
        /// </summary>
        /// <param name="action">The action that will be edited</param>
        public SaveProjectPage(ITestAction action) : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(_action);
            // Negative padding draws the error icon 20 pixels inside the right edge of the path
            // box.
            _errorProvider.SetIconPadding(_pathTextBox, -20);
        }

        /// <summary>
        /// Gets the name of the page.
        /// </summary>
        public string PageName
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }
        
        /// <summary>
        /// Reloads the data of the selected action and overwrites the state of the UI controls.
        /// </summary>
        public void Reload()
        {
            _saveAsCheckBox.Checked = _dataAccess.ReadBool("ProjectSaveAs", false);
            // The path is only read when save-as is stored as on. Otherwise the text box keeps its
            // current text.
            if (_saveAsCheckBox.Checked)
            {
                _pathTextBox.Text = _dataAccess.ReadString("PathToProject", string.Empty);
            }
            // An action with no stored configuration gets the values now shown written back before
            // validation.
            if (_action.Configuration.Count == 0)
            {
                Save();
            }
            string stMessage;
            Control failedControl;
            Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Stores the actual data back into test manager and validates the new settings
        /// </summary>
        /// <param name="stMessage">An error or warning that occured during validation</param>
        /// <param name="failedControl">Set this parameter to the control that causes a validation message</param>
        /// <returns>
        /// <b>true</b> if the data can be stored without errors, otherwise <b>false</b>
        /// </returns>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            // Save precedes Validate because validation reads the stored configuration, not the
            // controls.
            Save();
            return Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Checks, if the page supports the given standard command. Used to activate UI elements (eg. buttons).
        /// </summary>
        /// <param name="commandGuid">The guid of the standard command</param>
        /// <returns>
        /// <b>true</b> if the page supports the given standard command, otherwise <b>false</b>
        /// </returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        /// <summary>
        /// Executes the given standard command
        /// </summary>
        /// <param name="commandGuid">The guid of the standard command</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Never supported. CanExecuteStandardCommand always returns false.
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        private void _saveAsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The path label, box and button are usable only while save-as is checked.
            _pathLabel.Enabled = _saveAsCheckBox.Checked;
            _pathTextBox.Enabled = _saveAsCheckBox.Checked;
            _pathButton.Enabled = _saveAsCheckBox.Checked;
        }

        private void _saveAsButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            try
            {
                // FileInfo throws on an empty or malformed path. The dialog then opens with its
                // defaults.
                FileInfo info = new FileInfo(_pathTextBox.Text);

                dialog.InitialDirectory = info.DirectoryName;
                dialog.FileName = info.Name;
            }
            catch (Exception) { }
            dialog.Title = Strings.Dailog_Title_SelectProjectForSavingAs;
            dialog.DefaultExt = "project";
            dialog.Filter = Strings.FileFilter_Project;
            // Choosing an existing file here only stores its path, so no overwrite question is
            // asked.
            dialog.OverwritePrompt = false;
            if (dialog.ShowDialog(SystemInstances.FrameForm) == DialogResult.OK)
            {
                _pathTextBox.Text = dialog.FileName;
                // Setting Text from code does not raise Validating, so the path is stored and
                // checked here.
                OnValidating_SaveAndValidate(this, new CancelEventArgs());
            }
        }

        /// <summary>
        /// Saves the configured data of the page into test manager configuration
        /// </summary>
        public void Save()
        {
            _dataAccess.UpdateBool("ProjectSaveAs", _saveAsCheckBox.Checked);
            // With save-as off, PathToProject is not written, so an earlier stored path stays in
            // the configuration.
            if (_saveAsCheckBox.Checked)
            {
                _dataAccess.UpdateString("PathToProject", _pathTextBox.Text);
            }
        }

        /// <summary>
        /// Is set to True if the current action is modified such that
        /// a Save can be done. Otherwise it is set to false.
        /// </summary>
        /// <value><c>true</c> if this instance can save; otherwise, <c>false</c>.</value>
        public bool CanSave
        {
            get { return true; }
        }

        #region Private methods

        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // Both marks are cleared before re-validating, so fixed fields lose their icons.
            _errorProvider.SetError(_pathTextBox, "");
            _errorProvider.SetError(_saveAsCheckBox, "");
            ICollection<IMessage> messages;
            IValidateableObject ivalidateableAction = _action as IValidateableObject;
            if (ivalidateableAction != null)
            {
                ivalidateableAction.Validate();
                messages = ivalidateableAction.ValidationMessages;
            }
            else
            {
                messages = TestActionSaveProject.ValidateConfiguration(_action);
            }
            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            //Attribute errors are bound to their controls
            foreach (IMessage message in messages)
            {
                IConfigurationMessage configMessage = message as IConfigurationMessage;
                if (configMessage != null)
                {
                    switch (configMessage.Name)
                    {
                        case "PathToProject":
                            // Whichever of the two fields appears first in the messages gives the
                            // message and focus target. The other is only marked.
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                failedControl = _pathTextBox;
                            }
                            _errorProvider.SetError(_pathTextBox, configMessage.Text);
                            break;
                        case "ProjectSaveAs":
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                failedControl = _saveAsCheckBox;
                            }
                            _errorProvider.SetError(_saveAsCheckBox, configMessage.Text);
                            break;
                    }
                }
            }
            // Messages with other names, or that are not configuration messages, do not make this
            // fail.
            return failedControl == null;
        }

        /// <summary>
        /// Hooked to both the path box and the check box. It never cancels, so focus can always
        /// leave.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            SaveAndValidate(out stMessage, out failedControl);
        }

        #endregion
    }
}
