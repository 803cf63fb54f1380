/*
 * Edits the stored settings of a device-message check test action through a WinForms page whose
 * controls mirror keys held in a data-access store. Reload reads those keys into the controls and
 * then shows any validation errors. Save writes the control state back and removes the keys of
 * options that are not selected. SaveAndValidate runs Save and then Validate, and the Validating
 * event of every input control triggers it. Three buttons connect to the device named by
 * "DeviceName" and fill a choice dialog from its loggers. Reload, Save and Validate use
 * _dataAccess and _action, which only the constructor taking an action assigns.
 */
namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    using System;
    using System.Globalization;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.TestManager;
    using PELTELOR.ElreVia.TestManager.Editor;
    using PELTELOR.ElreVia.TestManager.Storage;
    using PELTELOR.ElreVia.TestManager.Validation;

    using PELTELOR.ElreVia.Core.OnlineHelp;

    /// <summary>
    /// Describes the configuration page used for evaluation of device data and messages.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_f_test_driver_devices.htm")]
    public class CheckDeviceMessageExtendedPage : UserControl, ITestCaseConfiguratorPage2
    {
        #region Constructor

        /// <summary>
        /// Constructor of the configuration page. Use this constructor if you want to create a test action at first and set the configuration data later.
        /// </summary>
        public CheckDeviceMessageExtendedPage()
        {
            // Builds every child control and wires their events; the constructor that takes an
            // action chains here first, so the controls exist before it sets icon padding on them.
            this.InitializeComponent();
        }

        /// <summary>
        /// Constructor of the configuration page.
        /// </summary>
        /// <param name="action">Reference to the test action. You can use a null reference as parameter, if you want to create a test action at first and set the configuration data later.</param>
        public CheckDeviceMessageExtendedPage(ITestAction action)
            : this()
        {
            _action = action;
            // Each read, update and remove of a configuration key below goes through this object,
            // which is created from the action passed in.
            _dataAccess = Helpers.CreateTestDataAccess(_action);

            // A padding of -20 pulls the error icon 20 pixels back over the right edge of each
            // text box instead of leaving it outside the box.
            _errorProvider.SetIconPadding(_rangeSingeMsgTextTextBox, -20);
            _errorProvider.SetIconPadding(_rangeSinceMsgIdTextBox, -20);
            _errorProvider.SetIconPadding(_rangeWithinTimeSpaceOfTextBox, -20);
            _errorProvider.SetIconPadding(_loggerTextBox, -20);
            _errorProvider.SetIconPadding(_compsByIdTextBox, -20);
            _errorProvider.SetIconPadding(_compsByNameTextBox, -20);
            _errorProvider.SetIconPadding(_saveMsgVariableTextBox, -20);
        }
        #endregion // Constructor

        #region Member

        /// <summary>
        /// Reference to the test action, assigned with the test case.
        /// </summary>
        private readonly ITestAction _action;

        /// <summary>
        /// Data access object
        /// </summary>
        private readonly ITestDataAccess _dataAccess;

        /// <summary>
        /// Caches the initial type of the component configuration (Components, ComponentIds).
        /// </summary>
        private string _initialCompType;

        /// <summary>
        /// Caches the initial type of the logger configuration.
        /// </summary>
        private string _initialLoggerValue;
        #endregion Member

        #region Properties

        /// <summary>
        /// returns the name of the configuration page
        /// </summary>
        public string PageName
        {
            // The title comes from the resource strings, so it follows the UI language.
            get { return Strings.PageTitle_CheckDeviceMessage_Second; }
        }

        /// <summary>
        /// Gets the control, which implements this UI functionality.
        /// </summary>
        public Control Control
        {
            // The page itself is the control the host embeds.
            get { return this; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Loads configuration data from the action. This method is called first.
        /// </summary>
        public void Reload()
        {
            // A missing key reads as an empty string, and that value, like any unknown one, falls
            // to the default branch and selects "all messages".
            string range = this._dataAccess.ReadString("Range", string.Empty); 
            switch (range)
            {
                case "SinceMsgText":
                    this._rangeSingeMsgTextRadioButton.Checked = true;
                    // Only the text box for the selected range is filled; the other two keep
                    // whatever text they already had.
                    this._rangeSingeMsgTextTextBox.Text = this._dataAccess.ReadString("SinceMsgText", string.Empty);
                    break;
                case "SinceMsgID":
                    this._rangeSinceMsgIdRadioButton.Checked = true;
                    this._rangeSinceMsgIdTextBox.Text = this._dataAccess.ReadString("SinceMsgID", string.Empty);
                    break;
                case "SinceTime":
                    this._rangeWithinTimeSpaceOfRadioButton.Checked = true;
                    this._rangeWithinTimeSpaceOfTextBox.Text = this._dataAccess.ReadString("SinceTime", string.Empty);
                    break;
                default:
                    this._rangeAllMessagesRadioButton.Checked = true;
                    break;
            }
            // Called directly because the designer already checks the all-messages radio, so
            // choosing it again raises no CheckedChanged event and the text boxes would keep their
            // enabled state.
            UpdateSearchRangeGroup();

            string logger = this._dataAccess.ReadString("Logger", string.Empty);
            // A missing logger or the value "All" both mean no logger filter, so the check box is
            // cleared.
            if (string.IsNullOrEmpty(logger) || logger.Equals("All"))
            {
                this._loggerCheckBox.Checked = false;
                this._loggerTextBox.Text = "";
            }
            else
            {
                this._loggerCheckBox.Checked = true;
                this._loggerTextBox.Text = logger;
            }
            // The raw stored value is kept so that Save can write "All" back when the check box
            // stays unchecked.
            _initialLoggerValue = logger;
            // Invoked by hand because setting Checked to its current value (unchecked by default)
            // raises no event, so the text box and button would not be updated.
            this._loggerCheckBox_CheckedChanged(this, EventArgs.Empty); //update GUI

            string value;
            // "Components" is the default, so a configuration without this key is treated as
            // matching by name.
            string componentMatchType = this._dataAccess.ReadString("ComponentMatchType", "Components");
            if (componentMatchType == "ComponentIds")
            {
                value = this._dataAccess.ReadString("ComponentIds", string.Empty);
                // A missing ComponentIds key reads as an empty string, which is not "All", so the
                // by-ID radio is selected with an empty text box.
                if (!value.Equals("All"))
                {
                    this._compsByIdRadioButton.Checked = true;
                    this._compsByIdTextBox.Text = value;
                }
                else
                {
                    this._compsAllRadioButton.Checked = true;
                }
            }
            else
            {
                // Same rule for names: only the exact value "All" selects the all-components
                // radio.
                value = this._dataAccess.ReadString("Components", string.Empty);
                if (!value.Equals("All"))
                {
                    this._compsByNameRadioButton.Checked = true;
                    this._compsByNameTextBox.Text = value;
                }
                else
                {
                    this._compsAllRadioButton.Checked = true;
                }
            }
            // Cached so that Save, when the all-components radio is selected, writes "All" under
            // the same key type it was loaded with.
            _initialCompType = componentMatchType;
            // Needed for the same reason as the range group: the designer already checks the
            // by-name radio, so re-checking it raises no event.
            UpdateComponentGroup();

            // CheckFor defaults to true; when it is false the save-message group is disabled and
            // its controls are not loaded.
            if (this._dataAccess.ReadBool("CheckFor", true))
            {
                this._saveMsgVariableTextBox.Text = this._dataAccess.ReadString("Variable", string.Empty);
                string choice = this._dataAccess.ReadString("Choice", string.Empty);
                switch (choice)
                {
                    case "Eldest":
                        this._saveMsgEldestRadioButton.Checked = true;
                        break;
                    case "All":
                        this._saveMsgAllRadioButton.Checked = true;
                        break;
                    default:
                        // A missing or unknown Choice selects "Latest".
                        this._saveMsgLatestRadioButton.Checked = true;
                        break;
                }
                string resultasarray = this._dataAccess.ReadString("Type", string.Empty) ;
                // Only the exact value "Array" checks the array box; "String", a missing key or
                // anything else clears it.
                if (resultasarray == "Array")
                {
                    this._saveMsgAsStringArrayCheckBox.Checked = true;
                }
                else
                {
                    this._saveMsgAsStringArrayCheckBox.Checked = false;
                }
                this._saveMessageGroupBox.Enabled = true;
            }
            else
            {
                this._saveMessageGroupBox.Enabled = false;
            }

            // A new action with no configuration gets defaults: Save writes the current control
            // state (for example Range "All", ComponentMatchType "Components" with an empty name,
            // no Logger key), then SearchType and CheckFor are added.
            if (_action.Configuration.Count == 0)
            {
                //decide what to check by default
                Save();
                this._dataAccess.UpdateString("SearchType", "Exact");
                this._dataAccess.UpdateBool("CheckFor", true);
            }
            string stMessage;
            Control failedControl;
            // Runs only to put error icons on the controls when the page opens; its result and out
            // values are not used.
            Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Validates user input in GUI
        /// </summary>
        /// <param name="stMessage">out: error messages</param>
        /// <param name="failedControl">out: control with wrong value</param>
        /// <returns>true: SaveAndValidate succeeded,
        ///          false: SaveAndValidate failed</returns>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // Out parameters must be assigned before return; Validate assigns them again.
            stMessage = null;
            failedControl = null;

            // Save must come first so that validation sees the values now shown in the controls,
            // not the ones last stored.
            Save();

            return Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// checks if command is supported. No standard command is supported by this page.
        /// </summary>
        /// <param name="commandGuid">GUID of the standard command</param>
        /// <returns>if the commandGuid command is supported, returns true, otherwise false.</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Returns false for any GUID, so the host should never call ExecuteStandardCommand.
            return false;
        }

        /// <summary>
        /// Execute standard command set. Not supported by the device configuration dialog.
        /// </summary>
        /// <param name="commandGuid">Not applicable.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Throws for any GUID.
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }
        #endregion Methods

        #region Event handler

        /// <summary>
        /// Enables/disables controls depending on the current range selection.
        /// </summary>
        private void UpdateSearchRangeGroup()
        {
            // At most one of the three range text boxes is enabled at a time; with "all messages"
            // selected, all three are disabled.
            if (this._rangeSingeMsgTextRadioButton.Checked)
            {
                this._rangeSingeMsgTextTextBox.Enabled = true;
                this._rangeSinceMsgIdTextBox.Enabled = false;
                this._rangeWithinTimeSpaceOfTextBox.Enabled = false;
            }
            else if (this._rangeSinceMsgIdRadioButton.Checked)
            {
                this._rangeSingeMsgTextTextBox.Enabled = false;
                this._rangeSinceMsgIdTextBox.Enabled = true;
                this._rangeWithinTimeSpaceOfTextBox.Enabled = false;
            }
            else if (this._rangeWithinTimeSpaceOfRadioButton.Checked)
            {
                this._rangeSingeMsgTextTextBox.Enabled = false;
                this._rangeSinceMsgIdTextBox.Enabled = false;
                this._rangeWithinTimeSpaceOfTextBox.Enabled = true;
            }
            else
            {
                this._rangeSingeMsgTextTextBox.Enabled = false;
                this._rangeSinceMsgIdTextBox.Enabled = false;
                this._rangeWithinTimeSpaceOfTextBox.Enabled = false;
            }
        }

        /// <summary>
        /// Enables/disables controls depending on the current component configuration (by name or ID).
        /// </summary>
        private void UpdateComponentGroup()
        {
            // When the all-components radio is selected, both text boxes and both pick buttons are
            // disabled.
            this._compsByNameTextBox.Enabled = this._compsByNameRadioButton.Checked;
            this._compsByNameButton.Enabled = this._compsByNameRadioButton.Checked;
            this._compsByIdTextBox.Enabled = this._compsByIdRadioButton.Checked;
            this._compsByIdButton.Enabled = this._compsByIdRadioButton.Checked;
        }

        /// <summary>
        /// Shared by all four range radio buttons.
        /// </summary>
        private void OnCheckedChanged_RangeRadioButtons(object sender, EventArgs e)
        {
            UpdateSearchRangeGroup();
        }

        /// <summary>
        /// Shared by all three component radio buttons.
        /// </summary>
        private void OnCheckedChanged_ComponentsRadioButtons(object sender, EventArgs e)
        {
            UpdateComponentGroup();
        }

        /// <summary>
        /// Opens a choice list containing the logger names found on the active device.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">Not applicable.</param>
        private void _loggerButton_Click(object sender, EventArgs e)
        {
            // Starts as null so the finally block can skip Disconnect when the device lookup
            // itself fails.
            IOnlineDevice6 device = null;
            try
            {
                // The device is looked up by the name saved in this action's configuration, not by
                // anything on this page.
                device = TestActionCheckDeviceMessage.CheckDeviceExistant(_dataAccess.ReadString("DeviceName", string.Empty));
                device.SharedConnect(sender);
                ILoggerServiceHandler handler = device.CreateLoggerServiceHandler();

                List<string> names = new List<string>();
                names.AddRange(APEnvironment.LoggerHelper.GetLoggerNames(handler));

                // The shared connection is released before the modal dialog opens, so the device
                // is not held while the user chooses.
                device.SharedDisconnect(sender);

                var loggerChoice = new SelectComponentForm(Strings.Title_SelectLogger, Strings.Title_AvailableLoggers);
                // The list holds the logger names in the order the helper returned them.
                loggerChoice.FillList(names);

                // Only OK copies the selection; Cancel leaves the text box as it was.
                if (loggerChoice.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    this._loggerTextBox.Text = loggerChoice.Selection;
                }
            }
            catch (Exception ex)
            {
                // Any exception during lookup, connect or reading is reported through the message
                // service, and the text box stays unchanged.
                APEnvironment.MessageService.Error(ex.Message, "TestManagerFailedToCollectLoggersOfDevice");
            }
            finally
            {
                // Disconnects if the device is still connected, whether an exception left the
                // shared connection open or the device stays connected after SharedDisconnect.
                if (device != null && device.IsConnected)
                {
                    device.Disconnect();
                }
            }
        }

        /// <summary>
        /// Opens a choice list containing the component names found in the active device logger.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">Not applicable.</param>
        private void _compsByNameButton_Click(object sender, EventArgs e)
        {
            IOnlineDevice6 device = null;
            try
            {
                    // Same lookup and shared connect as the logger button.
                    device = TestActionCheckDeviceMessage.CheckDeviceExistant(_dataAccess.ReadString("DeviceName", string.Empty));
                    device.SharedConnect(sender);
                    ILoggerServiceHandler handler = device.CreateLoggerServiceHandler();

                    string[] loggers = APEnvironment.LoggerHelper.GetLoggerNames(handler);
                    var logentries = new List<ILoggerMessage>();
                    // Entries from every logger are gathered into one list, so component IDs are
                    // resolved in a single call below.
                    foreach (string logger in loggers)
                    {
                        logentries.AddRange(APEnvironment.LoggerHelper.GetLoggerEntries(handler, logger));
                    }
                    // Called before ComponentName is read from the entries in the loop below.
                    APEnvironment.LoggerHelper.ResolveComponentIDs(handler, logentries);

                    device.SharedDisconnect(sender);

                    var names = new List<string>();
                    foreach (ILoggerMessage message in logentries)
                    {
                        // Drops duplicate names with a linear search, keeping the order in which
                        // they first appear.
                        if (!names.Contains(message.ComponentName))
                        {
                            names.Add(message.ComponentName);
                        }
                    }
                    var componentChoice = new SelectComponentForm(Strings.Title_SelectComponent, Strings.Title_AvailableComponents);
                    componentChoice.FillList(names);

                    if (componentChoice.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                    {
                        this._compsByNameTextBox.Text = componentChoice.Selection;
                        // Checking the by-name radio also enables its text box through the
                        // CheckedChanged handler.
                        this._compsByNameRadioButton.Checked = true;
                    }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "TestManagerFailedToCollectComponentNamesOfDevice");
            }
            finally
            {
                if (device != null && device.IsConnected)
                {
                    device.Disconnect();
                }
            }
        }

        /// <summary>
        /// Opens a choice list containing the component IDs found in the active device logger.
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">Not applicable.</param>
        private void _compsByIdButton_Click(object sender, EventArgs e)
        {
            IOnlineDevice6 device = null;
            try
            {
                device = TestActionCheckDeviceMessage.CheckDeviceExistant(_dataAccess.ReadString("DeviceName", string.Empty));
                device.SharedConnect(sender);
                ILoggerServiceHandler handler = device.CreateLoggerServiceHandler();

                string[] loggers = APEnvironment.LoggerHelper.GetLoggerNames(handler);
                var logentries = new List<ILoggerMessage>();
                foreach (string logger in loggers)
                {
                    logentries.AddRange(APEnvironment.LoggerHelper.GetLoggerEntries(handler, logger));
                }
                APEnvironment.LoggerHelper.ResolveComponentIDs(handler, logentries);

                device.SharedDisconnect(sender);

                var names = new List<string>();
                foreach (ILoggerMessage message in logentries)
                {
                    // Each entry is shown as "ID (name)", for example ID 42 with name Foo gives
                    // "42 (Foo)"; duplicates are dropped as for names.
                    string s = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", message.ComponentID, message.ComponentName);
                    if (!names.Contains(s))
                    {
                        names.Add(s);
                    }
                }
                var componentChoice = new SelectComponentForm(Strings.Title_SelectComponent, Strings.Title_AvailableComponents);
                componentChoice.FillList(names);

                if (componentChoice.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    // Only the text before the first space is stored: "42 (Foo)" becomes "42".
                    this._compsByIdTextBox.Text = componentChoice.Selection.Substring(0, componentChoice.Selection.IndexOf(' '));
                    // Selecting the by-ID radio enables its text box and button through
                    // CheckedChanged.
                    this._compsByIdRadioButton.Checked = true;
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "TestManagerFailedToCollectComponentIDsOfDevice");
            }
            finally
            {
                if (device != null && device.IsConnected)
                {
                    device.Disconnect();
                }
            }
        }

        /// <summary>
        /// Save the user´s configuration.
        /// </summary>
        public void Save()
        {
            // Field "Range"
            if (this._rangeAllMessagesRadioButton.Checked)
            {
                // The three range-value keys are removed so that only the value of the selected
                // range stays in the configuration; if no range radio is checked, none of these
                // keys change.
                this._dataAccess.UpdateString("Range", "All");
                this._dataAccess.Remove("SinceMsgText");
                this._dataAccess.Remove("SinceMsgID");
                this._dataAccess.Remove("SinceTime");
            }
            else if (this._rangeSingeMsgTextRadioButton.Checked)
            {
                // The value is written before Range, and the other two range-value keys are
                // removed.
                this._dataAccess.UpdateString("SinceMsgText", this._rangeSingeMsgTextTextBox.Text);
                this._dataAccess.UpdateString("Range", "SinceMsgText");
                this._dataAccess.Remove("SinceMsgID");
                this._dataAccess.Remove("SinceTime");
            }
            else if (this._rangeSinceMsgIdRadioButton.Checked)
            {
                this._dataAccess.UpdateString("SinceMsgID", this._rangeSinceMsgIdTextBox.Text);
                this._dataAccess.UpdateString("Range", "SinceMsgID");
                this._dataAccess.Remove("SinceMsgText");
                this._dataAccess.Remove("SinceTime");
            }
            else if (this._rangeWithinTimeSpaceOfRadioButton.Checked)
            {
                this._dataAccess.UpdateString("SinceTime", this._rangeWithinTimeSpaceOfTextBox.Text);
                this._dataAccess.UpdateString("Range", "SinceTime");
                this._dataAccess.Remove("SinceMsgText");
                this._dataAccess.Remove("SinceMsgID");
            }

            // Field "Logger" or "Logger/All"
            if (this._loggerCheckBox.Checked)
            {
                // When checked, the text is written even if it is empty.
                this._dataAccess.UpdateString("Logger", this._loggerTextBox.Text);
            }
            else if (!string.IsNullOrEmpty(_initialLoggerValue) && _initialLoggerValue.Equals("All"))
            {
                // When unchecked, "All" is written back only if it was the value loaded; otherwise
                // the key is removed. Example: a stored "All" loads as unchecked and is saved as
                // "All" again, while a missing key stays missing.
                this._dataAccess.UpdateString("Logger", "All");
            }
            else
            {
                this._dataAccess.Remove("Logger");
            }

            // Fields "Components" or "ComponentIds" (or "All")
            if (this._compsByNameRadioButton.Checked)
            {
                // Matching by name writes the type and the name and removes the ID key, so only
                // one of the two keys exists.
                this._dataAccess.UpdateString("ComponentMatchType", "Components");
                this._dataAccess.UpdateString("Components", this._compsByNameTextBox.Text);
                this._dataAccess.Remove("ComponentIds");
            }
            else if (this._compsByIdRadioButton.Checked)
            {
                this._dataAccess.UpdateString("ComponentMatchType", "ComponentIds");
                this._dataAccess.UpdateString("ComponentIds", this._compsByIdTextBox.Text);
                this._dataAccess.Remove("Components");
            }
            else
            { // write back initial setting
                // With "all components" selected, "All" goes under the key type cached by Reload.
                // Example: loaded as "ComponentIds" gives ComponentMatchType = ComponentIds,
                // ComponentIds = All, Components removed; if Reload never ran, "Components" is
                // used.
                string val = (string.IsNullOrEmpty(_initialCompType)) ? "Components" : _initialCompType;
                this._dataAccess.UpdateString("ComponentMatchType", val);
                this._dataAccess.UpdateString(val, "All");
                if (val == "ComponentIds")
                {
                    this._dataAccess.Remove("Components");
                }
                else
                {
                    this._dataAccess.Remove("ComponentIds");
                }
            }

            // Field "CheckFor" (Message in logger or not?)
            if (this._dataAccess.ReadBool("CheckFor", true))
            {
                // save message

                if (!string.IsNullOrEmpty(_saveMsgVariableTextBox.Text))
                {
                    // Field "Variable"
                    this._dataAccess.UpdateString("Variable", _saveMsgVariableTextBox.Text);
                    // Field "choice"
                    if (_saveMsgLatestRadioButton.Checked)
                    {
                        // Choice is stored only when a variable name is given.
                        this._dataAccess.UpdateString("Choice", "Latest");
                    }
                    else if (_saveMsgEldestRadioButton.Checked)
                    {
                        this._dataAccess.UpdateString("Choice", "Eldest");
                    }
                    else if (_saveMsgAllRadioButton.Checked)
                    {
                        this._dataAccess.UpdateString("Choice", "All");
                    }

                    // Type is kept only for the "All" choice: "Array" when the check box is set,
                    // otherwise "String".
                    if (_saveMsgAllRadioButton.Checked)
                    {
                        // Field "Type"
                        if (!_saveMsgAsStringArrayCheckBox.Checked)
                        {
                            this._dataAccess.UpdateString("Type", "String");
                        }
                        else
                        {
                            this._dataAccess.UpdateString("Type", "Array");
                        }
                    }
                    else
                    {
                        // For "Latest" or "Eldest", Type is removed even if the array check box is
                        // set.
                        this._dataAccess.Remove("Type");
                    }
                }
                else
                {
                    // An empty variable name removes all three save-message keys. If CheckFor is
                    // false, none of them change.
                    this._dataAccess.Remove("Variable");
                    this._dataAccess.Remove("Choice");
                    this._dataAccess.Remove("Type");
                }
            }
        }

        /// <summary>
        /// Checks if the configuration can exit the dialog. Used in case of changing the test action type.
        /// </summary>
        public bool CanSave
        {
            // Always true, so leaving the page is never blocked here.
            get { return true; }
        }

        /// <summary>
        /// Validates all inputs.
        /// </summary>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            // These out values stay null unless a configuration message below matches a known
            // name.
            stMessage = null;
            failedControl = null;

            // Passing an empty string removes an error icon, so errors from the previous run are
            // cleared before the new messages are applied.
            _errorProvider.SetError(this._rangeAllMessagesRadioButton, "");  // delete last errors
            _errorProvider.SetError(this._rangeSingeMsgTextTextBox, "");
            _errorProvider.SetError(this._rangeSinceMsgIdTextBox, "");
            _errorProvider.SetError(this._rangeWithinTimeSpaceOfTextBox, "");
            _errorProvider.SetError(this._loggerTextBox, "");
            _errorProvider.SetError(this._compsByNameRadioButton, "");
            _errorProvider.SetError(this._compsByIdTextBox, "");
            _errorProvider.SetError(this._compsByNameTextBox, "");
            _errorProvider.SetError(this._saveMsgVariableTextBox, "");
            _errorProvider.SetError(this._saveMsgLatestRadioButton, "");
            _errorProvider.SetError(this._rangeAllMessagesRadioButton, "");
            ICollection<IMessage> validationMessages;
            // If the action implements IValidateableObject, its own Validate runs and its message
            // list is read; otherwise the static check of the action's configuration is used.
            IValidateableObject adapter = _action as IValidateableObject;

            if (adapter != null)
            {
                adapter.Validate();
                validationMessages = adapter.ValidationMessages;
            }
            else
            {
                validationMessages = TestActionCheckDeviceMessage.ValidateConfiguration(_action);
            }

            // With no messages the method returns true, and the icons cleared above stay cleared.
            if (validationMessages == null || validationMessages.Count == 0)
            {
                return true;
            }
            foreach (IMessage message in validationMessages)
            {
                // Only configuration messages are matched by key name; other messages are ignored
                // and do not affect the result.
                if (message is IConfigurationMessage)
                {
                    switch (((IConfigurationMessage)message).Name)
                    {
                        case "Range":
                            // The first matching message sets the returned text and control, and
                            // later ones only add icons. Example: messages for Logger and then
                            // Variable return the Logger text and the logger text box, and both
                            // controls get an icon.
                            if (failedControl == null)
                            {
                                stMessage = message.Text;
                                failedControl = this._rangeAllMessagesRadioButton;
                            }
                            // SetError replaces the text, so a control that several keys map to
                            // shows only the last one; Range and Type both map to this radio
                            // button.
                            _errorProvider.SetError(this._rangeAllMessagesRadioButton, message.Text);
                            break;
                        case "SinceMsgText":
                            if (failedControl == null)
                            {
                                stMessage = message.Text;
                                failedControl = this._rangeSingeMsgTextTextBox;
                            }
                            _errorProvider.SetError(this._rangeSingeMsgTextTextBox, message.Text);
                            break;
                        case "SinceMsgID":
                            if (failedControl == null)
                            {
                                stMessage = message.Text;
                                failedControl = this._rangeSinceMsgIdTextBox;
                            }
                            _errorProvider.SetError(this._rangeSinceMsgIdTextBox, message.Text);
                            break;
                        case "SinceTime":
                            if (failedControl == null)
                            {
                                stMessage = message.Text;
                                failedControl = this._rangeWithinTimeSpaceOfTextBox;
                            }
                            _errorProvider.SetError(this._rangeWithinTimeSpaceOfTextBox, message.Text);
                            break;
                        case "Logger":
                            if (failedControl == null)
                            {
                                stMessage = message.Text;
                                failedControl = this._loggerTextBox;
                            }
                            _errorProvider.SetError(this._loggerTextBox, message.Text);
                            break;
                        // A match-type error is shown on the by-name radio button.
                        case "ComponentMatchType":
                            if (failedControl == null)
                            {
                                stMessage = message.Text;
                                failedControl = this._compsByNameRadioButton;
                            }
                            _errorProvider.SetError(this._compsByNameRadioButton, message.Text);
                            break;
                        case "ComponentIds":
                            if (failedControl == null)
                            {
                                stMessage = message.Text;
                                failedControl = this._compsByIdTextBox;
                            }
                            _errorProvider.SetError(this._compsByIdTextBox, message.Text);
                            break;
                        case "Components":
                            if (failedControl == null)
                            {
                                stMessage = message.Text;
                                failedControl = this._compsByNameTextBox;
                            }
                            _errorProvider.SetError(this._compsByNameTextBox, message.Text);
                            break;
                        case "Variable":
                            if (failedControl == null)
                            {
                                stMessage = message.Text;
                                failedControl = this._saveMsgVariableTextBox;
                            }
                            _errorProvider.SetError(this._saveMsgVariableTextBox, message.Text);
                            break;
                        case "Choice":
                            if (failedControl == null)
                            {
                                stMessage = message.Text;
                                failedControl = this._saveMsgLatestRadioButton;
                            }
                            _errorProvider.SetError(this._saveMsgLatestRadioButton, message.Text);
                            break;
                        // A Type error is shown on the all-messages radio button, not on the array
                        // check box.
                        case "Type":
                            if (failedControl == null)
                            {
                                stMessage = message.Text;
                                failedControl = this._rangeAllMessagesRadioButton;
                            }
                            _errorProvider.SetError(this._rangeAllMessagesRadioButton, message.Text);
                            break;
                            // Messages with unknown key names are skipped.
                            default:
                            break;
                    }
                }
            }
            // True when no message matched a known name, even if the list was not empty. Example:
            // one message named "SearchType" still returns true.
            return (failedControl == null);
        }

        /// <summary>
        /// Event handler for Control.Validating event.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            // The result is not used and e.Cancel is never set, so focus can always leave the
            // control; the event only saves and refreshes the error icons.
            this.SaveAndValidate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Enables/disables the logger controls depending on the logger check box.
        /// </summary>
        private void _loggerCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The logger text box and its pick button are enabled only while the check box is
            // checked.
            this._loggerTextBox.Enabled = this._loggerCheckBox.Checked;
            this._loggerButton.Enabled = this._loggerCheckBox.Checked;
        }
        #endregion Event handler

        #region Control Designer

        /// <summary>
        /// Owns the error provider created in InitializeComponent, which is disposed with it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit dispose and only if
            // InitializeComponent created it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class then disposes the child controls.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckDeviceMessageExtendedPage));
            this._componentsGroupBox = new System.Windows.Forms.GroupBox();
            this._componentsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._compsByNameRadioButton = new System.Windows.Forms.RadioButton();
            this._compsByIdRadioButton = new System.Windows.Forms.RadioButton();
            this._compsByNameTextBox = new System.Windows.Forms.TextBox();
            this._compsByIdTextBox = new System.Windows.Forms.TextBox();
            this._compsByNameButton = new System.Windows.Forms.Button();
            this._compsByIdButton = new System.Windows.Forms.Button();
            this._compsAllRadioButton = new System.Windows.Forms.RadioButton();
            this._loggerTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._loggerTextBox = new System.Windows.Forms.TextBox();
            this._loggerButton = new System.Windows.Forms.Button();
            this._loggerCheckBox = new System.Windows.Forms.CheckBox();
            this._searchRangeGroupBox = new System.Windows.Forms.GroupBox();
            this._rangeTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._rangeAllMessagesRadioButton = new System.Windows.Forms.RadioButton();
            this._rangeSinceMsgIdRadioButton = new System.Windows.Forms.RadioButton();
            this._rangeWithinTimeSpaceOfRadioButton = new System.Windows.Forms.RadioButton();
            this._rangeSingeMsgTextTextBox = new System.Windows.Forms.TextBox();
            this._rangeSinceMsgIdTextBox = new System.Windows.Forms.TextBox();
            this._rangeWithinTimeSpaceOfTextBox = new System.Windows.Forms.TextBox();
            this._rangeWithinTimeSpaceOfLabel = new System.Windows.Forms.Label();
            this._rangeSingeMsgTextRadioButton = new System.Windows.Forms.RadioButton();
            this._saveMessageGroupBox = new System.Windows.Forms.GroupBox();
            this._saveMessageTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._saveMsgChoiceFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._saveMsgLatestRadioButton = new System.Windows.Forms.RadioButton();
            this._saveMsgEldestRadioButton = new System.Windows.Forms.RadioButton();
            this._saveMsgAllRadioButton = new System.Windows.Forms.RadioButton();
            this._saveMsgAsStringArrayCheckBox = new System.Windows.Forms.CheckBox();
            this._saveMsgVariableLabel = new System.Windows.Forms.Label();
            this._saveMsgChoiceLabel = new System.Windows.Forms.Label();
            this._saveMsgVariableTextBox = new System.Windows.Forms.TextBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._componentsGroupBox.SuspendLayout();
            this._componentsTableLayoutPanel.SuspendLayout();
            this._loggerTableLayoutPanel.SuspendLayout();
            this._searchRangeGroupBox.SuspendLayout();
            this._rangeTableLayoutPanel.SuspendLayout();
            this._saveMessageGroupBox.SuspendLayout();
            this._saveMessageTableLayoutPanel.SuspendLayout();
            this._saveMsgChoiceFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _componentsGroupBox
            // 
            resources.ApplyResources(this._componentsGroupBox, "_componentsGroupBox");
            this._componentsGroupBox.Controls.Add(this._componentsTableLayoutPanel);
            this._componentsGroupBox.Name = "_componentsGroupBox";
            this._componentsGroupBox.TabStop = false;
            // 
            // _componentsTableLayoutPanel
            // 
            resources.ApplyResources(this._componentsTableLayoutPanel, "_componentsTableLayoutPanel");
            this._componentsTableLayoutPanel.Controls.Add(this._compsByNameRadioButton, 0, 1);
            this._componentsTableLayoutPanel.Controls.Add(this._compsByIdRadioButton, 0, 2);
            this._componentsTableLayoutPanel.Controls.Add(this._compsByNameTextBox, 1, 1);
            this._componentsTableLayoutPanel.Controls.Add(this._compsByIdTextBox, 1, 2);
            this._componentsTableLayoutPanel.Controls.Add(this._compsByNameButton, 2, 1);
            this._componentsTableLayoutPanel.Controls.Add(this._compsByIdButton, 2, 2);
            this._componentsTableLayoutPanel.Controls.Add(this._compsAllRadioButton, 0, 0);
            this._componentsTableLayoutPanel.Name = "_componentsTableLayoutPanel";
            // 
            // _compsByNameRadioButton
            // 
            resources.ApplyResources(this._compsByNameRadioButton, "_compsByNameRadioButton");
            this._compsByNameRadioButton.Checked = true;
            this._compsByNameRadioButton.Name = "_compsByNameRadioButton";
            this._compsByNameRadioButton.TabStop = true;
            this._compsByNameRadioButton.UseVisualStyleBackColor = true;
            this._compsByNameRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_ComponentsRadioButtons);
            this._compsByNameRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _compsByIdRadioButton
            // 
            resources.ApplyResources(this._compsByIdRadioButton, "_compsByIdRadioButton");
            this._compsByIdRadioButton.Name = "_compsByIdRadioButton";
            this._compsByIdRadioButton.UseVisualStyleBackColor = true;
            this._compsByIdRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_ComponentsRadioButtons);
            this._compsByIdRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _compsByNameTextBox
            // 
            resources.ApplyResources(this._compsByNameTextBox, "_compsByNameTextBox");
            this._compsByNameTextBox.Name = "_compsByNameTextBox";
            this._compsByNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _compsByIdTextBox
            // 
            resources.ApplyResources(this._compsByIdTextBox, "_compsByIdTextBox");
            this._compsByIdTextBox.Name = "_compsByIdTextBox";
            this._compsByIdTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _compsByNameButton
            // 
            resources.ApplyResources(this._compsByNameButton, "_compsByNameButton");
            this._compsByNameButton.Name = "_compsByNameButton";
            this._compsByNameButton.UseVisualStyleBackColor = true;
            this._compsByNameButton.Click += new System.EventHandler(this._compsByNameButton_Click);
            // 
            // _compsByIdButton
            // 
            resources.ApplyResources(this._compsByIdButton, "_compsByIdButton");
            this._compsByIdButton.Name = "_compsByIdButton";
            this._compsByIdButton.UseVisualStyleBackColor = true;
            this._compsByIdButton.Click += new System.EventHandler(this._compsByIdButton_Click);
            // 
            // _compsAllRadioButton
            // 
            resources.ApplyResources(this._compsAllRadioButton, "_compsAllRadioButton");
            this._compsAllRadioButton.Name = "_compsAllRadioButton";
            this._compsAllRadioButton.TabStop = true;
            this._compsAllRadioButton.UseVisualStyleBackColor = true;
            this._compsAllRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_ComponentsRadioButtons);
            this._compsAllRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _loggerTableLayoutPanel
            // 
            resources.ApplyResources(this._loggerTableLayoutPanel, "_loggerTableLayoutPanel");
            this._loggerTableLayoutPanel.Controls.Add(this._loggerTextBox, 1, 0);
            this._loggerTableLayoutPanel.Controls.Add(this._loggerButton, 2, 0);
            this._loggerTableLayoutPanel.Controls.Add(this._loggerCheckBox, 0, 0);
            this._loggerTableLayoutPanel.Name = "_loggerTableLayoutPanel";
            // 
            // _loggerTextBox
            // 
            resources.ApplyResources(this._loggerTextBox, "_loggerTextBox");
            this._loggerTextBox.Name = "_loggerTextBox";
            this._loggerTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _loggerButton
            // 
            resources.ApplyResources(this._loggerButton, "_loggerButton");
            this._loggerButton.Name = "_loggerButton";
            this._loggerButton.UseVisualStyleBackColor = true;
            this._loggerButton.Click += new System.EventHandler(this._loggerButton_Click);
            // 
            // _loggerCheckBox
            // 
            resources.ApplyResources(this._loggerCheckBox, "_loggerCheckBox");
            this._loggerCheckBox.Name = "_loggerCheckBox";
            this._loggerCheckBox.UseVisualStyleBackColor = true;
            this._loggerCheckBox.CheckedChanged += new System.EventHandler(this._loggerCheckBox_CheckedChanged);
            this._loggerCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _searchRangeGroupBox
            // 
            resources.ApplyResources(this._searchRangeGroupBox, "_searchRangeGroupBox");
            this._searchRangeGroupBox.Controls.Add(this._rangeTableLayoutPanel);
            this._searchRangeGroupBox.Name = "_searchRangeGroupBox";
            this._searchRangeGroupBox.TabStop = false;
            // 
            // _rangeTableLayoutPanel
            // 
            resources.ApplyResources(this._rangeTableLayoutPanel, "_rangeTableLayoutPanel");
            this._rangeTableLayoutPanel.Controls.Add(this._rangeAllMessagesRadioButton, 0, 0);
            this._rangeTableLayoutPanel.Controls.Add(this._rangeSinceMsgIdRadioButton, 0, 2);
            this._rangeTableLayoutPanel.Controls.Add(this._rangeWithinTimeSpaceOfRadioButton, 0, 3);
            this._rangeTableLayoutPanel.Controls.Add(this._rangeSingeMsgTextTextBox, 1, 1);
            this._rangeTableLayoutPanel.Controls.Add(this._rangeSinceMsgIdTextBox, 1, 2);
            this._rangeTableLayoutPanel.Controls.Add(this._rangeWithinTimeSpaceOfTextBox, 1, 3);
            this._rangeTableLayoutPanel.Controls.Add(this._rangeWithinTimeSpaceOfLabel, 2, 3);
            this._rangeTableLayoutPanel.Controls.Add(this._rangeSingeMsgTextRadioButton, 0, 1);
            this._rangeTableLayoutPanel.Name = "_rangeTableLayoutPanel";
            // 
            // _rangeAllMessagesRadioButton
            // 
            resources.ApplyResources(this._rangeAllMessagesRadioButton, "_rangeAllMessagesRadioButton");
            this._rangeAllMessagesRadioButton.Checked = true;
            this._rangeAllMessagesRadioButton.Name = "_rangeAllMessagesRadioButton";
            this._rangeAllMessagesRadioButton.TabStop = true;
            this._rangeAllMessagesRadioButton.UseVisualStyleBackColor = true;
            this._rangeAllMessagesRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_RangeRadioButtons);
            this._rangeAllMessagesRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _rangeSinceMsgIdRadioButton
            // 
            resources.ApplyResources(this._rangeSinceMsgIdRadioButton, "_rangeSinceMsgIdRadioButton");
            this._rangeSinceMsgIdRadioButton.Name = "_rangeSinceMsgIdRadioButton";
            this._rangeSinceMsgIdRadioButton.UseVisualStyleBackColor = true;
            this._rangeSinceMsgIdRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_RangeRadioButtons);
            this._rangeSinceMsgIdRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _rangeWithinTimeSpaceOfRadioButton
            // 
            resources.ApplyResources(this._rangeWithinTimeSpaceOfRadioButton, "_rangeWithinTimeSpaceOfRadioButton");
            this._rangeWithinTimeSpaceOfRadioButton.Name = "_rangeWithinTimeSpaceOfRadioButton";
            this._rangeWithinTimeSpaceOfRadioButton.UseVisualStyleBackColor = true;
            this._rangeWithinTimeSpaceOfRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_RangeRadioButtons);
            this._rangeWithinTimeSpaceOfRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _rangeSingeMsgTextTextBox
            // 
            resources.ApplyResources(this._rangeSingeMsgTextTextBox, "_rangeSingeMsgTextTextBox");
            this._rangeTableLayoutPanel.SetColumnSpan(this._rangeSingeMsgTextTextBox, 3);
            this._rangeSingeMsgTextTextBox.Name = "_rangeSingeMsgTextTextBox";
            this._rangeSingeMsgTextTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _rangeSinceMsgIdTextBox
            // 
            resources.ApplyResources(this._rangeSinceMsgIdTextBox, "_rangeSinceMsgIdTextBox");
            this._rangeTableLayoutPanel.SetColumnSpan(this._rangeSinceMsgIdTextBox, 3);
            this._rangeSinceMsgIdTextBox.Name = "_rangeSinceMsgIdTextBox";
            this._rangeSinceMsgIdTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _rangeWithinTimeSpaceOfTextBox
            // 
            resources.ApplyResources(this._rangeWithinTimeSpaceOfTextBox, "_rangeWithinTimeSpaceOfTextBox");
            this._rangeWithinTimeSpaceOfTextBox.Name = "_rangeWithinTimeSpaceOfTextBox";
            this._rangeWithinTimeSpaceOfTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _rangeWithinTimeSpaceOfLabel
            // 
            resources.ApplyResources(this._rangeWithinTimeSpaceOfLabel, "_rangeWithinTimeSpaceOfLabel");
            this._rangeWithinTimeSpaceOfLabel.Name = "_rangeWithinTimeSpaceOfLabel";
            // 
            // _rangeSingeMsgTextRadioButton
            // 
            resources.ApplyResources(this._rangeSingeMsgTextRadioButton, "_rangeSingeMsgTextRadioButton");
            this._rangeSingeMsgTextRadioButton.Name = "_rangeSingeMsgTextRadioButton";
            this._rangeSingeMsgTextRadioButton.UseVisualStyleBackColor = true;
            this._rangeSingeMsgTextRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_RangeRadioButtons);
            this._rangeSingeMsgTextRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _saveMessageGroupBox
            // 
            resources.ApplyResources(this._saveMessageGroupBox, "_saveMessageGroupBox");
            this._saveMessageGroupBox.Controls.Add(this._saveMessageTableLayoutPanel);
            this._saveMessageGroupBox.Name = "_saveMessageGroupBox";
            this._saveMessageGroupBox.TabStop = false;
            // 
            // _saveMessageTableLayoutPanel
            // 
            resources.ApplyResources(this._saveMessageTableLayoutPanel, "_saveMessageTableLayoutPanel");
            this._saveMessageTableLayoutPanel.Controls.Add(this._saveMsgChoiceFlowLayoutPanel, 1, 1);
            this._saveMessageTableLayoutPanel.Controls.Add(this._saveMsgVariableLabel, 0, 0);
            this._saveMessageTableLayoutPanel.Controls.Add(this._saveMsgChoiceLabel, 0, 1);
            this._saveMessageTableLayoutPanel.Controls.Add(this._saveMsgVariableTextBox, 1, 0);
            this._saveMessageTableLayoutPanel.Name = "_saveMessageTableLayoutPanel";
            // 
            // _saveMsgChoiceFlowLayoutPanel
            // 
            resources.ApplyResources(this._saveMsgChoiceFlowLayoutPanel, "_saveMsgChoiceFlowLayoutPanel");
            this._saveMsgChoiceFlowLayoutPanel.Controls.Add(this._saveMsgLatestRadioButton);
            this._saveMsgChoiceFlowLayoutPanel.Controls.Add(this._saveMsgEldestRadioButton);
            this._saveMsgChoiceFlowLayoutPanel.Controls.Add(this._saveMsgAllRadioButton);
            this._saveMsgChoiceFlowLayoutPanel.Controls.Add(this._saveMsgAsStringArrayCheckBox);
            this._saveMsgChoiceFlowLayoutPanel.Name = "_saveMsgChoiceFlowLayoutPanel";
            // 
            // _saveMsgLatestRadioButton
            // 
            resources.ApplyResources(this._saveMsgLatestRadioButton, "_saveMsgLatestRadioButton");
            this._saveMsgLatestRadioButton.Name = "_saveMsgLatestRadioButton";
            this._saveMsgLatestRadioButton.TabStop = true;
            this._saveMsgLatestRadioButton.UseVisualStyleBackColor = true;
            this._saveMsgLatestRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _saveMsgEldestRadioButton
            // 
            resources.ApplyResources(this._saveMsgEldestRadioButton, "_saveMsgEldestRadioButton");
            this._saveMsgEldestRadioButton.Name = "_saveMsgEldestRadioButton";
            this._saveMsgEldestRadioButton.TabStop = true;
            this._saveMsgEldestRadioButton.UseVisualStyleBackColor = true;
            this._saveMsgEldestRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _saveMsgAllRadioButton
            // 
            resources.ApplyResources(this._saveMsgAllRadioButton, "_saveMsgAllRadioButton");
            this._saveMsgAllRadioButton.Name = "_saveMsgAllRadioButton";
            this._saveMsgAllRadioButton.TabStop = true;
            this._saveMsgAllRadioButton.UseVisualStyleBackColor = true;
            this._saveMsgAllRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _saveMsgAsStringArrayCheckBox
            // 
            resources.ApplyResources(this._saveMsgAsStringArrayCheckBox, "_saveMsgAsStringArrayCheckBox");
            this._saveMsgAsStringArrayCheckBox.Name = "_saveMsgAsStringArrayCheckBox";
            this._saveMsgAsStringArrayCheckBox.UseVisualStyleBackColor = true;
            this._saveMsgAsStringArrayCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _saveMsgVariableLabel
            // 
            resources.ApplyResources(this._saveMsgVariableLabel, "_saveMsgVariableLabel");
            this._saveMsgVariableLabel.Name = "_saveMsgVariableLabel";
            // 
            // _saveMsgChoiceLabel
            // 
            resources.ApplyResources(this._saveMsgChoiceLabel, "_saveMsgChoiceLabel");
            this._saveMsgChoiceLabel.Name = "_saveMsgChoiceLabel";
            // 
            // _saveMsgVariableTextBox
            // 
            resources.ApplyResources(this._saveMsgVariableTextBox, "_saveMsgVariableTextBox");
            this._saveMsgVariableTextBox.Name = "_saveMsgVariableTextBox";
            this._saveMsgVariableTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // CheckDeviceMessageExtendedPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._saveMessageGroupBox);
            this.Controls.Add(this._searchRangeGroupBox);
            this.Controls.Add(this._loggerTableLayoutPanel);
            this.Controls.Add(this._componentsGroupBox);
            resources.ApplyResources(this, "$this");
            this.Name = "CheckDeviceMessageExtendedPage";
            this._componentsGroupBox.ResumeLayout(false);
            this._componentsGroupBox.PerformLayout();
            this._componentsTableLayoutPanel.ResumeLayout(false);
            this._componentsTableLayoutPanel.PerformLayout();
            this._loggerTableLayoutPanel.ResumeLayout(false);
            this._loggerTableLayoutPanel.PerformLayout();
            this._searchRangeGroupBox.ResumeLayout(false);
            this._searchRangeGroupBox.PerformLayout();
            this._rangeTableLayoutPanel.ResumeLayout(false);
            this._rangeTableLayoutPanel.PerformLayout();
            this._saveMessageGroupBox.ResumeLayout(false);
            this._saveMessageGroupBox.PerformLayout();
            this._saveMessageTableLayoutPanel.ResumeLayout(false);
            this._saveMessageTableLayoutPanel.PerformLayout();
            this._saveMsgChoiceFlowLayoutPanel.ResumeLayout(false);
            this._saveMsgChoiceFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Designer-created controls; InitializeComponent assigns all of them before any other
        /// member uses them.
        /// </summary>
        private System.Windows.Forms.GroupBox _componentsGroupBox;
        private System.Windows.Forms.TableLayoutPanel _componentsTableLayoutPanel;
        private System.Windows.Forms.RadioButton _compsByNameRadioButton;
        private System.Windows.Forms.RadioButton _compsByIdRadioButton;
        private System.Windows.Forms.TextBox _compsByNameTextBox;
        private System.Windows.Forms.TextBox _compsByIdTextBox;
        private System.Windows.Forms.Button _compsByNameButton;
        private System.Windows.Forms.Button _compsByIdButton;
        private System.Windows.Forms.TableLayoutPanel _loggerTableLayoutPanel;
        private System.Windows.Forms.Button _loggerButton;
        private System.Windows.Forms.TextBox _loggerTextBox;

        private System.Windows.Forms.GroupBox _searchRangeGroupBox;
        private System.Windows.Forms.TableLayoutPanel _rangeTableLayoutPanel;
        /// <summary>
        /// Checked by the designer, so a page that has not been reloaded starts with "all
        /// messages".
        /// </summary>
        private System.Windows.Forms.RadioButton _rangeAllMessagesRadioButton;
        private System.Windows.Forms.RadioButton _rangeSinceMsgIdRadioButton;
        private System.Windows.Forms.RadioButton _rangeWithinTimeSpaceOfRadioButton;
        private System.Windows.Forms.TextBox _rangeSingeMsgTextTextBox;
        private System.Windows.Forms.TextBox _rangeSinceMsgIdTextBox;
        private System.Windows.Forms.TextBox _rangeWithinTimeSpaceOfTextBox;
        private System.Windows.Forms.Label _rangeWithinTimeSpaceOfLabel;
        private System.Windows.Forms.RadioButton _rangeSingeMsgTextRadioButton;

        private System.Windows.Forms.GroupBox _saveMessageGroupBox;
        private System.Windows.Forms.TableLayoutPanel _saveMessageTableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel _saveMsgChoiceFlowLayoutPanel;
        private System.Windows.Forms.RadioButton _saveMsgLatestRadioButton;
        private System.Windows.Forms.RadioButton _saveMsgEldestRadioButton;
        private System.Windows.Forms.RadioButton _saveMsgAllRadioButton;
        private System.Windows.Forms.CheckBox _saveMsgAsStringArrayCheckBox;
        private System.Windows.Forms.Label _saveMsgVariableLabel;
        private System.Windows.Forms.Label _saveMsgChoiceLabel;
        private System.Windows.Forms.TextBox _saveMsgVariableTextBox;
        /// <summary>
        /// Shows validation errors; the action-taking constructor sets a padding of -20 for each
        /// text box.
        /// </summary>
        private System.Windows.Forms.ErrorProvider _errorProvider;
        /// <summary>
        /// Decides in Save whether the logger text is written or "All" and removal rules apply.
        /// </summary>
        private System.Windows.Forms.CheckBox _loggerCheckBox;
        /// <summary>
        /// When checked, Save writes "All" under the key type cached in _initialCompType.
        /// </summary>
        private System.Windows.Forms.RadioButton _compsAllRadioButton;
        #endregion
    }
}
