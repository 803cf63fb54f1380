/*
 * Edits one test action's settings for gathering library version information: an object path
 * picked in a select-object control, a regex, a depth, and two flags, each stored as a string or
 * bool under a fixed key ("Path", "Regex", "Depth", "Flatten", "Alternatives") through the
 * action's data access. Reload copies stored values into the controls, Save writes them back, and
 * Validate asks the action or the test runner for messages and maps each configuration message, by
 * key name, to an error mark on the matching control. Every input's Validating event runs
 * save-then-validate, so the stored configuration follows the form as focus leaves each field.
 * Reload, Save and Validate rely on fields set only by the constructor that takes an action; the
 * parameterless one leaves them null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverTestreport.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_testreport_addlibraryversioninformation.htm")]
    public partial class AddLibraryVersionInformationPage : UserControl, ITestCaseConfiguratorPage2
    {
        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;
        
        /// <summary>
        /// Created at run time from the component manager, not by the designer, and placed in row 0
        /// of the table by InitiallizeSelectObject.
        /// </summary>
        private readonly ISelectObjectControl _selectObjectControl;

        public AddLibraryVersionInformationPage()
        {
            InitializeComponent();
        }
        
        public AddLibraryVersionInformationPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);
            // Must be created before InitiallizeSelectObject runs, since that method configures
            // and places this control.
            _selectObjectControl = ComponentManager.Singleton.CreateInstance<ISelectObjectControl>(Guids.SelectObjectControl);
            InitiallizeSelectObject();
            // Negative padding draws the error icon over the right edge of the control instead of
            // beside it.
            _errorProvider.SetIconPadding(_regExTextBox, -20);
            _errorProvider.SetIconPadding(_recursiveDepthComboBox, -30);
            // This control is added in code, so its Validating handler is attached here rather
            // than in the designer like the other inputs.
            _selectObjectControl.Control.Validating += OnValidating_SaveAndValidate;
        }

        #region ITestCaseConfiguratorPage2 Members

        public string PageName { get { return null; } }

        public Control Control { get { return this; } }

        public void Reload()
        {
            // Missing keys fall back to an empty path and regex, depth "0", and both flags off.
            _selectObjectControl.ObjectPath = _dataAccess.ReadString("Path", string.Empty);
            _regExTextBox.Text = _dataAccess.ReadString("Regex", string.Empty);
            _recursiveDepthComboBox.Text = _dataAccess.ReadString("Depth", "0");
            _flattenDependsCheckBox.Checked = _dataAccess.ReadBool("Flatten", false);
            _showOtherInstalledVersionsCheckBox.Checked = _dataAccess.ReadBool("Alternatives", false);

            // make sure there is at least one dummy config.
            if (_action.Configuration.Count == 0)
            {
                Save();
            }
            
            string stMessage;
            Control failedControl;
            // The result is discarded; the call only refreshes the error marks on the controls.
            Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Save runs first, so validation always checks what the form currently shows; returns true
        /// when no configuration message names one of the five keys.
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
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        #endregion ITestCaseConfiguratorPage2 Members

        #region Private Methods

        private void InitiallizeSelectObject()
        {
            // Only objects accepted by ObjectValidators.IsLibManObject can be selected.
            _selectObjectControl.AllowedObjectCallback = ObjectValidators.IsLibManObject;
            _selectObjectControl.Control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _tableLayoutPanel.Controls.Add(_selectObjectControl.Control, 1, 0);
            // Spans two columns next to the path label in row 0.
            _tableLayoutPanel.SetColumnSpan(_selectObjectControl.Control, 2);
        }

        #region Save

        /// <summary>
        /// Overwrites all five keys on each call; text values are stored exactly as entered.
        /// </summary>
        public void Save()
        {
            _dataAccess.UpdateString("Path", _selectObjectControl.ObjectPath);
            _dataAccess.UpdateString("Regex", _regExTextBox.Text);
            _dataAccess.UpdateString("Depth", _recursiveDepthComboBox.Text);
            _dataAccess.UpdateBool("Flatten", _flattenDependsCheckBox.Checked);
            _dataAccess.UpdateBool("Alternatives", _showOtherInstalledVersionsCheckBox.Checked);
        }

        public bool CanSave
        {
            get { return true; }
        }

        #endregion Save

        /// <summary>
        /// Clears every error mark first so marks from an earlier run disappear when the problem is
        /// gone.
        /// </summary>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            _selectObjectControl.SetError("");
            _errorProvider.SetError(_regExTextBox, "");
            _errorProvider.SetError(_recursiveDepthComboBox, "");
            _errorProvider.SetError(_flattenDependsCheckBox, "");
            _errorProvider.SetError(_showOtherInstalledVersionsCheckBox, "");

            ICollection<IMessage> messages;
            // The action's own validation is preferred; the test runner is used only when the
            // action does not implement IValidateableObject.
            var validateableObject = _action as IValidateableObject;
            if (validateableObject != null)
            {
                validateableObject.Validate();
                messages = validateableObject.ValidationMessages;
            }
            else
            {
                messages = TestRunner.Instance.ValidateConfiguration(_action);
            }

            // A null or empty message list counts as valid.
            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            foreach (var message in messages)
            {
                // Messages that are not configuration messages, or whose name matches no key
                // below, are skipped and do not make the result false.
                var configMessage = message as IConfigurationMessage;
                if (configMessage != null)
                {
                    switch (configMessage.Name)
                    {
                        case "Path":
                            // Only the first matching message fills the out values; later ones
                            // just add marks. Example: messages for "Regex" then "Depth" give the
                            // regex text and the regex box, both controls get marks, and false is
                            // returned.
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                failedControl = _selectObjectControl.Control;
                            }
                            _selectObjectControl.SetError(configMessage.Text);
                            break;

                        case "Regex":
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                failedControl = _regExTextBox;
                            }
                            _errorProvider.SetError(_regExTextBox, configMessage.Text);
                            break;

                        case "Depth":
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                failedControl = _recursiveDepthComboBox;
                            }
                            _errorProvider.SetError(_recursiveDepthComboBox, configMessage.Text);
                            break;

                        case "Flatten":
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                failedControl = _flattenDependsCheckBox;
                            }
                            _errorProvider.SetError(_flattenDependsCheckBox, configMessage.Text);
                            break;

                        case "Alternatives":
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                failedControl = _showOtherInstalledVersionsCheckBox;
                            }
                            _errorProvider.SetError(_showOtherInstalledVersionsCheckBox, configMessage.Text);
                            break;

                    }
                }
            }

            return failedControl == null;
        }

        /// <summary>
        /// The event is never cancelled, so focus can leave a field even when its value is invalid.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            SaveAndValidate(out stMessage, out failedControl);
        }

        #endregion Private Methods
    }
}
