/*
 * Edits two settings of an offline-boot-project test action: the path of an application object,
 * stored as "FullAppName", and an output file name, stored as "FileName". The constructor builds
 * an object picker through the component manager, restricted to application objects, and places it
 * in the first table next to its label. Reload fills both inputs from the stored data, Save writes
 * them back, and SaveAndValidate saves before validating so errors reflect the current input.
 * Focus leaving either input, or choosing a file in the save dialog, runs the same
 * save-and-validate path, and errors appear as icons next to the offending input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_projects_createofflinebootproject.htm")]
    public partial class CreateOfflineBootProjectPage : UserControl, ITestCaseConfiguratorPage2
    {
        readonly ISelectObjectControl _selectObjectControl;
        readonly ITestAction _action;
        readonly ITestDataAccess _dataAccess;

        public CreateOfflineBootProjectPage(ITestAction action)
        {
            InitializeComponent();
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(_action);

            // The picker goes into column 1, row 0 of tableLayoutPanel1, beside the label the
            // designer placed at column 0.
            _selectObjectControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
            _selectObjectControl.AllowedObjectCallback = ObjectValidators.IsApplicationObject;
            _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.Controls.Add(_selectObjectControl.Control, 1, 0);
            
            // Layout is suspended while both tables are registered with the width-sync component,
            // so the changes made by Update are laid out once at ResumeLayout.
            SuspendLayout();
            var synWidth = ComponentManager.Singleton.CreateInstance<ISyncControlWidth>(Guids.SyncControlWidth);
            synWidth.AddTable(this.tableLayoutPanel1, 0);
            synWidth.AddTable(this.tableLayoutPanel2, 0);
            synWidth.Update();
            ResumeLayout();

            // A negative padding of 20 pixels places the error icon over the right end of the text
            // box instead of beside it.
            _errorProvider.SetIconPadding(_fileNameTextBox, -20);
            // The picker is created in code, so its Validating handler is wired here rather than
            // in the designer file.
            _selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
        }

        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            _selectObjectControl.ObjectPath = _dataAccess.ReadString("FullAppName", string.Empty);
            _fileNameTextBox.Text = _dataAccess.ReadString("FileName", string.Empty);

            // A new action has no configuration entries; saving here stores the loaded values,
            // which are empty strings when nothing was stored.
            if (_action.Configuration.Count == 0)
                Save();

            string stMessage;
            Control failedControl;
            // The result is discarded; only the error icons are refreshed.
            Validate(out stMessage, out failedControl);

        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            Save();

            return Validate(out stMessage, out failedControl);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException("Not supported");
        }

        private void _fileNameButton_Click(object sender, EventArgs e)
        {
            FileDialog saveFileDialog = new SaveFileDialog();
            // FileInfo throws for an empty or malformed path, for example when the text box is
            // blank; the catch then leaves the dialog on its default folder and name.
            try
            {
                FileInfo fileInfo = new FileInfo(_fileNameTextBox.Text);
                saveFileDialog.InitialDirectory = fileInfo.DirectoryName;
                saveFileDialog.FileName = fileInfo.Name;
            }
            catch (Exception)
            {
            }
            saveFileDialog.Title = PELTELOR.ElreVia.TestDriverProjects.Strings.Dailog_Title_SaveOfflineBootProject;
            saveFileDialog.DefaultExt = "app";
            saveFileDialog.Filter = PELTELOR.ElreVia.TestDriverProjects.Strings.FileFilter_BootProject;
            if (saveFileDialog.ShowDialog(SystemInstances.FrameForm) == DialogResult.OK)
            {
                _fileNameTextBox.Text = saveFileDialog.FileName;
                // Setting Text in code raises no Validating event, so the chosen file is saved and
                // validated explicitly here.
                OnValidating_SaveAndValidate(this, new CancelEventArgs());
            }
        }

        public void Save()
        {
            _dataAccess.UpdateString("FullAppName", _selectObjectControl.ObjectPath);
            _dataAccess.UpdateString("FileName", _fileNameTextBox.Text);
        }

        public bool CanSave
        {
            get { return true; }
        }

        bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            _selectObjectControl.SetError("");
            _errorProvider.SetError(_fileNameTextBox, "");

            ICollection<IMessage> messages;

            var val = _action as IValidateableObject;
            if (val != null)
            {
                val.Validate();
                messages = val.ValidationMessages;
            }
            else
            {
                messages = TestActionCreateOfflineBootProject.ValidateConfiguration(_action);
            }

            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            // Messages named "FullAppName" mark the picker and those named "FileName" mark the
            // text box; other names are skipped and do not make the result false. Whichever mapped
            // message comes first supplies the returned text and control, so when both inputs
            // fail, the order of the messages decides which one is reported.
            foreach (IMessage message in messages)
            {
                var configurationMessage = message as IConfigurationMessage;
                if (configurationMessage == null) continue;
                switch (configurationMessage.Name)
                {
                    case "FullAppName":
                        if (failedControl == null)
                        {
                            stMessage = configurationMessage.Text;
                            failedControl = _selectObjectControl.Control;
                        }
                        _selectObjectControl.SetError(configurationMessage.Text);
                        break;
                    case "FileName":
                        if (failedControl == null)
                        {
                            stMessage = configurationMessage.Text;
                            failedControl = _fileNameTextBox;
                        }
                        _errorProvider.SetError(_fileNameTextBox, configurationMessage.Text);
                        break;
                }
            }

            return (failedControl == null);
        }

        /// <summary>
        /// Shared by the Validating events of both inputs and by the file button; e.Cancel is never
        /// set, so a failed validation does not hold focus.
        /// </summary>
        void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            SaveAndValidate(out stMessage, out failedControl);
        }

    }
}
