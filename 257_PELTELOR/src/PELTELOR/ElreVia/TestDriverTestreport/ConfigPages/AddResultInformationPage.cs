/*
 * Edits one test action's settings for adding result information: a scope and a severity chosen
 * from fixed lists of TranslatedValue items, and free text in a SynEd editor, stored as strings
 * under "SelectedScope", "Severity" and "Information" through the action's data access. Reload
 * selects the list items whose Value matches the stored strings, Save writes the selected Values
 * and the text back, and Validate maps configuration messages by key name to error marks on the
 * controls. Each input's Validating event saves and then validates, keeping the stored
 * configuration in step with the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverTestreport.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_testreport_addresultinformation.htm")]    
    public partial class AddResultInformationPage : UserControl, ITestCaseConfiguratorPage2
    {
        private readonly ITestAction _action;
        /// <summary>
        /// Set only by the constructor taking an action; the parameterless constructor leaves it
        /// and the action null.
        /// </summary>
        private readonly ITestDataAccess _dataAccess;

        public AddResultInformationPage()
        {
            InitializeComponent();
        }

        public AddResultInformationPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);
            // Both combo boxes use the drop-down-list style, so only these items can be selected.
            _scopeComboBox.Items.AddRange(Utilities.AVAILABLE_SCOPES);
            _severityComboBox.Items.AddRange(Utilities.AVAILABLE_SEVERITIES);
        
            // Negative padding draws each error icon over the control's edge instead of beside it.
            _errorProvider.SetIconPadding(_scopeComboBox, -30);
            _errorProvider.SetIconPadding(_severityComboBox, -30);
            _errorProvider.SetIconPadding(_informationSynEdControl, -20);
        }

        #region ITestCaseConfiguratorPage2 Members

        public string PageName { get { return null; } }

        public Control Control { get { return this; } }

        public void Reload()
        {
            // The stored string is an untranslated Value; a missing key defaults to the Group
            // scope's name, and a value not found in the list selects the first item.
            var scope = _dataAccess.ReadString("SelectedScope", Scope.Group.ToString());
            var translatedValue = TranslatedValue.GetByValue(Utilities.AVAILABLE_SCOPES, scope);
            if (translatedValue != null)
            {
                _scopeComboBox.SelectedItem = translatedValue;
            }
            else
            {
                // Take the first
                _scopeComboBox.SelectedItem = Utilities.AVAILABLE_SCOPES[0];
            }

            // Same lookup as the scope: the Information severity's name is the default, an unknown
            // value selects the first item.
            var severity = _dataAccess.ReadString("Severity", Severity.Information.ToString());
            translatedValue = TranslatedValue.GetByValue(Utilities.AVAILABLE_SEVERITIES, severity);
            if (translatedValue != null)
            {
                _severityComboBox.SelectedItem = translatedValue;
            }
            else
            {
                // Take the first
                _severityComboBox.SelectedItem = Utilities.AVAILABLE_SEVERITIES[0];
            }

            _informationSynEdControl.Text = _dataAccess.ReadString("Information", string.Empty);

            // make sure there is at least one dummy config.
            if (_action.Configuration.Count == 0)
            {
                Save();
            }

            string stMessage;
            Control failedControl;
            // The result is discarded; the call only refreshes the error marks.
            Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Save runs first, so validation checks the values currently shown.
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

        #region Save

        public void Save()
        {
            var translatedScopeValue = _scopeComboBox.SelectedItem as TranslatedValue;
            // Stores the item's Value, not its display text, because Reload looks items up by
            // Value; with nothing selected an empty string is stored.
            _dataAccess.UpdateString("SelectedScope", translatedScopeValue != null ? translatedScopeValue.Value : "");

            var translatedSeverityValue = _severityComboBox.SelectedItem as TranslatedValue;
            _dataAccess.UpdateString("Severity", translatedSeverityValue != null ? translatedSeverityValue.Value : "");

            // The editor text is saved as entered, including newlines.
            _dataAccess.UpdateString("Information", _informationSynEdControl.Text);
        }

        public bool CanSave
        {
            get { return true; }
        }

        #endregion Save

        /// <summary>
        /// Clears all three error marks before validating so old marks vanish once fixed.
        /// </summary>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            _errorProvider.SetError(_scopeComboBox, "");
            _errorProvider.SetError(_severityComboBox, "");
            _errorProvider.SetError(_informationSynEdControl, "");

            ICollection<IMessage> messages;
            // The action's own validation is used when available, otherwise the test runner
            // validates the configuration.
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

            // A null or empty message list means valid.
            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            foreach (var message in messages)
            {
                // Non-configuration messages and names other than the three keys are ignored and
                // do not affect the result.
                var configMessage = message as IConfigurationMessage;
                if (configMessage != null)
                {
                    switch (configMessage.Name)
                    {
                        case "SelectedScope":
                            // The first matching message supplies the out values; every matching
                            // message still marks its control.
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                failedControl = _scopeComboBox;
                            }
                            _errorProvider.SetError(_scopeComboBox, configMessage.Text);
                            break;

                        case "Severity":
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                failedControl = _severityComboBox;
                            }
                            _errorProvider.SetError(_severityComboBox, configMessage.Text);
                            break;

                        case "Information":
                            if (failedControl == null)
                            {
                                stMessage = configMessage.Text;
                                failedControl = _informationSynEdControl;
                            }
                            _errorProvider.SetError(_informationSynEdControl, configMessage.Text);
                            break;
                    }
                }
            }
            // False only when at least one message matched a known key.
            return failedControl == null;
        }

        /// <summary>
        /// The event is never cancelled, so an invalid value does not keep focus in the field.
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
