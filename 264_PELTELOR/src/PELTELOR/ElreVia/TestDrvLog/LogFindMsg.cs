/*
 * Edits the configuration of a test action that searches the logger messages of an online device,
 * shown to the test runner as one page. The action constructor makes sure every configuration key
 * exists. Reload then copies the stored strings into the controls, and SaveAndValidate writes the
 * control states back as strings that Reload can parse again. Radio button handlers keep only the
 * text box that belongs to the chosen mode enabled, and clear the others. The select buttons open
 * a shared connection to the device selected in the helper, read logger names or messages, and
 * release the connection before showing a pick list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDrvLogMsgStorage;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.Core.Online;
using System.Globalization;

namespace PELTELOR.ElreVia.TestDrvLog
{
    /// <summary>
    /// Used by the testrunner to check logger messages
    /// </summary>
    public partial class LogFindMsg : UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Holds the action whose Configuration is the store that both Reload and SaveAndValidate
        /// work on. It stays null with the parameterless constructor, and both methods dereference
        /// it, so they need the constructor that takes an action.
        /// </summary>
        ITestAction _action;
        /// <summary>
        /// Returned unchanged by PageName.
        /// </summary>
        string _stName = "Log - Find message";
        /// <summary>
        /// The names of this enum fill the severity combo box, and the chosen name is what gets
        /// stored under Severity.
        /// </summary>
        Type loggerSeverities = typeof(LoggerSeverities);

        /// <summary>
        /// standard constructor is needed by by the testrunner
        /// </summary>
        public LogFindMsg()
        {
            // Builds the controls and wires their event handlers. The action constructor chains
            // here through this(), so the controls already exist when Reload touches them.
            InitializeComponent();
        }

        /// <summary>
        /// used to assign test storage to ux controls
        /// </summary>
        /// <param name="action"></param>
        public LogFindMsg(ITestAction action) : this()
        {
            // Each key is added only when it is missing, so an action that is opened again keeps
            // its saved values. New keys start without a set value, except CheckFor.
            _action = action;
            if (_action.Configuration.Contains("DeviceName") == false)
            {
                _action.Configuration.Add("DeviceName");
            }
            if (_action.Configuration.Contains("SearchBy") == false)
            {
                // Reload treats any value other than exactly "true" as a search by text, so a
                // newly added entry opens in text mode.
                _action.Configuration.Add("SearchBy");//true by ID false by text
            }
            if (_action.Configuration.Contains("MsgText") == false)
            {
                _action.Configuration.Add("MsgText");
            }
            if (_action.Configuration.Contains("MsgID") == false)
            {
                _action.Configuration.Add("MsgID");
            }
            if (_action.Configuration.Contains("Range") == false)
            {
                // Reload maps "0", empty and unknown values alike to the all messages range.
                _action.Configuration.Add("Range");//0 all messages 1 - since text 2 - since ID 3 - time space
            }
            if (_action.Configuration.Contains("SinceMsgText") == false)
            {
                _action.Configuration.Add("SinceMsgText");
            }
            if (_action.Configuration.Contains("SinceMsgID") == false)
            {
                _action.Configuration.Add("SinceMsgID");
            }
            if (_action.Configuration.Contains("SinceTime") == false)
            {
                _action.Configuration.Add("SinceTime");
            }
            if (_action.Configuration.Contains("Severity") == false)
            {
                _action.Configuration.Add("Severity");
            }
            if (_action.Configuration.Contains("Components") == false)
            {
                _action.Configuration.Add("Components");
            }
            if (_action.Configuration.Contains("ComponentIds") == false)
            {
                _action.Configuration.Add("ComponentIds");
            }
            if (_action.Configuration.Contains("ComponentMatchType") == false)
            {
                _action.Configuration.Add("ComponentMatchType");
            }
            if (_action.Configuration.Contains("Logger") == false)
            {
                _action.Configuration.Add("Logger");
            }
            if (_action.Configuration.Contains("CheckFor") == false)
            {
                _action.Configuration.Add("CheckFor");//true or false the message must exist
                // CheckFor is the only key that gets a default, so a new action opens with "One or
                // more" selected.
                _action.Configuration["CheckFor"].Value = "true";
            }
            if (_action.Configuration.Contains("InfoPattern") == false)
            {
                _action.Configuration.Add("InfoPattern");
            }
            if (_action.Configuration.Contains("InfoMatchType") == false)
            {
                _action.Configuration.Add("InfoMatchType");
            }

            // Binds the enum names before Reload runs, so that the saved severity written into the
            // box's Text lands on an already bound list.
            _severityComboBox.DataSource = Enum.GetNames(loggerSeverities);

            if (_action.Configuration.Contains("Variable") == false)
            {
                _action.Configuration.Add("Variable");
            }
            if (_action.Configuration.Contains("Choice") == false)
            {
                _action.Configuration.Add("Choice");
            }
            if (_action.Configuration.Contains("Type") == false)
            {
                _action.Configuration.Add("Type");
            }
            // Each key that Reload reads has been ensured above.
            Reload();
        }
        /// <summary>
        /// interface definition use by the testrunner
        /// </summary>
        public string PageName
        {
            get
            {
                return _stName;
            }
        }
        /// <summary>
        /// interface definition use by the testrunner
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }
        /// <summary>
        /// interface definition use by the testrunner
        /// </summary>
        public void Reload()
        {
            ITestActionConfigurationEntry testActionConfigurationEntry = _action.Configuration["DeviceName"];
            _deviceNameTextBox.Text = testActionConfigurationEntry.Value.Trim();
            // Both boxes are disabled first, and then only the one for the stored mode is enabled.
            _byIDTextBox.Enabled = false;
            _byTextTextBox.Enabled = false;
            testActionConfigurationEntry = _action.Configuration["SearchBy"];
            if (testActionConfigurationEntry.Value == "true")
            {
                // Checking a radio button raises CheckedChanged, and SearchForMessageChanged
                // clears the other text box. The stored value is loaded only after that, so the
                // clearing cannot wipe it. Only the selected mode's value is loaded, and the other
                // box stays empty, so a later save stores an empty value for it.
                _byTextRadioButton.Checked = false;
                _byIDRadioButton.Checked = true;
                testActionConfigurationEntry = _action.Configuration["MsgID"];
                _byIDTextBox.Text = testActionConfigurationEntry.Value.Trim();
                _byIDTextBox.Enabled = true;
            }
            else
            {
                _byTextRadioButton.Checked = true;
                _byIDRadioButton.Checked = false;
                testActionConfigurationEntry = _action.Configuration["MsgText"];
                _byTextTextBox.Text = testActionConfigurationEntry.Value.Trim();
                _byTextTextBox.Enabled = true;
            }
            // Same pattern as the search mode: the radio is checked first, which runs
            // SearchRangeChanged, and only then is the matching text loaded and enabled.
            _sinceTextTextBox.Enabled = false;
            _sinceIDTextBox.Enabled = false;
            _timeSpaceTextBox.Enabled = false;
            testActionConfigurationEntry = _action.Configuration["Range"];
            switch (testActionConfigurationEntry.Value)
            {
                case "1":
                    _sinceMessageTextRadioButton.Checked = true;
                    testActionConfigurationEntry = _action.Configuration["SinceMsgText"];
                    _sinceTextTextBox.Text = testActionConfigurationEntry.Value.Trim();
                    _sinceTextTextBox.Enabled = true;
                    break;
                case "2":
                    _sinceMessageIDRadioButton.Checked = true;
                    testActionConfigurationEntry = _action.Configuration["SinceMsgID"];
                    _sinceIDTextBox.Text = testActionConfigurationEntry.Value.Trim();
                    _sinceIDTextBox.Enabled = true;
                    break;
                case "3":
                    _timeSpaceRadioButton.Checked = true;
                    testActionConfigurationEntry = _action.Configuration["SinceTime"];
                    _timeSpaceTextBox.Text = testActionConfigurationEntry.Value.Trim();
                    _timeSpaceTextBox.Enabled = true;
                    break;
                // Covers "0", an empty value and any unknown value.
                default:
                    _allMessagesRadioButton.Checked = true;
                    break;
            }
            testActionConfigurationEntry = _action.Configuration["Severity"];
            // Putting a saved name such as "Errors" into Text selects the matching bound item.
            _severityComboBox.Text = testActionConfigurationEntry.Value.Trim();
            testActionConfigurationEntry = _action.Configuration["Components"];
            // Non-empty text here fires TextChanged, which checks the name radio. The id text
            // below does the same for the id radio.
            _componentNameTextBox.Text = testActionConfigurationEntry.Value.Trim();
            testActionConfigurationEntry = _action.Configuration["ComponentIds"];
            _componentIdTextBox.Text = testActionConfigurationEntry.Value.Trim();
            // The match type is applied after both texts, so the stored choice overrides whatever
            // the TextChanged handlers selected.
            testActionConfigurationEntry = _action.Configuration["ComponentMatchType"];
            // The comparison ignores case. Any other value, including an empty one, selects match
            // by name.
            if (string.Equals("ComponentIds", testActionConfigurationEntry.Value.Trim(),StringComparison.InvariantCultureIgnoreCase))
            {
                _componentIdRadioButton.Checked = true;
            }
            else
            {
                _componentNameRadioButton.Checked = true;
            }
            testActionConfigurationEntry = _action.Configuration["Logger"];
            _loggerTextBox.Text = testActionConfigurationEntry.Value.Trim();
            testActionConfigurationEntry = _action.Configuration["CheckFor"];
            // Only the exact string "true" selects "One or more". Anything else selects None.
            if (testActionConfigurationEntry.Value == "true")
            {
                _existantRadioButton.Checked = true;
                _notExistantRadioButton.Checked = false;
            }
            else
            {
                _existantRadioButton.Checked = false;
                _notExistantRadioButton.Checked = true;
            }

            testActionConfigurationEntry = _action.Configuration["InfoPattern"];
            // Unlike most fields, the pattern is not trimmed here or on save, so leading and
            // trailing spaces stay part of it.
            _infoMatchTextBox.Text = testActionConfigurationEntry.Value;

            testActionConfigurationEntry = _action.Configuration["InfoMatchType"];
            // Unknown and empty values fall back to Exact, the same value SaveAndValidate writes
            // when no other type is checked.
            switch (testActionConfigurationEntry.Value)
            {
                case "Regex":
                    _infoRegExRadioButton.Checked = true;
                    break;
                case "Substring":
                    _infoMatchSubStringRadioButton.Checked = true;
                    break;
                case "Exact":
                    _infoMatchExactRadioButton.Checked = true;
                    break;
                default:
                    _infoMatchExactRadioButton.Checked = true;
                    break;
            }

            testActionConfigurationEntry = _action.Configuration["Variable"];
            _tbVariable.Text = testActionConfigurationEntry.Value;
            testActionConfigurationEntry = _action.Configuration["Choice"];
            // The array checkbox is visible only for All. Visibility is set explicitly because
            // checking Latest or Eldest fires the All handler only if All was checked before.
            switch (testActionConfigurationEntry.Value)
            {
                case "Latest":
                    _rbChoiceLatest.Checked = true;
                    _cbArray.Visible = false;
                    break;
                case "Eldest":
                    _rbChoiceEldest.Checked = true;
                    _cbArray.Visible = false;
                    break;
                case "All":
                    _rbChoiceAll.Checked = true;
                    _cbArray.Visible = true;
                    break;
                default:
                    _rbChoiceLatest.Checked = true;
                    _cbArray.Visible = false;
                    break;
            }
            testActionConfigurationEntry = _action.Configuration["Type"];
            // Only "Array" ticks the box. The tick is restored even while the box is hidden.
            switch (testActionConfigurationEntry.Value)
            {
                case "Array":
                    _cbArray.Checked = true;
                    break;
                case "String":
                    _cbArray.Checked = false;
                    break;
                default:
                    _cbArray.Checked = false;
                    break;
            }

        }
        /// <summary>
        /// interface definition use by the testrunner
        /// </summary>
        /// <param name="stMessage"></param>
        /// <param name="failedControl"></param>
        /// <returns></returns>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // The out parameters are set before the try, so a successful return reports an empty
            // message and no failed control.
            stMessage = "";
            failedControl = null;
            try
            {
                // Every key is written on every save, and no field is checked for content. False
                // comes back only when configuration access throws.
                ITestActionConfigurationEntry testActionConfigurationEntry = _action.Configuration["DeviceName"];
                testActionConfigurationEntry.Value = _deviceNameTextBox.Text.Trim();
                testActionConfigurationEntry = _action.Configuration["SearchBy"];
                // Stored as the strings "true" and "false", which Reload compares exactly.
                testActionConfigurationEntry.Value = (_byIDRadioButton.Checked ? "true" : "false");
                testActionConfigurationEntry = _action.Configuration["MsgText"];
                testActionConfigurationEntry.Value = _byTextTextBox.Text.Trim();
                testActionConfigurationEntry = _action.Configuration["MsgID"];
                testActionConfigurationEntry.Value = _byIDTextBox.Text.Trim();
                // The checks run in order text, ID, time space. Any other state, normally All
                // messages, is stored as "0".
                testActionConfigurationEntry = _action.Configuration["Range"];
                if (_sinceMessageTextRadioButton.Checked == true)
                {
                    testActionConfigurationEntry.Value = "1";
                }
                else if (_sinceMessageIDRadioButton.Checked == true)
                {
                    testActionConfigurationEntry.Value = "2";
                }
                else if (_timeSpaceRadioButton.Checked == true)
                {
                    testActionConfigurationEntry.Value = "3";
                }
                else
                {
                    testActionConfigurationEntry.Value = "0";
                }

                // All three range boxes are saved. SearchRangeChanged has cleared the ones that
                // were not selected, so normally only the active one carries text.
                testActionConfigurationEntry = _action.Configuration["SinceMsgText"];
                testActionConfigurationEntry.Value = _sinceTextTextBox.Text.Trim();
                testActionConfigurationEntry = _action.Configuration["SinceMsgID"];
                testActionConfigurationEntry.Value = _sinceIDTextBox.Text.Trim();
                testActionConfigurationEntry = _action.Configuration["SinceTime"];
                testActionConfigurationEntry.Value = _timeSpaceTextBox.Text.Trim();
                testActionConfigurationEntry = _action.Configuration["Severity"];
                testActionConfigurationEntry.Value = _severityComboBox.Text.Trim();
                testActionConfigurationEntry = _action.Configuration["Components"];
                testActionConfigurationEntry.Value = _componentNameTextBox.Text.Trim();
                testActionConfigurationEntry = _action.Configuration["ComponentIds"];
                testActionConfigurationEntry.Value = _componentIdTextBox.Text.Trim();
                testActionConfigurationEntry = _action.Configuration["ComponentMatchType"];
                // Writes the two strings that Reload compares: "ComponentIds" when the id radio is
                // checked, otherwise "Components".
                testActionConfigurationEntry.Value = ((_componentIdRadioButton.Checked == true) ? "ComponentIds" : "Components");
                testActionConfigurationEntry = _action.Configuration["Logger"];
                testActionConfigurationEntry.Value = (_loggerTextBox.Text.Trim());
                testActionConfigurationEntry = _action.Configuration["CheckFor"];
                // None, or neither radio checked, is stored as "false".
                testActionConfigurationEntry.Value = (_existantRadioButton.Checked == true) ? "true" : "false";

                testActionConfigurationEntry = _action.Configuration["InfoPattern"];
                testActionConfigurationEntry.Value = (_infoMatchTextBox.Text);

                testActionConfigurationEntry = _action.Configuration["InfoMatchType"];
                if (_infoRegExRadioButton.Checked == true)
                {
                    testActionConfigurationEntry.Value = "Regex";
                }
                else if (_infoMatchSubStringRadioButton.Checked == true)
                {
                    testActionConfigurationEntry.Value = "Substring";
                }
                else
                {
                    testActionConfigurationEntry.Value = "Exact";
                }
                
                testActionConfigurationEntry = _action.Configuration["Variable"];
                // The variable name is saved untrimmed.
                testActionConfigurationEntry.Value = _tbVariable.Text;
                // "All" is written whenever neither Latest nor Eldest is checked.
                testActionConfigurationEntry = _action.Configuration["Choice"];
                if (_rbChoiceLatest.Checked == true)
                {
                    testActionConfigurationEntry.Value = "Latest";
                }
                else if (_rbChoiceEldest.Checked == true)
                {
                    testActionConfigurationEntry.Value = "Eldest";
                }
                else
                {
                    testActionConfigurationEntry.Value = "All";
                }
                testActionConfigurationEntry = _action.Configuration["Type"];
                // Saved from the checkbox even while it is hidden because Choice isn't All, and
                // Reload restores it.
                if (_cbArray.Checked == true)
                {
                    testActionConfigurationEntry.Value = "Array";
                }
                else
                {
                    testActionConfigurationEntry.Value = "String";
                }

                return true;
            }
            catch (Exception e)
            {
                // The exception text is passed to the caller, and the page itself is named as the
                // failed control because no single field is identified.
                stMessage = e.Message;
                failedControl = this;
                return false;
            }
        }
        /// <summary>
        /// interface definition use by the testrunner
        /// </summary>
        /// <param name="commandGuid"></param>
        /// <returns></returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Reports false for every command guid.
            return false;
        }
        /// <summary>
        /// interface definition use by the testrunner
        /// </summary>
        /// <param name="commandGuid"></param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Throws for any guid, whatever its value.
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// reacts on a changed search range
        /// </summary>
        void SearchRangeChanged()
        {
            // All three boxes are disabled, then only the box for the chosen range is enabled and
            // the others are cleared. For example, choosing Since Message (ID) empties the
            // since-text and time-space boxes and keeps the ID box text. All messages clears all
            // three. The final branch handles time space, and also any state where none of the
            // first three is checked.
            _sinceTextTextBox.Enabled = false;
            _sinceIDTextBox.Enabled = false;
            _timeSpaceTextBox.Enabled = false;
            if (_allMessagesRadioButton.Checked == true)
            {
                _sinceTextTextBox.Text = "";
                _sinceIDTextBox.Text = "";
                _timeSpaceTextBox.Text = "";
            }
            else if (_sinceMessageTextRadioButton.Checked == true)
            {
                _sinceTextTextBox.Enabled = true;
                _sinceIDTextBox.Text = "";
                _timeSpaceTextBox.Text = "";
            }
            else if (_sinceMessageIDRadioButton.Checked == true)
            {
                _sinceTextTextBox.Text = "";
                _sinceIDTextBox.Enabled = true;
                _timeSpaceTextBox.Text = "";
            }
            else
            {
                _sinceTextTextBox.Text = "";
                _sinceIDTextBox.Text = "";
                _timeSpaceTextBox.Enabled = true;
            }
        }
        /// <summary>
        /// reacts on a changed search range
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _allMessagesRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Switching radios in the group raises CheckedChanged on both the button that loses
            // the check and the one that gains it. The result is the same because
            // SearchRangeChanged reads only the current states.
            SearchRangeChanged();
        }
        /// <summary>
        /// reacts on a changed search range
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _sinceMessageTextRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            SearchRangeChanged();
        }
        /// <summary>
        /// reacts on a changed search range
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _sinceMessageIDRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            SearchRangeChanged();
        }
        /// <summary>
        /// reacts on a changed search range
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _timeSpaceRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            SearchRangeChanged();
        }
        /// <summary>
        /// reacts on a changed by ID value
        /// </summary>
        void SearchForMessageChanged()
        {
            // The same disable-then-enable scheme as the range: the box of the chosen mode is
            // enabled, and the other one is emptied.
            _byIDTextBox.Enabled = false;
            _byTextTextBox.Enabled = false;
            if (_byTextRadioButton.Checked == true)
            {
                _byIDTextBox.Text = "";
                _byTextTextBox.Enabled = true;
            }
            else
            {
                _byTextTextBox.Text = "";
                _byIDTextBox.Enabled = true;
            }
        }
        /// <summary>
        /// reacts on a changed by ID value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _byTextRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            SearchForMessageChanged();
        }
        /// <summary>
        /// reacts on a changed by ID value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _byIDRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            SearchForMessageChanged();
        }

        /// <summary>
        /// Copies the device currently selected through the helper into the text box. Errors go to
        /// the message service instead of leaving the event handler.
        /// </summary>
        private void _selectDeviceButton_Click(object sender, EventArgs e)
        {
            try
            {
                string selected = TestrunnerHelper.GetSelectedDevice();
                _deviceNameTextBox.Text = selected;
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "TestManagerLogFindMsgSelectDevice");
            }
        }

        private void _selectCmpNameButton_Click(object sender, EventArgs e)
        {
            // onlineDevice and bShared record whether the shared connection is held, so the
            // finally block disconnects only in that case.
            IOnlineDevice6 onlineDevice = null;
            bool bShared = false;
            try
            {
                // The device comes from the helper's current selection, not from the device name
                // text box.
                string devicename = TestrunnerHelper.GetSelectedDevice();
                onlineDevice = TestrunnerHelper.CheckDeviceExistant(devicename);
                onlineDevice.SharedConnect(sender);
                bShared = true;
                ILoggerServiceHandler loggerHandler = onlineDevice.CreateLoggerServiceHandler();
                // Entries are gathered from every logger into one list, and that list is passed to
                // ResolveComponentIDs before any component name is read from it.
                string[] loggerNames = APEnvironment.LoggerHelper.GetLoggerNames(loggerHandler);

                List<ILoggerMessage> loggerMessages = new List<ILoggerMessage>();
                foreach (string s in loggerNames)
                {
                    loggerMessages.AddRange(APEnvironment.LoggerHelper.GetLoggerEntries(loggerHandler, s));
                }
                APEnvironment.LoggerHelper.ResolveComponentIDs(loggerHandler, loggerMessages);

                // The device is released before the modal dialog waits on the user. The finally
                // block releases the shared connection only if an exception left it held.
                onlineDevice.SharedDisconnect(sender);
                // Clearing the flag keeps the finally block from disconnecting a second time.
                bShared = false;

                List<string> names = new List<string>();
                // "All" always comes first, and repeated names are skipped. For example, messages
                // from A, B and A give the list All, A, B.
                names.Add("All");
                foreach (ILoggerMessage logmessage in loggerMessages)
                {
                    if (names.Contains(logmessage.ComponentName) == false)
                    {
                        names.Add(logmessage.ComponentName);
                    }
                }

                DialogSelectComponent dialog = new DialogSelectComponent();
                dialog.FillList(names);
                if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    // The radio is checked explicitly because setting the same text as before
                    // raises no TextChanged event.
                    _componentNameTextBox.Text = dialog.Selection;
                    _componentNameRadioButton.Checked = true;
                }
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "TestManagerLogFindMsgSelectComponentName");
            }
            finally
            {
                if (onlineDevice != null && bShared == true)
                {
                    onlineDevice.SharedDisconnect(sender);
                }
            }
        }

        private void _selectLoggerButton_Click(object sender, EventArgs e)
        {
            // The same connect, read, disconnect and pick pattern as the component name handler,
            // but it reads only logger names.
            IOnlineDevice6 onlineDevice = null;
            bool bShared = false;
            try
            {
                string devicename = TestrunnerHelper.GetSelectedDevice();
                onlineDevice = TestrunnerHelper.CheckDeviceExistant(devicename);
                onlineDevice.SharedConnect(sender);
                bShared = true;
                ILoggerServiceHandler loggerHandler = onlineDevice.CreateLoggerServiceHandler();

                List<string> names = new List<string>();
                names.Add("All");
                // Logger names are appended after "All" without removing duplicates.
                names.AddRange(APEnvironment.LoggerHelper.GetLoggerNames(loggerHandler));

                // Released before the modal dialog waits on the user, and the flag is cleared so
                // the finally block skips it.
                onlineDevice.SharedDisconnect(sender);
                bShared = false;

                DialogSelectComponent dialog = new DialogSelectComponent();
                dialog.FillList(names);
                if (dialog.ShowDialog(APEnvironment.FrameForm)== DialogResult.OK)
                {
                    // The selection is stored as it is, including "All".
                    _loggerTextBox.Text = dialog.Selection;
                }
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "TestManagerLogFindMsgSelectLogger");
            }
            finally
            {
                if (onlineDevice != null && bShared == true)
                {
                    onlineDevice.SharedDisconnect(sender);
                }
            }
        }

        private void _selectCmpIdButton_Click(object sender, EventArgs e)
        {
            IOnlineDevice6 onlineDevice = null;
            bool bShared = false;
            try
            {
                string devicename = TestrunnerHelper.GetSelectedDevice();
                onlineDevice = TestrunnerHelper.CheckDeviceExistant(devicename);
                onlineDevice.SharedConnect(sender);
                bShared = true;
                ILoggerServiceHandler loggerHandler = onlineDevice.CreateLoggerServiceHandler();
                string[] loggerNames = APEnvironment.LoggerHelper.GetLoggerNames(loggerHandler);

                List<ILoggerMessage> loggerMessages = new List<ILoggerMessage>();
                foreach (string s in loggerNames)
                {
                    loggerMessages.AddRange(APEnvironment.LoggerHelper.GetLoggerEntries(loggerHandler, s));
                }
                APEnvironment.LoggerHelper.ResolveComponentIDs(loggerHandler, loggerMessages);

                onlineDevice.SharedDisconnect(sender);
                bShared = false;

                List<string> names = new List<string>();
                names.Add("All");
                foreach (ILoggerMessage logmessage in loggerMessages)
                {
                    // Each entry has the form "id (name)" in invariant culture. For example, id 17
                    // with name Net gives "17 (Net)", and repeated pairs are skipped.
                    string id = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", logmessage.ComponentID, logmessage.ComponentName);
                    if (names.Contains(id) == false)
                    {
                        names.Add(id);
                    }
                }

                DialogSelectComponent dialog = new DialogSelectComponent();
                dialog.FillList(names);
                if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    // Keeps the text before the first space: "17 (Net)" becomes "17". "All"
                    // contains no space, so the id box is emptied.
                    int pos = dialog.Selection.IndexOf(' ');
                    if (pos >= 0)
                    {
                        _componentIdTextBox.Text = dialog.Selection.Substring(0, pos);
                    }
                    else
                    {
                        _componentIdTextBox.Text = "";
                    }
                    // Checked explicitly because empty text does not trigger the TextChanged
                    // handler that would otherwise select this radio.
                    _componentIdRadioButton.Checked = true;
                }
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.Message, "TestManagerLogFindMsgSelectComponentID");
            }
            finally
            {
                if (onlineDevice != null && bShared == true)
                {
                    onlineDevice.SharedDisconnect(sender);
                }
            }
        }

        private void _componentNameTextBox_TextChanged(object sender, EventArgs e)
        {
            // Non-empty text selects the matching radio. Clearing the box leaves the current radio
            // unchanged.
            if (string.IsNullOrEmpty(_componentNameTextBox.Text) == false)
            {
                _componentNameRadioButton.Checked = true;
            }
        }

        private void _componentIdTextBox_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_componentIdTextBox.Text) == false)
            {
                _componentIdRadioButton.Checked = true;
            }
        }

        private void _rbChoiceAll_CheckedChanged(object sender, EventArgs e)
        {
            // Runs both when All gains the check and when it loses it, so the checkbox is shown
            // only while All is chosen.
            if (_rbChoiceAll.Checked == true)
            {
                _cbArray.Visible = true;
            }
            else
            {
                _cbArray.Visible = false;
            }
        }

        /// <summary>
        /// Only the names are used, through Enum.GetNames. The numeric values are not read by this
        /// code.
        /// </summary>
        private enum LoggerSeverities
        {
            All = 0,
            Exceptions = 1,
            Errors = 2,
            Warnings = 3,
            Informations = 4,
        }
    }
}
