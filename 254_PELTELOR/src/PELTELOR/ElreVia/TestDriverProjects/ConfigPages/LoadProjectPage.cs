using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
    /// <summary>
    /// The UI to edit test action LoadProject
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_test_action_projects_loadproject.htm")]
    public partial class LoadProjectPage : UserControl, ITestCaseConfiguratorPage2
    {
        #region Fields

        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadProjectPage"/> class.
        /// </summary>
        /// <param name="action">The action that will be edited</param>
        public LoadProjectPage(ITestAction action)
        {
            InitializeComponent();
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(_action);
            // Negative padding moves the error icon 20 pixels in over the right edge of the text
            // box, so it sits inside the box instead of beside it.
            _errorProvider.SetIconPadding(_loadProjectTextBox, -20);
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
            _loadProjectTextBox.Text = _dataAccess.ReadString("PathToProject", string.Empty);
            _loadProjectOptionsControl.LoadConfig(_dataAccess);
            // An action with no stored configuration gets the values now shown written back.
            // Validation then checks real entries instead of an empty configuration.
            if(_action.Configuration.Count == 0)
            {
                Save();
            }
            string stMessage;
            Control failedControl;
            // Runs only to set or clear the error marks. The result is dropped.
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
            stMessage = "";
            failedControl = null;
            // Save must come first. Validation reads the action's stored configuration, not the
            // controls, so validating first would check the old values.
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
            // Never supported. CanExecuteStandardCommand always returns false, so callers that ask
            // first never reach this.
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        private void _loadProjectButton_Click(object sender, EventArgs e)
        {
            FileDialog dialog = new OpenFileDialog();
            // FileInfo throws on an empty or malformed path. The dialog then keeps its default
            // folder and file name.
            try
            {
                FileInfo info = new FileInfo(_loadProjectTextBox.Text);

                dialog.InitialDirectory = info.DirectoryName;
                dialog.FileName = info.Name;
            }
            catch (Exception) { }
            dialog.Title = Strings.Dailog_Title_SelectProjectForLoading;
            dialog.DefaultExt = "project";
            dialog.Filter = Strings.FileFilter_Project;
            if (dialog.ShowDialog(SystemInstances.FrameForm) == DialogResult.OK)
            {
                _loadProjectTextBox.Text = dialog.FileName;
                // Filling the box from the dialog does not run its Validating event, so the new
                // path is stored and checked here.
                OnValidating_SaveAndValidate(this, new CancelEventArgs());
            }
        }

        /// <summary>
        /// Saves the configured data of the page into test manager configuration
        /// </summary>
        public void Save()
        {
            _dataAccess.UpdateString("PathToProject", _loadProjectTextBox.Text);
            _loadProjectOptionsControl.SaveConfig(_dataAccess);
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

            // Clears the old mark first, so a field that has been fixed loses its icon.
            _errorProvider.SetError(_loadProjectTextBox, "");
            ICollection<IMessage> messages;

            // The action's own validation is preferred. The static check is only the fallback.
            IValidateableObject ivalidateableAction = _action as IValidateableObject;
            if (ivalidateableAction != null)
            {
                ivalidateableAction.Validate();
                messages = ivalidateableAction.ValidationMessages;
            }
            else
            {
                messages = TestActionLoadProject.ValidateConfiguration(_action);
            }

            // Runs before the empty check, so the options' marks are updated on every pass. If it
            // sets failedControl, the path field below still gets its icon but not the message.
            _loadProjectOptionsControl.Validate(messages, ref stMessage, ref failedControl);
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
                            // The first failing field, in message order, supplies the message and
                            // the focus target. Later ones are only marked.
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                failedControl = _loadProjectTextBox;
                            }
                            _errorProvider.SetError(_loadProjectTextBox, configMessage.Text);
                            break;
                    }
                }
            }
            // Non-configuration messages and names not matched above never make this fail.
            return failedControl == null;
        }

        /// <summary>
        /// Never sets e.Cancel, so focus can always leave the field. Errors show only as marks.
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
