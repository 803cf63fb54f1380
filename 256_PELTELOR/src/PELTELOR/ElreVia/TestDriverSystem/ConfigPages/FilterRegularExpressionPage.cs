/*
 * Edits the stored settings of a regular-expression filter test action through a WinForms page.
 * Reload reads each setting by key from a data-access object built from the action and shows it in
 * the controls. Save writes the controls back under the same keys. Validate asks the action, or
 * else the TestRunner singleton, for validation messages and marks the matching controls through
 * the ErrorProvider. The designer wires every input control's Validating event to SaveAndValidate,
 * so leaving a control stores and rechecks the whole configuration. Only the constructor taking an
 * action sets the fields that Reload and Save read and write through.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{
	/// <summary>
	/// ConfigurationPage of FilterRegularExpression
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_system_filterregularexpression.htm")]
	public partial class FilterRegularExpressionPage : UserControl, ITestCaseConfiguratorPage2
    {
        #region Fields

        /// <summary>
        /// The test action being configured. Reload checks its Configuration count, and Validate
        /// passes it to the validation calls.
        /// </summary>
        private readonly ITestAction _action;
        /// <summary>
        /// Created once from the action. Every read and write of a setting on this page goes
        /// through it, addressed by key names such as "Regex" or "FilterOption".
        /// </summary>
        private readonly ITestDataAccess _dataAccess;

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public FilterRegularExpressionPage()
        {
            // Builds the controls and hooks up their event handlers. It must run before the other
            // constructor uses _errorProvider and the text boxes.
            InitializeComponent();
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="action"></param>
        public FilterRegularExpressionPage(ITestAction action)
            : this()
        {
            _action = action;
            // This data access must exist before Reload or Save runs, since both use it without a
            // null check.
            _dataAccess = Helpers.CreateTestDataAccess(action);
            // A negative padding moves the error icon 20 pixels back toward the control, so it
            // overlaps the control's right edge instead of sitting beside it.
            _errorProvider.SetIconPadding(_inputStringTextBox, -20);
            _errorProvider.SetIconPadding(_regExTextBox, -20);
            _errorProvider.SetIconPadding(_outputVariableTextBox, -20);
            _errorProvider.SetIconPadding(_outputOptionsGroupBox, -20);
            _errorProvider.SetIconPadding(_outOptSeparatorTextBox, -20);
            _errorProvider.SetIconPadding(_outOptReplaceWithTextBox, -20);
        }

        #endregion

        #region ITestCaseConfiguratorPage Members

        /// <summary>
        /// Returns null for the page name, so no name is supplied to whoever hosts the page.
        /// </summary>
        public string PageName
        {
            get { return null; }
        }

        /// <summary>
        /// The page itself is the control the host shows.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Load Data 
        /// </summary>
        public void Reload()
        {
            //input
            _inputStringTextBox.Text = _dataAccess.ReadString("Input", String.Empty);
            _regExTextBox.Text = _dataAccess.ReadString("Regex", String.Empty);
            // This starting value is overwritten by TryParse, which always assigns its out
            // parameter.
            var selectedOption = FilterOptions.OPTION_CHECK_MATCH;
            // The fallback argument is the name of OPTION_CHECK_MATCH, so a missing "FilterOption"
            // key selects check-for-match. A string that is not a member name or number fails to
            // parse and reaches the else branch. A numeric string that parses but matches no
            // listed case falls to default.
            if (Enum.TryParse(_dataAccess.ReadString("FilterOption", FilterOptions.OPTION_CHECK_MATCH.ToString()), out selectedOption))
            switch (selectedOption)
            {
                // Setting Checked on a radio button unchecks its siblings in the same panel. It
                // also raises CheckedChanged, which calls UpdateOutputOptions.
                case FilterOptions.OPTION_FIND_FIRST_MATCH:
                    _outOptFindFirstMatchRadioButton.Checked = true;
                    break;
                case FilterOptions.OPTION_FIND_ALL_MATCHES:
                    _outOptFindAllMatchesRadioButton.Checked = true;
                    break;
                case FilterOptions.OPTION_REPLACE_MATCHES:
                    _outOptReplaceMatchesRadioButton.Checked = true;
                    break;
                case FilterOptions.OPTION_MAP_NAMED_GROUPS:
                    _outOptMapNamedGroupsToVarsRadioButton.Checked = true;
                    break;
                case FilterOptions.OPTION_LIST_OF_MATCHES:
                    _outOptListOfMatchesRadioButton.Checked = true;
                    break;
                case FilterOptions.OPTION_TABLE_OF_MATCHED_GROUPS:
                    _outOptTableOfMatchedGroupsRadioButton.Checked = true;
                    break;
                case FilterOptions.OPTION_CHECK_MATCH:
                default:
                    _outOptCheckForMatchRadioButton.Checked = true;
                    break;
            }
            else _outOptCheckForMatchRadioButton.Checked = true;
            // Called explicitly because check-for-match is already checked by the designer.
            // Re-checking it raises no CheckedChanged, so the enabled states would otherwise never
            // be set.
            UpdateOutputOptions();
            // The separator is loaded only for find-all-matches and the replacement only for
            // replace-matches. Otherwise those boxes keep whatever text they already hold.
            if (_outOptFindAllMatchesRadioButton.Checked)
                _outOptSeparatorTextBox.Text = _dataAccess.ReadString("Separator", String.Empty);
            if (_outOptReplaceMatchesRadioButton.Checked)
                _outOptReplaceWithTextBox.Text = _dataAccess.ReadString("Replacement", String.Empty);
            // The output variable is skipped for map-named-groups, matching Save, which removes
            // that key for this option.
            if (selectedOption != FilterOptions.OPTION_MAP_NAMED_GROUPS)
                _outputVariableTextBox.Text = _dataAccess.ReadString("OutputVariable", String.Empty);
            // These fallbacks match the designer's initial states: culture-invariant and multiline
            // checked, ignore-case and singleline unchecked.
            _regexOptIgnoreCaseCheckBox.Checked = _dataAccess.ReadBool("IgnoreCase", false);
            _regexOptCultureInvariantCheckBox.Checked = _dataAccess.ReadBool("CultureInvariant", true);
            _regexOptMultiLineCheckBox.Checked = _dataAccess.ReadBool("MultiLine", true);
            _regexOptSingleLineCheckBox.Checked = _dataAccess.ReadBool("SingleLine", false);
            // When the action has no configuration entries yet, the values just displayed (all
            // fallbacks) are written. Validation then runs against stored values.
            if (_action.Configuration.Count == 0)
                Save();
            string msg;
            Control ctrl;
            // Run only to show error icons right away. The result and outputs are ignored here.
            Validate(out msg, out ctrl);
        }

          /// <summary>
        /// Save and Validate 
        /// </summary>
        /// <param name="stMessage"></param>
        /// <param name="failedControl"></param>
        /// <returns>result of the operation</returns>
        public Boolean SaveAndValidate(out String stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            // Saves first, even if the values will turn out invalid. Validate inspects the action
            // rather than the controls, so it must see the current input.
            Save();

             // The out values come from Validate: the first message's text and control, or both
             // null when valid.
             if (!Validate(out stMessage, out failedControl))
             {
                 return false;
             }
            return true;
        }

        /// <summary>
        /// No standard commands are supported by this page.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Callers are expected to check CanExecuteStandardCommand first. Since that always
            // returns false, this always throws.
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        #endregion

        #region private Methods 
       
        /// <summary>
        /// Called wenn eine <see cref="RadioButton"/> im Bereich "Output Options" 
        /// geckeckt wird um das Aktivieren und Deaktivieren der entsprechenden
        /// Input-Felder zu ermöglichen
        /// </summary>
        private void OnCheckedChanged_OutputOptions(object sender, EventArgs e)
        {
            // Shared by all seven output-option radio buttons. It fires for the button that is
            // unchecked as well as the one that is checked, and recomputing from the current
            // states makes that harmless.
            UpdateOutputOptions();
        }

        /// <summary>
        /// Updates naming of OutputVariables and enabled state of corresponding 
        /// input-fileds 
        /// </summary>
        private void UpdateOutputOptions()
        {
            // Each extra input is enabled only for the option that uses it. For example, with
            // replace-matches chosen, only the replacement box and the output variable box are
            // enabled.
            _outOptSeparatorTextBox.Enabled = _outOptFindAllMatchesRadioButton.Checked;
            _outOptReplaceWithTextBox.Enabled = _outOptReplaceMatchesRadioButton.Checked;
            // Map-named-groups writes into variables named after the groups, so the single output
            // variable box is disabled for it.
            _outputVariableTextBox.Enabled = !_outOptMapNamedGroupsToVarsRadioButton.Checked;
        }

        /// <summary>
        /// Check and save content of a <see cref="SynEdControl"/>
        /// </summary>
        /// <param name="dataAccess">Data storage</param>
        /// <param name="synEdControl">The control to save</param>
        /// <param name="configKey">Key for the new config-value</param>
        /// <param name="stMessage">Message for error</param>
        /// <param name="failedControl">Control activated if error is shown</param>
        /// <param name="errorProvider">ErrorProvider of the page</param>
        /// <returns>True when the value is saved without problems</returns>
        private bool SaveSynEdControl(ITestDataAccess dataAccess,
                                        SynEdControl synEdControl, 
                                        String configKey, 
                                        out String stMessage,
                                        out Control failedControl, 
                                        ErrorProvider errorProvider)
        {
            // Null or empty text is rejected: the value is not stored, the error icon shows the
            // message, and the control is returned as failed. Any other text is stored under
            // configKey, and the control's error is cleared.
            String newValue = synEdControl.Text;
            if (string.IsNullOrEmpty(newValue))
            {
                stMessage = Strings.Error_ConfigEntry_NullOrEmpty;
                failedControl = synEdControl;
                errorProvider.SetIconPadding(synEdControl, -20);
                errorProvider.SetError(synEdControl, stMessage);
                return false;
            }
            dataAccess.UpdateString(configKey, newValue);
            stMessage = null;
            failedControl = null;
            errorProvider.SetError(synEdControl, String.Empty);
            return true;
        }

        /// <summary>
        /// Saves all settings to the current selected <see cref="TestAction"/>
        /// </summary>
        public void Save()
        {
            //input
            _dataAccess.UpdateString("Input", _inputStringTextBox.Text);
            _dataAccess.UpdateString("Regex", _regExTextBox.Text);
            //  get and save selected output option
            FilterOptions selectedOption;
            // The buttons are tested in a fixed order. If none is checked, check-for-match is
            // stored, the same fallback Reload uses.
            if (_outOptCheckForMatchRadioButton.Checked)
                selectedOption = FilterOptions.OPTION_CHECK_MATCH;
            else if (_outOptFindFirstMatchRadioButton.Checked)
                selectedOption = FilterOptions.OPTION_FIND_FIRST_MATCH;
            else if (_outOptFindAllMatchesRadioButton.Checked)
                selectedOption = FilterOptions.OPTION_FIND_ALL_MATCHES;
            else if (_outOptReplaceMatchesRadioButton.Checked)
                selectedOption = FilterOptions.OPTION_REPLACE_MATCHES;
            else if (_outOptMapNamedGroupsToVarsRadioButton.Checked)
                selectedOption = FilterOptions.OPTION_MAP_NAMED_GROUPS;
            else if (_outOptListOfMatchesRadioButton.Checked)
                selectedOption = FilterOptions.OPTION_LIST_OF_MATCHES;
            else if (_outOptTableOfMatchedGroupsRadioButton.Checked)
                selectedOption = FilterOptions.OPTION_TABLE_OF_MATCHED_GROUPS;
            else selectedOption = FilterOptions.OPTION_CHECK_MATCH;
            // Stored as the enum member name so Reload can read it back with Enum.TryParse.
            _dataAccess.UpdateString("FilterOption", selectedOption.ToString());
            // Separator and replacement are written only when their option is selected. A value
            // saved earlier under another option stays in the configuration unchanged.
            if (_outOptFindAllMatchesRadioButton.Checked)
                _dataAccess.UpdateString("Separator", _outOptSeparatorTextBox.Text);
            if (_outOptReplaceMatchesRadioButton.Checked)
                _dataAccess.UpdateString("Replacement", _outOptReplaceWithTextBox.Text);
            // For map-named-groups the output variable key is removed rather than blanked. Reload
            // then leaves the box untouched for that option.
            if (!_outOptMapNamedGroupsToVarsRadioButton.Checked)
                _dataAccess.UpdateString("OutputVariable", _outputVariableTextBox.Text);
            else _dataAccess.Remove("OutputVariable");
            // The four regex flags are written every time, whichever output option is selected.
            _dataAccess.UpdateBool("IgnoreCase", _regexOptIgnoreCaseCheckBox.Checked);
            _dataAccess.UpdateBool("CultureInvariant", _regexOptCultureInvariantCheckBox.Checked);
            _dataAccess.UpdateBool("MultiLine", _regexOptMultiLineCheckBox.Checked);
            _dataAccess.UpdateBool("SingleLine", _regexOptSingleLineCheckBox.Checked);
        }

        /// <summary>
        /// Always true, so the host may save this page at any moment.
        /// </summary>
        public bool CanSave
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Validate 
        /// </summary>
        /// <param name="stMessage"></param>
        /// <param name="failedControl"></param>
        /// <returns>result of the operation</returns>
        private Boolean Validate(out String stMessage, out Control failedControl)
        {
            // Both outputs stay null unless a message naming a known setting is found.
            stMessage = null;
            failedControl = null;
            /* only reset errorprovider; Enabled- should not be set to true, because controls could not be enabled in some situations (e.g. always checked independent of the checkbox) */
            _errorProvider.SetError(_inputStringTextBox, "");
            // Clearing every icon first removes marks left by a previous run for settings that are
            // now valid.
            _errorProvider.SetError(_regExTextBox, "");
            _errorProvider.SetError(_outputVariableTextBox, "");
            _errorProvider.SetError(_outputOptionsGroupBox, "");
            _errorProvider.SetError(_outOptSeparatorTextBox, "");
            _errorProvider.SetError(_outOptReplaceWithTextBox, "");
             _errorProvider.SetError(_regexOptIgnoreCaseCheckBox, "");
            _errorProvider.SetError(_regexOptCultureInvariantCheckBox, "");
            _errorProvider.SetError(_regexOptMultiLineCheckBox, "");
            _errorProvider.SetError(_regexOptSingleLineCheckBox, "");

            ICollection<IMessage> validationMessages;
            // The action's own validation is preferred when it implements IValidateableObject.
            // Validate() is called first so that ValidationMessages reflects the values Save just
            // wrote.
            IValidateableObject vo = _action as IValidateableObject;
            if (vo != null)
            {
                vo.Validate();
                validationMessages = vo.ValidationMessages;
            }
            else
            {
                // Otherwise the TestRunner singleton validates the action's configuration and
                // returns the messages directly.
                validationMessages = TestRunner.Instance.ValidateConfiguration(_action);
            }
            // A null or empty message list means the configuration is valid.
            if (validationMessages == null || validationMessages.Count == 0)
            {
                return true;
            }

            // Every message whose Name matches a setting key puts an icon on its control, but only
            // the first such message fills the outputs. For example, messages for "Regex" and then
            // "OutputVariable" mark both boxes, but stMessage is the Regex text and failedControl
            // is the regex box.
            foreach (var validationMessage in validationMessages)
            {
                // Messages that are not configuration messages, or whose Name matches no case
                // below, are ignored. A list made only of those still yields true.
                var validationConfigurationMessage = validationMessage as IConfigurationMessage;
                if (validationConfigurationMessage != null)
                {
                    switch (validationConfigurationMessage.Name)
                    {
                        case "Input":
                               if (failedControl == null)
                               {
                                   stMessage = validationConfigurationMessage.Text;
                                  failedControl = _inputStringTextBox;
                               }
                               _errorProvider.SetError(_inputStringTextBox, validationConfigurationMessage.Text);

                             break;
                            case "Regex":
                               if (failedControl == null)
                               {
                                   stMessage = validationConfigurationMessage.Text;
                                  failedControl = _regExTextBox;
                               }
                               _errorProvider.SetError(_regExTextBox, validationConfigurationMessage.Text);
                             break;
                            // Errors on the output option are shown on the group box, since no
                            // single radio button holds the setting.
                            case "FilterOption":
                               if (failedControl == null)
                               {
                                   stMessage = validationConfigurationMessage.Text;
                                    failedControl = _outputOptionsGroupBox;
                               }
                               _errorProvider.SetError(_outputOptionsGroupBox, validationConfigurationMessage.Text);

                             break;
                            case "Separator":
                               if (failedControl == null)
                               {
                                   stMessage = validationConfigurationMessage.Text;
                                    failedControl = _outOptSeparatorTextBox;
                               }
                               _errorProvider.SetError(_outOptSeparatorTextBox, validationConfigurationMessage.Text);

                             break;
                            case "Replacement":
                               if (failedControl == null)
                               {
                                   stMessage = validationConfigurationMessage.Text;
                                   failedControl = _outOptReplaceWithTextBox;
                               }
                               _errorProvider.SetError(_outOptReplaceWithTextBox, validationConfigurationMessage.Text);
                             break;
                            case "OutputVariable":
                               if (failedControl == null)
                               {
                                   stMessage = validationConfigurationMessage.Text;
                                   failedControl = _outputVariableTextBox;
                               }
                               _errorProvider.SetError(_outputVariableTextBox, validationConfigurationMessage.Text);

                             break;
                            case "IgnoreCase":
                               if (failedControl == null)
                               {
                                  stMessage = validationConfigurationMessage.Text;
                                  failedControl = _regexOptIgnoreCaseCheckBox;
                               }
                               _errorProvider.SetError(_regexOptIgnoreCaseCheckBox, validationConfigurationMessage.Text);                            

                                break;
                            case "CultureInvariant":
                               if (failedControl == null)
                               {
                                  stMessage = validationConfigurationMessage.Text;
                                  failedControl = _regexOptCultureInvariantCheckBox;
                               }
                               _errorProvider.SetError(_regexOptCultureInvariantCheckBox, validationConfigurationMessage.Text);

                                break;
                            case "MultiLine":
                               if (failedControl == null)
                               {
                                  stMessage = validationConfigurationMessage.Text;
                                  failedControl = _regexOptMultiLineCheckBox;
                               }
                               _errorProvider.SetError(_regexOptMultiLineCheckBox, validationConfigurationMessage.Text);

                                break;
                            case "SingleLine":
                               if (failedControl == null)
                               {
                                   stMessage = validationConfigurationMessage.Text;
                                    failedControl = _regexOptSingleLineCheckBox;
                               }
                               _errorProvider.SetError(_regexOptSingleLineCheckBox, validationConfigurationMessage.Text);

                                break;
                    }
                }
            }
            // False exactly when at least one message matched a known setting name.
            return failedControl == null;
        }
        #endregion

        #region private EventHandler

        /// <summary>
        /// Called when a control will be left
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            // The results are discarded, and e.Cancel is never set, so focus may leave the control
            // even when its value is invalid. The error icons still show the problem.
            string nothing;
            Control nothingElse;
            // Runs a full save and validation of every setting, not just the control being left.
            SaveAndValidate(out nothing, out nothingElse);
        }
        #endregion
    }

}
