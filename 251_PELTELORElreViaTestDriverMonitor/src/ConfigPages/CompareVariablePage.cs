/*
 * Edits one variable comparison of a test action: the variable expression, a timeout, the compare
 * operator, and either one value or the start and end of a range. Reload reads each setting as a
 * string from the data access object built from the action and fills the controls, and Save writes
 * them back; both translate between the combo box index and the operator string with the same
 * index order. The variable field is an IEC text editor component created at run time and docked
 * inside a designer panel. Leaving any input control saves and validates again, and Validate
 * places error icons by configuration key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverMonitoring.ConfigPages
{
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_monitoring_comparevariable.htm")]
    public partial class CompareVariablePage : UserControl, ITestCaseConfiguratorPage2
    {

        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;
        /// <summary>
        /// Created through the component manager instead of the designer, so
        /// InitializeVariableEditor places its control in _variableEditorPanel and the constructor
        /// attaches its Validating handler by hand.
        /// </summary>
        private readonly ISingleLineIECTextEditor _variableEditor;

        ///////////////////////////////////////////////////////////////////////////
        /// construction/destruction

        public CompareVariablePage(ITestAction action)
        {
            InitializeComponent();

            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(_action);
            // The editor must exist before InitializeVariableEditor and the padding calls below,
            // which all use it or its Control.
            _variableEditor = ComponentManager.Singleton.CreateInstance<ISingleLineIECTextEditor>(Guids.SingleLineIECTextEditor);
            InitializeVariableEditor();

            // A negative padding moves each error icon inward over the control; the combo box gets
            // -30 instead of -20, so its icon sits further in.
            _errorProvider.SetIconPadding(_variableEditor.Control, -20);
            _errorProvider.SetIconPadding(_timeoutTextBox, -20);
            _errorProvider.SetIconPadding(_compareTypeComboBox, -30);
            _errorProvider.SetIconPadding(_valueOrStartRangeTextBox, -20);
            _errorProvider.SetIconPadding(_endRangeTextBox, -20);
            // The designer controls get this handler in InitializeComponent; the runtime editor
            // has to get it here.
            _variableEditor.Control.Validating += new CancelEventHandler(OnValidating_SaveAndValidate);
        }


        ///////////////////////////////////////////////////////////////////////////
        /// ITestCaseConfiguratorPage2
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
            // A missing key reads as empty text, except for the compare type, which defaults to
            // "=".
            _variableEditor.Text = _dataAccess.ReadString(TestActionCompareVariable.CFG_COMPARE_VARIABLE, string.Empty);
            _timeoutTextBox.Text = _dataAccess.ReadString(TestActionBase.CFG_COMPARE_TIMEOUT, string.Empty);

            string sType = _dataAccess.ReadString(TestActionCompareVariable.CFG_COMPARE_TYPE, "=");
            // The index order must be the same here and in Save: a stored "<>" selects index 3,
            // and Save turns index 3 back into "<>". An unknown string falls back to index 0, so
            // the next Save stores it as "=". Setting SelectedIndex raises SelectedIndexChanged
            // when the index actually changes, and that handler shows or hides the end-of-range
            // controls.
            switch (sType)
            {
                case "=":
                    _compareTypeComboBox.SelectedIndex = 0;
                    break;
                case "<":
                    _compareTypeComboBox.SelectedIndex = 1;
                    break;
                case ">":
                    _compareTypeComboBox.SelectedIndex = 2;
                    break;
                case "<>":
                    _compareTypeComboBox.SelectedIndex = 3;
                    break;
                case "<=":
                    _compareTypeComboBox.SelectedIndex = 4;
                    break;
                case ">=":
                    _compareTypeComboBox.SelectedIndex = 5;
                    break;
                case "Range":
                    _compareTypeComboBox.SelectedIndex = 6;
                    break;
                default:
                    _compareTypeComboBox.SelectedIndex = 0;
                    break;
            }

            _valueOrStartRangeTextBox.Text = _dataAccess.ReadString(TestActionCompareVariable.CFG_COMPARE_VALUE, string.Empty);
            // The end of the range is loaded even when its box is hidden; Save removes the key
            // again unless Range is selected.
            _endRangeTextBox.Text = _dataAccess.ReadString(TestActionCompareVariable.CFG_COMPARE_ENDRANGE, string.Empty);

            // An action with no stored configuration gets the values now in the controls (mostly
            // empty text and "=") written at once, so the validation below sees them.
            if (_action.Configuration.Count == 0)
            {
                Save();
            }

            string stMessage;
            Control failedControl;
            // The result is thrown away; this call only refreshes the error icons.
            Validate(out stMessage, out failedControl);
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // Saving comes first because Validate checks the stored configuration, not the
            // controls.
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

   

        private void _compareTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 6 is the Range entry (Save writes "Range" for it) and needs two bounds. Every
            // other operator uses one value, so the end field is hidden and disabled, and the
            // first label switches between the start-of-range text and the value text.
            if (_compareTypeComboBox.SelectedIndex == 6)
            {
                _valueOrStartRangeLabel.Text = Strings.Label_StartRange;
                _endRangeLabel.Visible = true;
                _endRangeLabel.Enabled = true;
                _endRangeTextBox.Visible = true;
                _endRangeTextBox.Enabled = true;
            }
            else
            {
                _valueOrStartRangeLabel.Text = Strings.Label_Value;
                _endRangeLabel.Visible = false;
                _endRangeLabel.Enabled = false;
                _endRangeTextBox.Visible = false;
                _endRangeTextBox.Enabled = false;
            }
        }

        ///////////////////////////////////////////////////////////////////////////
        /// variable editor
        private IInputAssistantCategory[] GetInputAssistantCategories()
        {
            // Only the variables category is offered, and each call creates a new instance of it.
            return new IInputAssistantCategory[]
            {
                ComponentManager.Singleton.CreateInstance<IInputAssistantCategory>(Guids.VariablesInputAssistantCategory)                
            };
        }

        public IInputAssistantCategory[] InputAssistantCategories
        {
            // Every read builds a new array with new category instances instead of returning a
            // stored one.
            get { return GetInputAssistantCategories(); }
        }

        private void InitializeVariableEditor()
        {
            // The editor takes the panel's font and colors so it matches the surrounding controls;
            // the panel then draws the border around it.
            _variableEditor.Font = _variableEditorPanel.Font;
            _variableEditor.ForeColor = _variableEditorPanel.ForeColor;
            _variableEditor.BackColor = _variableEditorPanel.BackColor;

            // The editor takes the panel's tab position, so keyboard navigation reaches it at the
            // place the panel has in the layout.
            _variableEditor.Control.TabIndex = _variableEditorPanel.TabIndex;
            _variableEditor.Control.Dock = DockStyle.Fill;

            // The panel supplies the single border and window background, with a small inner
            // padding, around the docked editor.
            _variableEditorPanel.Padding = new Padding(0, 2, 2, 2);
            _variableEditorPanel.BackColor = System.Drawing.SystemColors.Window;
            _variableEditorPanel.BorderStyle = BorderStyle.FixedSingle;
            _variableEditorPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _variableEditorPanel.Controls.Add(_variableEditor.Control);

            _variableEditor.InputAssistantCategories = InputAssistantCategories;
            // IntelliSense items for the editor come from the shared helper callback for full-path
            // variables.
            _variableEditor.SetIntelliSenseItemsCallback(EditorHelpers.FullPathVariableEditorIntelliSenseItemsCallback);

            // Only editors that implement the extended interface expose AcceptsTab; any other
            // editor is left as it is.
            var extendedCommandsSupport = _variableEditor as ISingleLineIECTextEditor6;
            if (extendedCommandsSupport != null)
            {
                // Accepting the TAB key in the editor would interfere with the page navigation.
                extendedCommandsSupport.AcceptsTab = false;
            }
        }

        public void Save()
        {
            _dataAccess.UpdateString(TestActionCompareVariable.CFG_COMPARE_VARIABLE, _variableEditor.Text);
            _dataAccess.UpdateString(TestActionBase.CFG_COMPARE_TIMEOUT, _timeoutTextBox.Text);

            string sType;
            // This is the reverse of the mapping in Reload; an index of -1 (nothing selected) goes
            // to the default case and is stored as "=".
            switch (_compareTypeComboBox.SelectedIndex)
            {
                case 0:
                    sType = "=";
                    break;
                case 1:
                    sType = "<";
                    break;
                case 2:
                    sType = ">";
                    break;
                case 3:
                    sType = "<>";
                    break;
                case 4:
                    sType = "<=";
                    break;
                case 5:
                    sType = ">=";
                    break;
                case 6:
                    sType = "Range";
                    break;
                default:
                    sType = "=";
                    break;
            }
            _dataAccess.UpdateString(TestActionCompareVariable.CFG_COMPARE_TYPE, sType);

            // CFG_COMPARE_VALUE holds the single value, or the start of the range when Range is
            // selected.
            _dataAccess.UpdateString(TestActionCompareVariable.CFG_COMPARE_VALUE, _valueOrStartRangeTextBox.Text);
            // For any operator other than Range the end key is removed, so an old end bound does
            // not stay in the configuration after the operator changes.
            if (_compareTypeComboBox.SelectedIndex == 6)
            {
                _dataAccess.UpdateString(TestActionCompareVariable.CFG_COMPARE_ENDRANGE, _endRangeTextBox.Text);
            }
            else
            {
                _dataAccess.Remove(TestActionCompareVariable.CFG_COMPARE_ENDRANGE);
            }
        }

        public bool CanSave
        {
            get { return true; }
        }

        ///////////////////////////////////////////////////////////////////////////
        /// content management
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // All five error icons are cleared first, so only the messages from this run remain.
            _errorProvider.SetError(_variableEditor.Control, string.Empty);
            _errorProvider.SetError(_timeoutTextBox, string.Empty);
            _errorProvider.SetError(_compareTypeComboBox, string.Empty);
            _errorProvider.SetError(_valueOrStartRangeTextBox, string.Empty);
            _errorProvider.SetError(_endRangeTextBox, string.Empty);

            ICollection<IMessage> messages;

            // An action that validates itself supplies its own messages; otherwise the static
            // check on TestActionCompareVariable reads the action's configuration.
            var validateableObject = _action as IValidateableObject;
            if (validateableObject != null)
            {
                validateableObject.Validate();
                messages = validateableObject.ValidationMessages;
            }
            else
            {
                messages = TestActionCompareVariable.ValidateConfiguration(_action);
            }

            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            // The first matching message sets stMessage and failedControl, and later ones only add
            // error icons. Messages with other names or types are skipped and alone leave the
            // result true.
            foreach (var message in messages)
            {
                var configurationItem = message as IConfigurationMessage;
                if (configurationItem != null)
                {
                    switch (configurationItem.Name)
                    {
                        // The case labels use the same key constants that Save writes, so each
                        // message name matches the control whose value was stored under that key.
                        case TestActionCompareVariable.CFG_COMPARE_VARIABLE:
                            if (failedControl == null)
                            {
                                stMessage = configurationItem.Text;
                                failedControl = _variableEditor.Control;
                            }
                            _errorProvider.SetError(_variableEditor.Control, configurationItem.Text);
                            break;
                        case TestActionBase.CFG_COMPARE_TIMEOUT:
                            if (failedControl == null)
                            {
                                stMessage = configurationItem.Text;
                                failedControl = _timeoutTextBox;
                            }
                            _errorProvider.SetError(_timeoutTextBox, configurationItem.Text);
                            break;
                        case TestActionCompareVariable.CFG_COMPARE_TYPE:
                            if (failedControl == null)
                            {
                                stMessage = configurationItem.Text;
                                failedControl = _compareTypeComboBox;
                            }
                            _errorProvider.SetError(_compareTypeComboBox, configurationItem.Text);
                            break;
                        case TestActionCompareVariable.CFG_COMPARE_VALUE:
                            if (failedControl == null)
                            {
                                stMessage = configurationItem.Text;
                                failedControl = _valueOrStartRangeTextBox;
                            }
                            _errorProvider.SetError(_valueOrStartRangeTextBox, configurationItem.Text);
                            break;
                        case TestActionCompareVariable.CFG_COMPARE_ENDRANGE:
                            if (failedControl == null)
                            {
                                stMessage = configurationItem.Text;
                                failedControl = _endRangeTextBox;
                            }
                            _errorProvider.SetError(_endRangeTextBox, configurationItem.Text);
                            break;
                    }
                }
            }

            return failedControl == null;
        }

        /// <summary>
        /// e.Cancel is never set, so focus may leave the control even when validation fails; the
        /// errors only show as icons.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            SaveAndValidate(out stMessage, out failedControl);
        }

    }
}
