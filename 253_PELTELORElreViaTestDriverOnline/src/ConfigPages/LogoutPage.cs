/*
 * Edits two boolean settings of a test action, FailIfNotLoggedIn and LogoutDeviceApp, with two
 * check boxes backed by an ITestDataAccess built from the action. Reload copies the stored values
 * into the check boxes, writes them back when the action has no configuration yet, and then
 * validates. SaveAndValidate, which the FailIfNotLoggedIn box's Validating handler also calls,
 * writes the boxes back and then validates. Validate asks the action itself, or else the test
 * runner, for messages. Any configuration message whose name matches a setting key is shown
 * through the error provider on the check box that edits that key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverOnline.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_online_logout.htm")]
    public partial class LogoutPage : UserControl, ITestCaseConfiguratorPage2
    {
        #region Data Members

        /// <summary>
        /// Action whose configuration this page edits; it stays null with the parameterless
        /// constructor, so Reload, Save and Validate need the action constructor.
        /// </summary>
        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the designer controls only, with no action or data access behind them.
        /// </summary>
        public LogoutPage()
        {
            InitializeComponent();
        }

        public LogoutPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);
        }

        #endregion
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

        public void Reload()
        {
            // A missing key reads as false, which matches Save removing the key when a box is
            // unchecked.
            _failIfNotLoggedInCheckBox.Checked = _dataAccess.ReadBool("FailIfNotLoggedIn", false);
            _logoutDeviceAppCheckBox.Checked = _dataAccess.ReadBool("LogoutDeviceApp", false);

            // Writes the loaded values back so a fresh action has its settings stored before it is
            // validated.
            if (_action.Configuration.Count == 0) // Initialize Defaults, if nothing configured yet
                Save();

            string dummy;
            Control dummyControl;
            // Here validation only refreshes the error icons; its message and failed control are
            // discarded.
            Validate(out dummy, out dummyControl);
        }

        /// <summary>
        /// Save runs before Validate so the action is validated against what the user has just set,
        /// not against older stored values.
        /// </summary>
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
            throw new InvalidOperationException(PELTELOR.ElreVia.TestDriverOnline.Strings.Error_NotSupported);
        }
        public void Save()
        {
            // A checked box stores true, while an unchecked box removes the key rather than
            // storing false, so an unset option leaves no entry.
            if (_failIfNotLoggedInCheckBox.Checked)
                _dataAccess.UpdateBool("FailIfNotLoggedIn", true);
            else
                _dataAccess.Remove("FailIfNotLoggedIn");

            if (_logoutDeviceAppCheckBox.Checked)
                _dataAccess.UpdateBool("LogoutDeviceApp", true);
            else
                _dataAccess.Remove("LogoutDeviceApp");
        }

        public bool CanSave
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Methods

        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            // Errors from the previous run are cleared first, so only the messages of this run
            // stay visible.
            _errorProvider.SetError(_failIfNotLoggedInCheckBox, "");
            _errorProvider.SetError(_logoutDeviceAppCheckBox, "");

            // first try to get messages from the test action directly
            ICollection<IMessage> messages;
            IValidateableObject internalTestAction = _action as IValidateableObject;
            if (internalTestAction != null)
            {
                internalTestAction.Validate();
                messages = internalTestAction.ValidationMessages;
            }
            else
                messages = TestRunner.Instance.ValidateConfiguration(_action);

            if (messages == null || messages.Count == 0) // no messages -> everything's fine.
                return true;

            foreach (IMessage message in messages)
            {
                IConfigurationMessage configurationMessage = message as IConfigurationMessage;
                if (configurationMessage == null) // not suitable to show in UI...
                    continue;

                switch (configurationMessage.Name)
                {
                    case "FailIfNotLoggedIn":
                        // Only the first matching message fills the out parameters, but every
                        // matching message sets the icon text, so a later message for the same box
                        // replaces an earlier one.
                        if (failedControl == null)
                        {
                            stMessage = configurationMessage.Text;
                            failedControl = _failIfNotLoggedInCheckBox;
                        }
                        _errorProvider.SetError(_failIfNotLoggedInCheckBox, configurationMessage.Text);
                        break;
                    case "LogoutDeviceApp":
                        if (failedControl == null)
                        {
                            stMessage = configurationMessage.Text;
                            failedControl = _logoutDeviceAppCheckBox;
                        }
                        _errorProvider.SetError(_logoutDeviceAppCheckBox, configurationMessage.Text);
                        break;
                }
            }
            // Messages of other kinds or with other names do not make the page fail. For example,
            // two FailIfNotLoggedIn messages and one Timeout message give false with the first
            // FailIfNotLoggedIn text, while the Timeout message alone gives true.
            return (failedControl == null);
        }

        /// <summary>
        /// The designer hooks this to the FailIfNotLoggedIn check box. It saves when the box loses
        /// focus, ignores the result and leaves e.Cancel untouched, so focus can move on even when
        /// validation fails.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string dummyMessage;
            Control dummyControl;
            SaveAndValidate(out dummyMessage, out dummyControl);
        }

        #endregion
    }
}
