/*
 * Edits one boolean setting of a close-project test action, stored under the key "FailNoProject"
 * through the test data access created from the action. Reload copies the stored value into the
 * check box, Save writes it back, and SaveAndValidate saves before running validation, so the
 * action is checked against what the user just set. Validation results reach the user as an error
 * icon on the check box, and the first matching message is also returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_projects_closeproject.htm")]
    public partial class CloseProjectPage : UserControl, ITestCaseConfiguratorPage2
    {
        readonly ITestAction _action;
        readonly ITestDataAccess _dataAccess;

        public CloseProjectPage(ITestAction action)
        {
            InitializeComponent();
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);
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
            // Reads false when nothing has been stored yet.
            _failIfNoPrimaryProjectCheckBox.Checked = _dataAccess.ReadBool("FailNoProject", false);

            // A new action has no configuration entries; saving here writes the check box's
            // current value so the stored configuration is not left empty.
            if (_action.Configuration.Count == 0)
                Save();

            string stMessage;
            Control failedControl;
            // The result is discarded; this call only refreshes the error icon for the loaded
            // value.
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
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        public void Save()
        {
            _dataAccess.UpdateBool("FailNoProject", _failIfNoPrimaryProjectCheckBox.Checked);
        }

        public bool CanSave
        {
            get { return true; }
        }
        
        bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            _errorProvider.SetError(_failIfNoPrimaryProjectCheckBox, "");

            ICollection<IMessage> messages;

            // Actions that can validate themselves are asked directly; otherwise the static check
            // of TestActionCloseProject is run on the action.
            var val = _action as IValidateableObject;
            if (val != null)
            {
                val.Validate();
                messages = val.ValidationMessages;
            }
            else
            {
                messages = TestActionCloseProject.ValidateConfiguration(_action);
            }

            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            // Only configuration messages named "FailNoProject" are mapped; messages of other
            // kinds or names leave the result true. The first match supplies the returned text and
            // control, and later matches only replace the icon text.
            foreach (IMessage message in messages)
            {
                var configurationMessage = message as IConfigurationMessage;
                if (configurationMessage == null) continue;
                if (configurationMessage.Name == "FailNoProject")
                {
                    if (failedControl == null)
                    {
                        stMessage = configurationMessage.Text;
                        failedControl = _failIfNoPrimaryProjectCheckBox;
                    }
                    _errorProvider.SetError(_failIfNoPrimaryProjectCheckBox, configurationMessage.Text);
                }
            }

            return (failedControl == null);
        }

        /// <summary>
        /// Runs when the check box loses focus; e.Cancel is left unset, so focus can move on even
        /// when validation fails.
        /// </summary>
        void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            SaveAndValidate(out stMessage, out failedControl);
        }
    }
}
