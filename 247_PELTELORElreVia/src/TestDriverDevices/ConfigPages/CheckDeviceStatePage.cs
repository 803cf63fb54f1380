/*
 * Lets the user edit the configuration of one test action: a device path picked in a project-tree
 * select control, an optional connector id, eight three-state flags and an optional timeout.
 * Reload copies values from the action's data access into the controls, Save writes them back, and
 * Validate asks the action (or the static validator of TestActionCheckDeviceState) for messages
 * and shows each one on the control whose configuration key it names. The designer wires the
 * Validating events of the inputs to OnValidating_SaveAndValidate, and the constructor adds the
 * select control, so leaving an input saves and then revalidates. Flags are stored as the strings
 * "0", "1" and "2".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    /// <summary>
    /// Configuration page for a <see cref="TestActionCheckDeviceState"/>
    /// </summary>
    [AssociatedOnlineHelpTopic ("elrevia_test_manager.chm::/_tm_test_action_devices_checkdevicestate.htm")]
    public partial class CheckDeviceStatePage : UserControl, ITestCaseConfiguratorPage2
    {
        /// <summary>
        /// <see cref="TestActionCheckDeviceState"/> for the configuration
        /// </summary>
        private readonly ITestAction _action;
        /// <summary>
        /// <see cref="ITestDataAccess"/> pointing to the Configuration of the action
        /// </summary>
        private readonly ITestDataAccess _dataAccess;
        /// <summary>
        /// Control to select a device object from the project tree.
        /// </summary>
        private readonly ISelectObjectControl _selectObjectControl;

        /// <summary>
        /// Creates a new configuration page.
        /// </summary>
        public CheckDeviceStatePage ()
        {
            // Builds only the designer controls; _action, _dataAccess and _selectObjectControl
            // stay unassigned on an instance made this way.
            InitializeComponent ();
        }

        /// <summary>
        /// Creates a new instance for the given action
        /// </summary>
        /// <param name="action"></param>
        public CheckDeviceStatePage (ITestAction action)
            : this ()
        {
            _action = action;
            // This data access is the one store that Reload reads from and that Save and Validate
            // work on, so every key name used below refers to the action's configuration.
            _dataAccess = Helpers.CreateTestDataAccess (_action);

            // The select control is created at runtime rather than by the designer, so it must
            // exist before InitiallizeSelectObject puts it into the device table.
            _selectObjectControl = APEnvironment.CreateSelectObjectControl ();

            // Places the select control at column 1, row 0 of the device table, next to
            // _deviceLabel, spanning the text box and button columns below it.
            InitiallizeSelectObject ();

            // set distance between errormessage and input field
            _errorProvider.SetIconPadding (_connectorTextBox, -20);
            _errorProvider.SetIconPadding (_timeoutNumericUpDown, -30);

            // The designer cannot wire this runtime control, so its Validating event is hooked
            // here to make leaving the device selection save and revalidate like the other inputs.
            _selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
        }

        /// <summary>
        /// The caption for this page
        /// </summary>
        public string PageName
        {
            get { return null; }
        }

        /// <summary>
        /// the control for this page
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Set the device name in the select control and the states to the checkbox.
        /// </summary>
        public void Reload ()
        {
            // Missing keys read as empty strings, so a never-saved configuration shows no device
            // and no connector.
            _selectObjectControl.ObjectPath = _dataAccess.ReadString ("DeviceName", string.Empty);
            // Assigning the text raises _connectorTextBox_TextChanged, which refreshes the
            // connector caption for the device set just above.
            _connectorTextBox.Text = _dataAccess.ReadString ("DeviceConnector", string.Empty);

            // Each flag key goes through SetCheckBoxState, so absent or unknown values appear as
            // Indeterminate.
            _flagRunningCheckBox.CheckState = SetCheckBoxState ("DeviceRunning");
            _flagDriverNotFoundCheckBox.CheckState = SetCheckBoxState ("DeviceNoDriver");
            _flagModuleNotFoundCheckBox.CheckState = SetCheckBoxState ("DeviceNoModule");
            _flagModuleNotConfiguredCheckBox.CheckState = SetCheckBoxState ("DeviceNoConfig");
            _flagModuleNotRunningCheckBox.CheckState = SetCheckBoxState ("DeviceModuleNotRunning");
            _flagBusErrorCheckBox.CheckState = SetCheckBoxState ("DeviceBusError");
            _flagModuleErrorCheckBox.CheckState = SetCheckBoxState ("DeviceModuleError");
            _flagModuleDiagnosisAvailableCheckBox.CheckState = SetCheckBoxState ("DeviceDiagnosisAvailable");

            // Whether the key exists, not its value, decides if a timeout is in use; Save removes
            // the key when the checkbox is cleared, which keeps the two in step.
            if (_dataAccess.Exists ("SReadTimeout"))
            {
                _useTimeoutCheckBox.Checked = true;
                // A stored number outside the NumericUpDown's Minimum to Maximum range makes the
                // Value setter throw ArgumentOutOfRangeException.
                _timeoutNumericUpDown.Value = _dataAccess.ReadInt ("SReadTimeout", 0);
            }
            else
            {
                _useTimeoutCheckBox.Checked = false;
            }

            // CheckedChanged fires only when Checked actually changes, so this call is needed to
            // set the enabled state when Reload leaves the checkbox as it was.
            UpdateTimeout ();

            // An empty configuration has never been saved; writing the controls' current values
            // now puts every key into it before validation runs.
            if (_action.Configuration.Count == 0)
            {
                Save ();
            }

            string stMessage;
            Control failedControl;
            // The result and out values are discarded; the call is made so that error marks appear
            // on the controls as soon as the page loads.
            Validate (out stMessage, out failedControl);
        }

        /// <summary>
        /// Save and Validate the configuration
        /// </summary>
        /// <param name="stMessage">The output validation message</param>
        /// <param name="failedControl">The first control that failed validation</param>
        /// <returns></returns>
        public bool SaveAndValidate (out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // Validate checks the action's configuration, not the controls, so the controls must
            // be written first or the check would see stale values.
            Save ();

            return Validate (out stMessage, out failedControl);
        }

        /// <summary>
        /// Commands of standard menu are not supported
        /// </summary>
        /// <param name="commandGuid">Guid of the requested command as defined in CPEdit2, e.g. <see cref="CPEditCommands.SelectAll"/>
        /// </param>
        /// <returns>true if command can be executed; otherwise false</returns>
        public bool CanExecuteStandardCommand (Guid commandGuid)
        {
            // No standard edit command is ever reported as available, so the host has no reason to
            // call ExecuteStandardCommand.
            return false;
        }

        /// <summary>
        /// Commands of standard menu are not supported
        /// </summary>
        /// <param name="commandGuid">Guid of the requested command as defined in CPEdit2, e.g. <see cref="CPEditCommands.SelectAll"/>
        /// </param>
        public void ExecuteStandardCommand (Guid commandGuid)
        {
            // Throws on every call, whatever the command.
            throw new InvalidOperationException (Strings.Error_NotSupported);
        }

        /// <summary>
        /// set the dropdownbox with the treelist
        /// </summary>
        private void InitiallizeSelectObject()
        {
            // Only tree entries that ObjectValidators.IsDeviceObject accepts can be chosen.
            _selectObjectControl.AllowedObjectCallback = ObjectValidators.IsDeviceObject;

            // Anchoring to both sides makes the control stretch with the width of its table
            // column.
            _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;

            _selectDeviceTableLayoutPanel.Controls.Add (_selectObjectControl.Control, 1, 0);
            _selectDeviceTableLayoutPanel.SetColumnSpan (_selectObjectControl.Control, 2);
            // Dispose removes this handler again.
            _selectObjectControl.TextChanged += _selectObjectControl_TextChanged;
        }

        /// <summary>
        /// handles the connecter button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _connectorButton_Click (object sender, EventArgs e)
        {
            // The device is resolved from the current path at click time; when none is found, the
            // else branch reports an error naming the path and no dialog opens.
            IDeviceObject2 device = TestActionBase.GetDeviceFromPath (_selectObjectControl.ObjectPath);
            if (device != null)
            {
                SelectConnectorForm dlg = new SelectConnectorForm ();
                // The dialog receives the device's connectors and the text currently in the
                // connector box.
                dlg.Init (((IDeviceObject)device).Connectors, _connectorTextBox.Text);
                if (dlg.ShowDialog () == DialogResult.OK)
                {
                    IConnector selected = dlg.SelectedConnector;
                    if (selected != null)
                    {
                        // The connector is kept as the string form of its ConnectorId;
                        // UpdateConnectorCaption matches on that same string form.
                        this._connectorTextBox.Text = selected.ConnectorId.ToString ();
                    }
                    // Runs after any OK result, even without a selected connector, because setting
                    // the text does not trigger the Validating event; the sender and event
                    // arguments are not used by the handler.
                    this.OnValidating_SaveAndValidate (this, new CancelEventArgs ());
                }
            }
            else
            {
                APEnvironment.Engine.MessageService.Error (string.Format (Strings.Error_Device0NotFound, _selectObjectControl.ObjectPath));
            }
        }

        /// <summary>
        /// handles if the timeout checkbox is checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _useTimeoutCheckBox_CheckedChanged (object sender, EventArgs e)
        {
            UpdateTimeout ();
        }

        /// <summary>
        /// updates the timeout
        /// </summary>
        private void UpdateTimeout ()
        {
            // Disabling keeps the last number in the field; Save decides by the checkbox, not by
            // Enabled, whether it is stored.
            _timeoutNumericUpDown.Enabled = _useTimeoutCheckBox.Checked;
        }

        /// <summary>
        /// handles if the selected object is copied to the textbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _selectObjectControl_TextChanged (object sender, EventArgs e)
        {
            // A different device can give the same connector id a different connector or none, so
            // the caption is recomputed.
            UpdateConnectorCaption ();
        }

        /// <summary>
        /// handles if the selected connector hit the textbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _connectorTextBox_TextChanged (object sender, EventArgs e)
        {
            UpdateConnectorCaption ();
        }

        /// <summary>
        /// shows the name and role of the selected connector
        /// </summary>
        private void UpdateConnectorCaption ()
        {
            // The caption stays empty when there is no primary project, when the path resolves to
            // no object, or when no connector has a matching id.
            IConnector connector = null;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                IMetaObjectStub metaObjectStub = TestActionBase.GetMetaStubFromPath (_selectObjectControl.ObjectPath);
                if (metaObjectStub != null)
                {
                    IDeviceObject device = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead (metaObjectStub.ProjectHandle,
                        metaObjectStub.ObjectGuid).Object;
                    string connectorId = _connectorTextBox.Text;
                    // The first connector whose ConnectorId string equals the text exactly wins; a
                    // text of " 3" with a leading space does not match an id of 3.
                    foreach (IConnector c in device.Connectors)
                    {
                        if (c.ConnectorId.ToString () == connectorId)
                        {
                            connector = c;
                            break;
                        }
                    }
                }
            }
            if (connector == null)
            {
                _connectorNameLabel.Text = "";
            }
            else
            {
                // Shows the connector's visible interface name followed by its role in square
                // brackets.
                _connectorNameLabel.Text = string.Format ("{0} [{1}]", connector.VisibleInterfaceName, connector.ConnectorRole);
            }
        }

        /// <summary>
        /// reads the checkboxstates
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private CheckState SetCheckBoxState (string parameter)
        {
            // Maps "0" to Unchecked, "1" to Indeterminate and "2" to Checked; GetCheckBoxState is
            // the inverse, so a Save then Reload keeps each box's state.
            string res = _dataAccess.ReadString (parameter, string.Empty);
            if (res == "0")
            {
                return CheckState.Unchecked;
            }
            else if (res == "1")
            {
                return CheckState.Indeterminate;
            }
            else if (res == "2")
            {
                return CheckState.Checked;
            }
            // Empty or unknown values fall through to Indeterminate, the same state
            // _flagNotRelevantReadOnlyCheckBox shows in the legend and the designer's start state
            // of every flag box.
            return CheckState.Indeterminate;
        }

        /// <summary>
        /// controls the check status of the checkbox
        /// </summary>
        /// <param name="checkBox"></param>
        /// <returns></returns>
        private string GetCheckBoxState (CheckBox checkBox)
        {
            if (checkBox.CheckState == CheckState.Unchecked)
            {
                return "0";
            }
            else if (checkBox.CheckState == CheckState.Indeterminate)
            {
                return "1";
            }
            else if (checkBox.CheckState == CheckState.Checked)
            {
                return "2";
            }
            // CheckState has only the three members above, so this return is reached only for a
            // value outside the enum.
            return null;
        }

        /// <summary>
        /// Updates the members of <see cref="ITestAction.Configuration"/> with the values of this controls.
        /// <para>Must be called before the options are written to action persistent.</para>
        /// </summary>
        public void Save ()
        {
            // The device path is written even when empty, so Validate always has a "DeviceName"
            // entry to check.
            _dataAccess.UpdateString ("DeviceName", _selectObjectControl.ObjectPath);
            // An empty connector removes the key rather than storing an empty string, so no
            // "DeviceConnector" entry remains after the user clears the box.
            if (!string.IsNullOrEmpty (_connectorTextBox.Text))
            {
                _dataAccess.UpdateString ("DeviceConnector", _connectorTextBox.Text);
            }
            else
            {
                _dataAccess.Remove ("DeviceConnector");
            }

            // All eight flags are always written, each as "0", "1" or "2".
            _dataAccess.UpdateString ("DeviceRunning", GetCheckBoxState (_flagRunningCheckBox));
            _dataAccess.UpdateString ("DeviceNoDriver", GetCheckBoxState (_flagDriverNotFoundCheckBox));
            _dataAccess.UpdateString ("DeviceNoModule", GetCheckBoxState (_flagModuleNotFoundCheckBox));
            _dataAccess.UpdateString ("DeviceNoConfig", GetCheckBoxState (_flagModuleNotConfiguredCheckBox));
            _dataAccess.UpdateString ("DeviceModuleNotRunning", GetCheckBoxState (_flagModuleNotRunningCheckBox));
            _dataAccess.UpdateString ("DeviceBusError", GetCheckBoxState (_flagBusErrorCheckBox));
            _dataAccess.UpdateString ("DeviceModuleError", GetCheckBoxState (_flagModuleErrorCheckBox));
            _dataAccess.UpdateString ("DeviceDiagnosisAvailable", GetCheckBoxState (_flagModuleDiagnosisAvailableCheckBox));

            if (_useTimeoutCheckBox.Checked)
            {
                // The (int) cast drops any fractional part of the decimal Value, for example 2.9
                // is stored as 2.
                _dataAccess.UpdateInt ("SReadTimeout", (int)_timeoutNumericUpDown.Value);
            }
            else
            {
                // Removing the key is what makes the next Reload show the timeout checkbox
                // unchecked.
                _dataAccess.Remove ("SReadTimeout");
            }
        }

        /// <summary>
        /// This configurator can always save the configuration
        /// </summary>
        public bool CanSave
        {
            get { return true; }
        }

        /// <summary>
        /// starts the validation
        /// </summary>
        /// <param name="stMessage"></param>
        /// <param name="failedControl"></param>
        /// <returns></returns>
        private bool Validate (out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // Every mark is cleared first, so a problem fixed since the last run no longer shows;
            // each call rebuilds the full set of marks from the current messages.
            _selectObjectControl.SetError ("");
            _errorProvider.SetError (_connectorTextBox, "");
            _errorProvider.SetError (_flagRunningCheckBox, "");
            _errorProvider.SetError (_flagDriverNotFoundCheckBox, "");
            _errorProvider.SetError (_flagModuleNotFoundCheckBox, "");
            _errorProvider.SetError (_flagModuleNotConfiguredCheckBox, "");
            _errorProvider.SetError (_flagModuleNotRunningCheckBox, "");
            _errorProvider.SetError (_flagBusErrorCheckBox, "");
            _errorProvider.SetError (_flagModuleErrorCheckBox, "");
            _errorProvider.SetError (_flagModuleDiagnosisAvailableCheckBox, "");
            _errorProvider.SetError (_timeoutNumericUpDown, "");

            ICollection<IMessage> messages;
            // The action's own validation is preferred; only an action that is not an
            // IValidateableObject is checked by the static validator on its configuration.
            if (_action is IValidateableObject)
            {
                ((IValidateableObject)_action).Validate ();
                messages = ((IValidateableObject)_action).ValidationMessages;
            }
            else
            {
                messages = TestActionCheckDeviceState.ValidateConfiguration (_action);
            }
            // A null or empty collection counts as a valid configuration and leaves both out
            // values null.
            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            // Messages that are not IConfigurationMessage, or whose Name has no case below, are
            // skipped and do not change the result.
            foreach (IMessage msg in messages)
            {
                IConfigurationMessage configurationMessage = msg as IConfigurationMessage;
                if (configurationMessage != null)
                {
                    switch (configurationMessage.Name)
                    {
                        case "DeviceName":
                            // Only the first recognised message fills stMessage and failedControl;
                            // later ones still mark their controls. For messages on
                            // "DeviceConnector" then "SReadTimeout", stMessage holds the connector
                            // text and both controls show a mark.
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _selectObjectControl.Control;
                            }
                            // The select control shows its own error instead of using
                            // _errorProvider.
                            _selectObjectControl.SetError (configurationMessage.Text);
                            break;
                        case "DeviceConnector":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _connectorTextBox;
                            }
                            _errorProvider.SetError (_connectorTextBox, configurationMessage.Text);
                            break;
                        case "DeviceRunning":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _flagRunningCheckBox;
                            }
                            _errorProvider.SetError (_flagRunningCheckBox, configurationMessage.Text);
                            break;
                        case "DeviceNoDriver":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _flagDriverNotFoundCheckBox;
                            }
                            _errorProvider.SetError (_flagDriverNotFoundCheckBox, configurationMessage.Text);
                            break;
                        case "DeviceNoModule":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _flagModuleNotFoundCheckBox;
                            }
                            _errorProvider.SetError (_flagModuleNotFoundCheckBox, configurationMessage.Text);
                            break;
                        case "DeviceNoConfig":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _flagModuleNotConfiguredCheckBox;
                            }
                            _errorProvider.SetError (_flagModuleNotConfiguredCheckBox, configurationMessage.Text);
                            break;
                        case "DeviceModuleNotRunning":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _flagModuleNotRunningCheckBox;
                            }
                            _errorProvider.SetError (_flagModuleNotRunningCheckBox, configurationMessage.Text);
                            break;
                        case "DeviceBusError":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _flagBusErrorCheckBox;
                            }
                            _errorProvider.SetError (_flagBusErrorCheckBox, configurationMessage.Text);
                            break;
                        case "DeviceModuleError":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _flagModuleErrorCheckBox;
                            }
                            _errorProvider.SetError (_flagModuleErrorCheckBox, configurationMessage.Text);
                            break;
                        case "DeviceDiagnosisAvailable":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _flagModuleDiagnosisAvailableCheckBox;
                            }
                            _errorProvider.SetError (_flagModuleDiagnosisAvailableCheckBox, configurationMessage.Text);
                            break;
                        case "SReadTimeout":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _timeoutNumericUpDown;
                            }
                            _errorProvider.SetError (_timeoutNumericUpDown, configurationMessage.Text);
                            break;
                    }
                }
            }
            // True when messages exist but none of them named a key handled above.
            return failedControl == null;
        }

        /// <summary>
        /// Do (SaveAndValidate) during the validation of an input control
        /// </summary>
        /// <param name="sender">Sender control.</param>
        private void OnValidating_SaveAndValidate (object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            // The outputs are ignored and e.Cancel is never set, so focus is never held in an
            // input that fails validation; the marks set by Validate are the only feedback.
            SaveAndValidate (out stMessage, out failedControl);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.</param>
        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null))
            {
                // Removes the handler added in InitiallizeSelectObject so the select control stops
                // calling back into this page; components holds the error provider and tooltip.
                _selectObjectControl.TextChanged -= _selectObjectControl_TextChanged;
                components.Dispose ();
            }
            base.Dispose (disposing);
        }
    }
}
