/*
 * A WinForms page configures a test action that checks whether a variable keeps incrementing. It
 * edits the variable expression, the loop count, the cycle delay, the increment step, optional
 * wrap-around bounds, and a tolerance type with its value. Reload reads a CheckIncrementModel from
 * the action's data access and pushes it into the controls. Save copies the controls back into the
 * model and stores it. Validate maps the action's configuration messages onto error icons, and
 * every editable control's Validating event runs Save and then Validate, so each focus change is
 * stored at once. ValueChanged handlers keep the bound span wider than the step and keep the range
 * combo box in line with the bounds, using the nested WrapRange list built from the language
 * model's integer types.
 */
namespace PELTELOR.ElreVia.TestDriverMonitoring.ConfigPages
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.IECTextEditor;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.TestManager;
    using PELTELOR.ElreVia.TestManager.Editor;
    using PELTELOR.ElreVia.TestManager.Storage;
    using PELTELOR.ElreVia.TestManager.Validation;

    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_monitoring_checkincrement.htm")]
    public partial class CheckIncrementPage : UserControl, ITestCaseConfiguratorPage2
    {
        /// <summary>
        /// The action whose configuration this page edits; Validate also asks it for validation
        /// messages.
        /// </summary>
        private readonly ITestAction _action;
        /// <summary>
        /// Storage access derived from _action; both Reload and Save pass it to the model.
        /// </summary>
        private readonly ITestDataAccess _dataAccess;

        /// <summary>
        /// Holds the values between the controls and storage; the radio-button handlers also write
        /// the tolerance type into it before any Save.
        /// </summary>
        private readonly CheckIncrementModel _model = new CheckIncrementModel();
        private readonly ISingleLineIECTextEditor _variableEditor;
        /// <summary>
        /// The combo box entry meaning "bounds match no listed type"; UpdateOverflowValuesComboBox
        /// selects it whenever WrapRange.Find returns null.
        /// </summary>
        private readonly object _customRange;

        public CheckIncrementPage(ITestAction action)
        {
            InitializeComponent();

            // The fields are assigned after InitializeComponent, but designer-wired handlers only
            // read controls, so none of them touch these fields during initialization.
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(_action);

            _variableEditor = ComponentManager.Singleton.CreateInstance<ISingleLineIECTextEditor>(Guids.SingleLineIECTextEditor);
            InitializeVariableEditor();

            // The custom entry is added first, so it is the only entry when no integer type ranges
            // could be built.
            _customRange = Strings.ComboBox_WrapRange_CustomRange;
            _overflowValuesComboBox.Items.Add(_customRange);
            if (WrapRange.Available)
            {
                _overflowValuesComboBox.BeginUpdate();
                foreach (var wrapRange in WrapRange.All)
                {
                    _overflowValuesComboBox.Items.Add(wrapRange);
                }
                _overflowValuesComboBox.EndUpdate();
            }
            // The negative paddings move the error icons back over the controls so they do not
            // push the table layout wider.
            _errorProvider.SetIconPadding(_variableEditor.Control, -20);
            _errorProvider.SetIconPadding(_countLoopsNumericUpDown, -30);
            _errorProvider.SetIconPadding(_delayNumericUpDown, -30);
            _errorProvider.SetIconPadding(_incrementByNumericUpDown, -30);
            _errorProvider.SetIconPadding(_lowerBoundNumericUpDown, -30);
            _errorProvider.SetIconPadding(_upperBoundNumericUpDown, -30);
            _errorProvider.SetIconPadding(_toleranceValueNumericUpDown, -30);
            _errorProvider.SetIconPadding(_toleranceTypeTableLayoutPanel, -20);

            // Column 0 of both tables is synchronized so the labels in the main table and in the
            // overflow group line up at the same width.
            SuspendLayout();
            var syncWidthData = ComponentManager.Singleton.CreateInstance<ISyncControlWidth>(Guids.SyncControlWidth);
            syncWidthData.AddTable(tableLayoutPanel1, 0);
            syncWidthData.AddTable(tableLayoutPanel2, 0);
            syncWidthData.Update();
            ResumeLayout();

            // The designer wires Validating for its own controls; the variable editor is created
            // at run time, so it is hooked here.
            _variableEditor.Control.Validating += OnValidating_SaveAndValidate;
        }

        /// <summary>
        /// Returns null as the page name.
        /// </summary>
        public string PageName => null;

        public Control Control => this;

        /// <summary>
        /// Setting control values raises their ValueChanged and CheckedChanged handlers, so the
        /// step is set before the bounds, and the bound handlers may still widen a loaded range
        /// that is not wider than the step.
        /// </summary>
        public void Reload()
        {
            _model.Load(_dataAccess);

            _variableEditor.Text = _model.Expression;
            _countLoopsNumericUpDown.Value = _model.Loops;
            _delayNumericUpDown.Value = _model.CycleTimeMs;
            _incrementByNumericUpDown.Value = _model.IncrementBy;
            _wrapAtOverflowCheckBox.Checked = _model.WrapAround;
            // With wrapping off the stored bounds are not shown and the controls keep their
            // current values.
            if (_wrapAtOverflowCheckBox.Checked)
            {
                _lowerBoundNumericUpDown.Value = _model.Lower;
                _upperBoundNumericUpDown.Value = _model.Upper;
            }
            UpdateOverflowState();

            // Checking a radio button runs its CheckedChanged handler, which also writes the type
            // back into the model and updates the tolerance panel.
            switch(_model.ToleranceType)
            {
                case ToleranceTypes.ExactMatch:
                    _exactMatchRadioButton.Checked = true;
                    break;
                case ToleranceTypes.Absolute:
                    _absoluteRadioButton.Checked = true;
                    break;
                case ToleranceTypes.Relative:
                    _relativeRadioButton.Checked = true;
                    break;
                case ToleranceTypes.JitterTime:
                    _jitterTimeRadioButton.Checked = true;
                    break;
            }
            _toleranceValueNumericUpDown.Value = _model.ToleranceValue;
            UpdateToleranceState();

            // An action with no configuration entries yet gets the page's default control values
            // written to it right away.
            if (_action.Configuration.Count == 0)
            {
                Save();
            }

            // Only the error icons matter here; the message and failing control are discarded.
            string stMessage;
            Control failedControl;
            Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Stores first so that Validate, which reads from the action, sees the values now in the
        /// controls.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            Save();

            return Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// No standard commands are supported; ExecuteStandardCommand throws for any command.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        /// <summary>
        /// The combo box and both bounds are usable only while wrapping is on; the combo box
        /// selection is refreshed either way.
        /// </summary>
        private void UpdateOverflowState()
        {
            var useWrap = _wrapAtOverflowCheckBox.Checked;
            _overflowValuesComboBox.Enabled = useWrap;
            _lowerBoundNumericUpDown.Enabled = useWrap;
            _upperBoundNumericUpDown.Enabled = useWrap;

            UpdateOverflowValuesComboBox();
        }

        /// <summary>
        /// Selecting an item raises SelectedIndexChanged; for a WrapRange that writes back the same
        /// bounds, for the custom entry it changes nothing.
        /// </summary>
        private void UpdateOverflowValuesComboBox()
        {
            var range = WrapRange.Find(_lowerBoundNumericUpDown.Value, _upperBoundNumericUpDown.Value);
            if (range != null)
            {
                _overflowValuesComboBox.SelectedItem = range;
            }
            else
            {
                _overflowValuesComboBox.SelectedItem = _customRange;
            }
        }

        /// <summary>
        /// Exact match hides and disables the value row; relative shows a percentage unit, jitter
        /// time its own label, and absolute shows no unit.
        /// </summary>
        private void UpdateToleranceState()
        {
            var isVisible = true;
            var unit = "";
            switch (_model.ToleranceType)
            {
                case ToleranceTypes.ExactMatch:
                    isVisible = false;
                    break;
                case ToleranceTypes.Relative:
                    unit = Strings.Label_Unit_Percentage;
                    break;
                case ToleranceTypes.JitterTime:
                    unit = Strings.Label_JitterTime;
                    break;
            }
            _toleranceUnitLabel.Text = unit;
            _toleranceValueTableLayoutPanel.Enabled = isVisible;
            _toleranceValueTableLayoutPanel.Visible = isVisible;
        }

        /// <summary>
        /// The editor copies the look and tab order of the designer's placeholder panel and fills
        /// it, with the panel styled like a bordered text box.
        /// </summary>
        private void InitializeVariableEditor()
        {
            _variableEditor.Font = _variableEditorPanel.Font;
            _variableEditor.ForeColor = _variableEditorPanel.ForeColor;
            _variableEditor.BackColor = _variableEditorPanel.BackColor;
            _variableEditor.Control.TabIndex = _variableEditorPanel.TabIndex;
            _variableEditor.Control.Dock = DockStyle.Fill;
            _variableEditorPanel.Padding = new Padding(0, 2, 2, 2);
            _variableEditorPanel.BackColor = System.Drawing.SystemColors.Window;
            _variableEditorPanel.BorderStyle = BorderStyle.FixedSingle;
            _variableEditorPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            _variableEditorPanel.Controls.Add(_variableEditor.Control);

            _variableEditor.InputAssistantCategories = InputAssistantCategories;
            _variableEditor.SetIntelliSenseItemsCallback(EditorHelpers.FullPathVariableEditorIntelliSenseItemsCallback);

            // Only editors that implement the newer interface are told not to take Tab, so that
            // Tab moves focus to the next control.
            var expressionEditor6 = _variableEditor as ISingleLineIECTextEditor6;
            if (expressionEditor6 != null)
            {
                expressionEditor6.AcceptsTab = false;
            }
        }

        /// <summary>
        /// Builds a new array on each call holding just the variables category.
        /// </summary>
        private IInputAssistantCategory[] GetInputAssistantCategories()
        {
            var categories = new List<IInputAssistantCategory>();

            categories.Add(ComponentManager.Singleton.CreateInstance<IInputAssistantCategory>(Guids.VariablesInputAssistantCategory));

            return categories.ToArray();
        }

        public IInputAssistantCategory[] InputAssistantCategories
        {
            get { return GetInputAssistantCategories(); }
        }


        private void _wrapAtOverflowCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateOverflowState();
        }

        /// <summary>
        /// Keeps the bound span strictly wider than the absolute step. Example: lower 0, upper 10,
        /// step 10 gives 10 &gt;= 10, so upper becomes 0 + 10 + 1 = 11.
        /// </summary>
        private void _incrementByNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            var incrementValueAbs = Math.Abs(_incrementByNumericUpDown.Value);
            if (incrementValueAbs >= _upperBoundNumericUpDown.Value - _lowerBoundNumericUpDown.Value)
            {
                // If raising upper would go past ulong.MaxValue, upper is pinned there and lower
                // is pulled down to leave a span of the step plus one.
                if (_lowerBoundNumericUpDown.Value + incrementValueAbs > ulong.MaxValue)
                {
                    _upperBoundNumericUpDown.Value = ulong.MaxValue;
                    _lowerBoundNumericUpDown.Value = (decimal)(ulong.MaxValue - incrementValueAbs) - decimal.One;
                }
                else
                {
                    _upperBoundNumericUpDown.Value = _lowerBoundNumericUpDown.Value + incrementValueAbs + decimal.One;
                }
                UpdateOverflowValuesComboBox();
            }
        }

        /// <summary>
        /// The custom entry is a string, so it leaves the bounds alone. Upper is set before lower,
        /// and each set runs the bound handlers; with step 5 and bounds 0 to 255, choosing a range
        /// of 0 to 1 ends at bounds 0 to 6 with the custom entry selected.
        /// </summary>
        private void _overflowValuesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var range = _overflowValuesComboBox.SelectedItem as WrapRange;
            if (range != null)
            {
                _upperBoundNumericUpDown.Value = (decimal)range.Upper;
                _lowerBoundNumericUpDown.Value = range.Lower;
            }
        }

        /// <summary>
        /// Same widening rule as for the step, but moving upper to follow lower; the combo box is
        /// refreshed even when nothing was widened.
        /// </summary>
        private void _lowerBoundNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            var incrementValueAbs = Math.Abs(_incrementByNumericUpDown.Value);
            if (incrementValueAbs >= _upperBoundNumericUpDown.Value - _lowerBoundNumericUpDown.Value)
            {
                if (_lowerBoundNumericUpDown.Value + incrementValueAbs > ulong.MaxValue)
                {
                    _upperBoundNumericUpDown.Value = ulong.MaxValue;
                    _lowerBoundNumericUpDown.Value = (decimal)(ulong.MaxValue - incrementValueAbs) - decimal.One;
                }
                else
                {
                    _upperBoundNumericUpDown.Value = _lowerBoundNumericUpDown.Value + incrementValueAbs + decimal.One;
                }
            }
            UpdateOverflowValuesComboBox();
        }

        /// <summary>
        /// Mirror of the lower-bound handler: lower moves down to upper minus the step minus one.
        /// Example: upper 3, lower 0, step 5 gives lower -3.
        /// </summary>
        private void _upperBoundNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            var incrementValueAbs = Math.Abs(_incrementByNumericUpDown.Value);
            if (incrementValueAbs >= _upperBoundNumericUpDown.Value - _lowerBoundNumericUpDown.Value)
            {
                // When that would go below long.MinValue, lower is pinned there and upper is
                // raised to keep a span of the step plus one.
                if (_upperBoundNumericUpDown.Value - incrementValueAbs < long.MinValue)
                {
                    _lowerBoundNumericUpDown.Value = long.MinValue;
                    _upperBoundNumericUpDown.Value = long.MinValue + incrementValueAbs + decimal.One;
                }
                else
                {
                    _lowerBoundNumericUpDown.Value = _upperBoundNumericUpDown.Value - incrementValueAbs - decimal.One;
                }
            }
            UpdateOverflowValuesComboBox();
        }

        /// <summary>
        /// CheckedChanged fires both when a button is checked and when it is unchecked, and every
        /// such call writes this button's type into the model.
        /// </summary>
        private void _exactMatchRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _model.ToleranceType = ToleranceTypes.ExactMatch;
            UpdateToleranceState();
        }

        private void _absoluteRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _model.ToleranceType = ToleranceTypes.Absolute;
            UpdateToleranceState();
        }

        private void _relativeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _model.ToleranceType = ToleranceTypes.Relative;
            UpdateToleranceState();
        }

        private void _JitterTimeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _model.ToleranceType = ToleranceTypes.JitterTime;
            UpdateToleranceState();
        }

        /// <summary>
        /// The delay control's maximum is int.MaxValue, so the conversion to int for CycleTimeMs
        /// cannot overflow.
        /// </summary>
        public void Save()
        {

            _model.Expression = _variableEditor.Text;
            _model.Loops = _countLoopsNumericUpDown.Value;
            _model.CycleTimeMs = decimal.ToInt32(_delayNumericUpDown.Value);
            _model.IncrementBy = _incrementByNumericUpDown.Value;
            _model.WrapAround = _wrapAtOverflowCheckBox.Checked;
            // With wrapping off, the model keeps whatever bounds it held before.
            if (_wrapAtOverflowCheckBox.Checked)
            {
                _model.Lower = _lowerBoundNumericUpDown.Value;
                _model.Upper = _upperBoundNumericUpDown.Value;
            }

            // The tolerance type is read again from whichever radio button is checked, not taken
            // from what the CheckedChanged handlers left in the model.
            if(_exactMatchRadioButton.Checked)
            {
                _model.ToleranceType = ToleranceTypes.ExactMatch;
            }
            else if(_jitterTimeRadioButton.Checked)
            {
                _model.ToleranceType = ToleranceTypes.JitterTime;
            }
            else if(_absoluteRadioButton.Checked)
            {
                _model.ToleranceType = ToleranceTypes.Absolute;
            }
            else if(_relativeRadioButton.Checked)
            {
                _model.ToleranceType = ToleranceTypes.Relative;
            }
            // Exact match stores a fixed value of 1, whatever the hidden value control holds.
            if(_model.ToleranceType == ToleranceTypes.ExactMatch)
            {
                _model.ToleranceValue = decimal.One;
            }
            else
            {
                _model.ToleranceValue = _toleranceValueNumericUpDown.Value;
            }


            _model.Save(_dataAccess);
        }

        /// <summary>
        /// Always true.
        /// </summary>
        public bool CanSave => true;

        /// <summary>
        /// Returns true when there are no messages, or when none of them maps to a control on this
        /// page. Otherwise the first matching message and its control are returned, and every
        /// matching message gets an error icon.
        /// </summary>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // All icons are cleared first so that icons from an earlier pass vanish once their
            // problem is gone.
            _errorProvider.SetError(_variableEditor.Control, "");
            _errorProvider.SetError(_countLoopsNumericUpDown, "");
            _errorProvider.SetError(_delayNumericUpDown, "");
            _errorProvider.SetError(_incrementByNumericUpDown, "");
            _errorProvider.SetError(_lowerBoundNumericUpDown, "");
            _errorProvider.SetError(_upperBoundNumericUpDown, "");
            _errorProvider.SetError(_toleranceValueNumericUpDown, "");
            _errorProvider.SetError(_toleranceTypeTableLayoutPanel, "");

            ICollection<IMessage> messages;
            // Actions that can validate themselves are asked directly; otherwise the
            // check-increment rules are run on the action's configuration.
            var validateable = _action as IValidateableObject;
            if (validateable != null)
            {
                validateable.Validate();
                messages = validateable.ValidationMessages;
            }
            else
            {
                messages = TestActionCheckIncrement.ValidateConfiguration(_action);
            }

            if (messages == null || messages.Count == 0)
            {
                return true;
            }

            foreach (var message in messages)
            {
                // Messages that are not configuration messages, or whose name is not listed below,
                // leave no icon and do not change the result.
                var configurationMessage = message as IConfigurationMessage;
                if (configurationMessage != null)
                {
                    switch (configurationMessage.Name)
                    {
                        case "SReadVariable":
                            // Only the first matching message becomes the returned message and
                            // failing control; later ones only add icons.
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _variableEditor.Control;
                            }
                            _errorProvider.SetError(_variableEditor.Control, configurationMessage.Text);
                            break;
                        case "SCountLoops":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _countLoopsNumericUpDown;
                            }
                            _errorProvider.SetError(_countLoopsNumericUpDown, configurationMessage.Text);
                            break;
                        case "SExpectedIncrement":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _delayNumericUpDown;
                            }
                            _errorProvider.SetError(_delayNumericUpDown, configurationMessage.Text);
                            break;
                        case "ToleranceType":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _toleranceTypeTableLayoutPanel;
                            }
                            _errorProvider.SetError(_toleranceTypeTableLayoutPanel, configurationMessage.Text);
                            break;
                        case "ToleranceValue":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _toleranceValueNumericUpDown;
                            }
                            _errorProvider.SetError(_toleranceValueNumericUpDown, configurationMessage.Text);
                            break;
                        case "IncrementBy":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _incrementByNumericUpDown;
                            }
                            _errorProvider.SetError(_incrementByNumericUpDown, configurationMessage.Text);
                            break;
                        case "IncrementLowerBound":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _lowerBoundNumericUpDown;
                            }
                            _errorProvider.SetError(_lowerBoundNumericUpDown, configurationMessage.Text);
                            break;
                        case "IncrementUpperBound":
                            if (failedControl == null)
                            {
                                stMessage = configurationMessage.Text;
                                failedControl = _upperBoundNumericUpDown;
                            }
                            _errorProvider.SetError(_upperBoundNumericUpDown, configurationMessage.Text);
                            break;
                    }
                }
            }

            return failedControl == null;
        }

        /// <summary>
        /// Cancel is never set, so focus always moves on; the outcome is shown only through the
        /// error icons.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            SaveAndValidate(out stMessage, out failedControl);
        }

        #region helpers 

        /// <summary>
        /// One integer type's value range, offered in the overflow combo box as a preset for the
        /// wrap bounds.
        /// </summary>
        private class WrapRange
        {
            /// <summary>
            /// Null unless the language model manager and its type info both support the newer
            /// interfaces; then S_All is empty and the combo box holds only the custom entry.
            /// </summary>
            static readonly ITypeInfo3 S_TYPE_INFO = SystemInstances.LanguageModelMgr is ILanguageModelManager3 l ? l.TypeInfo as ITypeInfo3 : null;
            /// <summary>
            /// Declared after S_TYPE_INFO, so static initialization sets the type info before this
            /// list is built from it. Keeps the integer type classes other than AnyBit and Enum, in
            /// enum value order.
            /// </summary>
            internal static readonly List<WrapRange> S_All = Enum.GetValues(typeof(TypeClass)).Cast<TypeClass>().Where(tc => S_TYPE_INFO != null && S_TYPE_INFO.IsInteger(tc) && tc != TypeClass.AnyBit && tc != TypeClass.Enum).Select(tc => new WrapRange(tc)).ToList();
            internal readonly ulong Upper;
            internal readonly long Lower;
            internal readonly string Name;
            readonly TypeClass _tc;

            WrapRange(TypeClass tc)
            {
                // Boolean types get the fixed range 0 to 1 instead of asking the type info for
                // their range.
                if (S_TYPE_INFO.IsBoolean(tc))
                {
                    Upper = 1lu;
                    Lower = 0L;
                }
                else
                {
                    Upper = S_TYPE_INFO.GetTypeRangeHigh(tc);
                    Lower = S_TYPE_INFO.GetTypeRangeLow(tc);
                }
                Name = S_TYPE_INFO.GetIecName(tc);
                _tc = tc;
            }

            /// <summary>
            /// True only when at least one integer type range was built.
            /// </summary>
            internal static bool Available => S_All.Count > 0;

            internal static IEnumerable<WrapRange> All => S_All;

            /// <summary>
            /// Returns the first range whose bounds equal both values exactly, in enum order, or
            /// null, which the page shows as the custom entry.
            /// </summary>
            internal static WrapRange Find(decimal lower, decimal upper)
            {
                foreach (var range in S_All)
                {
                    if (lower == (decimal)range.Lower && upper == (decimal)range.Upper)
                    {
                        return range;
                    }
                }
                return null;
            }

            /// <summary>
            /// Looks a range up by type class; null for any type class left out of S_All.
            /// </summary>
            internal static WrapRange Find(TypeClass typeClass)
            {
                foreach (var range in S_All)
                {
                    if (range._tc == typeClass)
                    {
                        return range;
                    }
                }
                return null;
            }

            /// <summary>
            /// The combo box lists WrapRange objects, so this text is what the user sees: the
            /// type's name followed by its lower and upper bound.
            /// </summary>
            public override string ToString() => $"{Name} ({Lower}-{Upper})";
        }

        #endregion

    }
}
