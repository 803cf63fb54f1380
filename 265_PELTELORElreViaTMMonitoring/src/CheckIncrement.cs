/*
 * Edits the configuration of a test action that checks a variable's increments: which variable to
 * read, how many loops, the expected interval in milliseconds, the step, and optional wrap-around
 * bounds. The action constructor fills in missing configuration entries with defaults. Reload then
 * copies the stored strings into the controls, and UpdateControls syncs their enabled state and
 * the range selection. SaveAndValidate runs the per-field checks in order and writes each accepted
 * value back as an invariant-culture string. The bound and step handlers keep the bound span wider
 * than the step's magnitude, and WrapRange supplies integer type ranges as presets for the bounds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TMMonitoring
{
    public partial class CheckIncrement : UserControl, PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Set only by the action constructor; the parameterless constructor leaves it null, so
        /// Reload and the save methods need an instance built with an action.
        /// </summary>
        private readonly PELTELOR.ElreVia.TestManager.Storage.ITestAction _action;
        /// <summary>
        /// Holds the designer's first combo item ("custom"), so UpdateRangeControls can select it
        /// when the bounds match no type range.
        /// </summary>
        private readonly object _range_custom;

        public CheckIncrement()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the combo items exist only from then on.
            _range_custom = _setRangeFromTypeCollection.Items[0];
        }

        public CheckIncrement(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
            : this()
        {
            this._action = action;

            // SReadVariable is added without a value, while the other keys get defaults. This way
            // Reload always finds every key it indexes.
            if (!_action.Configuration.Contains("SReadVariable"))
                _action.Configuration.Add("SReadVariable");

            if (!_action.Configuration.Contains("SCountLoops"))
            {
                _action.Configuration.Add("SCountLoops");
                _action.Configuration["SCountLoops"].Value = "10";
            }

            if (!_action.Configuration.Contains("SExpectedIncrement"))
            {
                _action.Configuration.Add("SExpectedIncrement");
                _action.Configuration["SExpectedIncrement"].Value = "200";
            }

            if (!_action.Configuration.Contains("IncrementBy"))
            {
                _action.Configuration.Add("IncrementBy");
                _action.Configuration["IncrementBy"].Value = "1";
            }

            // The designer labels this field "Delay [ms]"; on this page it is the expected
            // interval that SExpectedIncrement stores.
            _millisecondsLabel.Text = "Expect increment every [ms]";

            label1.Visible = true;
            _incrementByNumeric.Visible = true;

            // The type presets are listed after "custom", so "custom" stays at index 0. The combo
            // is hidden when no integer type could be queried.
            if (WrapRange.Available)
            {
                foreach (WrapRange wr in WrapRange.All)
                    _setRangeFromTypeCollection.Items.Add(wr);
            }
            else
                _setRangeFromTypeCollection.Visible = false;

            Reload();
        }

        public string PageName
        {
            get { return "Check Increment"; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            // Reads the stored strings in the same order as the controls on the page. A value that
            // decimal.Parse cannot read, or that lies outside a NumericUpDown's range, throws
            // here.
            ITestActionConfigurationEntry confEntry = _action.Configuration["SReadVariable"];
            _variableTextBox.Text = confEntry.Value.Trim();

            confEntry = _action.Configuration["SCountLoops"];
            _countLoopsNumeric.Value = decimal.Parse(confEntry.Value.Trim(), CultureInfo.InvariantCulture);

            confEntry = _action.Configuration["SExpectedIncrement"];
            _millisecondsNumeric.Value = decimal.Parse(confEntry.Value.Trim(), CultureInfo.InvariantCulture);

            confEntry = _action.Configuration["IncrementBy"];
            _incrementByNumeric.Value = decimal.Parse(confEntry.Value.Trim(), CultureInfo.InvariantCulture);

            // Wrapping counts as enabled only when both bound keys exist;
            // SaveAndValidateWrapAround adds or removes them as a pair.
            if (_action.Configuration.Contains("IncrementLowerBound") && _action.Configuration.Contains("IncrementUpperBound"))
            {
                _enableWrappingCheckBox.Checked = true;
                // Setting each bound raises its ValueChanged handler, which may move the other
                // bound. The upper bound is assigned last, so its stored value overrides any
                // adjustment made by the lower bound's handler.
                _lowerBoundNumeric.Value = decimal.Parse(_action.Configuration["IncrementLowerBound"].Value, CultureInfo.InvariantCulture);
                _upperBoundNumeric.Value = decimal.Parse(_action.Configuration["IncrementUpperBound"].Value, CultureInfo.InvariantCulture);
            }
            else
                _enableWrappingCheckBox.Checked = false;

            UpdateControls();
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = string.Empty;
            failedControl = null;

            // The && chain stops at the first failed check and returns that check's message and
            // control. Checks that ran earlier have already written their values to the
            // configuration.
            return SaveAndValidateVariableName(out stMessage, out failedControl) &&
                SaveAndValidateCountLoops(out stMessage, out failedControl) &&
                SaveAndValidateExpectedIncrement(out stMessage, out failedControl) &&
                SaveAndValidateIncrementBy(out stMessage, out failedControl) &&
                SaveAndValidateWrapAround(out stMessage, out failedControl);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Reports that no standard command is supported by this page.
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new Exception("The method or operation is not implemented.");
        }


        protected bool SaveAndValidateVariableName(out string stMessage, out Control failedControl)
        {
            bool bRet = true;

            stMessage = string.Empty;
            failedControl = null;

            string stVariable = _variableTextBox.Text.Trim();
            // A name made only of spaces is trimmed to empty and is rejected.
            if (string.IsNullOrEmpty(stVariable))
            {
                stMessage = "Please specify the variable to check";
                failedControl = this._variableTextBox;
                bRet = false;
            }
            else
            {
                _action.Configuration["SReadVariable"].Value = stVariable;
            }

            return bRet;
        }

        protected bool SaveAndValidateCountLoops(out string stMessage, out Control failedControl)
        {
            stMessage = string.Empty;
            failedControl = null;

            decimal countLoops = this._countLoopsNumeric.Value;

            // Zero loops is rejected, and so is any negative count.
            if (countLoops <= 0)
            {
                stMessage = "Please specify the number of loops";
                failedControl = this._countLoopsNumeric;
                return false;
            }

            _action.Configuration["SCountLoops"].Value = countLoops.ToString(CultureInfo.InvariantCulture);

            return true;
        }

        protected bool SaveAndValidateExpectedIncrement(out string stMessage, out Control failedControl)
        {
            stMessage = string.Empty;
            failedControl = null;

            decimal expectedIncrement = this._millisecondsNumeric.Value;

            if (expectedIncrement <= 0)
            {
                stMessage = "Please specify the expected increment";
                failedControl = this._millisecondsNumeric;
                return false;
            }

            _action.Configuration["SExpectedIncrement"].Value = expectedIncrement.ToString(CultureInfo.InvariantCulture);

            return true;
        }

        protected bool SaveAndValidateIncrementBy(out string stMessage, out Control failedControl)
        {
            stMessage = string.Empty;
            failedControl = null;

            decimal incrementBy = this._incrementByNumeric.Value;

            // The step may be negative, since the control's minimum is below zero. Only zero is
            // rejected.
            if (incrementBy == 0)
            {
                stMessage = "Please specify the expected increment";
                failedControl = this._incrementByNumeric;
                return false;
            }

            _action.Configuration["IncrementBy"].Value = incrementBy.ToString(CultureInfo.InvariantCulture);

            return true;
        }

        protected bool SaveAndValidateWrapAround(out string stMessage, out Control failedControl)
        {
            stMessage = string.Empty;
            failedControl = null;

            if (_enableWrappingCheckBox.Checked)
            {
                decimal lowerBound = _lowerBoundNumeric.Value;
                decimal upperbound = _upperBoundNumeric.Value;

                // Worked example: lower 0, upper 255, step 1 passes because 255 > 1. A step of 255
                // or -255 fails the next check, because 255 <= 255.
                if (lowerBound >= upperbound)
                {
                    stMessage = "Lower value must be smaller than upper value!";
                    failedControl = _lowerBoundNumeric;
                    return false;
                }

                decimal incrementBy = _incrementByNumeric.Value;

                if ((upperbound - lowerBound) <= Math.Abs(incrementBy))
                {
                    stMessage = "The difference between lwoer and upper value must be larger than the increment!";
                    failedControl = _lowerBoundNumeric;
                    return false;
                }

                // Each bound key is created only when it is missing, so saving again keeps one
                // entry per key.
                if (!_action.Configuration.Contains("IncrementLowerBound"))
                    _action.Configuration.Add("IncrementLowerBound");
                _action.Configuration["IncrementLowerBound"].Value = lowerBound.ToString(CultureInfo.InvariantCulture);

                if (!_action.Configuration.Contains("IncrementUpperBound"))
                    _action.Configuration.Add("IncrementUpperBound");
                _action.Configuration["IncrementUpperBound"].Value = upperbound.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // Removing both keys is what makes Reload show wrapping as disabled the next time.
                _action.Configuration.Remove("IncrementLowerBound");
                _action.Configuration.Remove("IncrementUpperBound");
            }

            return true;
        }

        /// <summary>
        /// A preset bound range taken from an integer type class of the language model. Upper is
        /// ulong and Lower is long, so together they can hold both unsigned maxima and signed
        /// minima.
        /// </summary>
        private class WrapRange
        {
            /// <summary>
            /// Is null if the type info does not implement ITypeInfo3. The Where filter below then
            /// matches nothing, and S_All stays empty.
            /// </summary>
            private static readonly ITypeInfo3 S_TYPE_INFO = APEnvironment.LanguageModelManager.TypeInfo as ITypeInfo3;
            /// <summary>
            /// Built once: every TypeClass the type info calls integer, except ET_DATE and ET_TOD,
            /// in enum order.
            /// </summary>
            internal readonly static List<WrapRange> S_All = new List<WrapRange>(
                Enum.GetValues(typeof(TypeClass))
                    .Cast<TypeClass>()
                    .Where(tc => S_TYPE_INFO != null && S_TYPE_INFO.IsInteger(tc) && tc != TypeClass.ET_DATE && tc != TypeClass.ET_TOD)
                    .Select(tc => new WrapRange(tc)));

            internal readonly ulong Upper;
            internal readonly long Lower;
            internal readonly string Name;
            private readonly TypeClass _tc;

            private WrapRange(TypeClass tc)
            {
                if (S_TYPE_INFO.IsBoolean(tc))
                {
                    // A boolean type class gets the fixed range 0 to 1 instead of a queried range.
                    Upper = 1UL; Lower = 0;
                }
                else
                {
                    Upper = S_TYPE_INFO.GetTypeRangeHigh(tc);
                    Lower = S_TYPE_INFO.GetTypeRangeLow(tc);
                }
                Name = S_TYPE_INFO.GetIecName(tc);
                _tc = tc;
            }

            internal static bool Available { get { return S_All.Count > 0; } }
            internal static IEnumerable<WrapRange> All { get { return S_All; } }

            /// <summary>
            /// Returns the first entry whose range equals both values. When two type classes share
            /// a range, the one earlier in enum order is chosen.
            /// </summary>
            internal static WrapRange Find(decimal lower, decimal upper)
            {
                foreach (WrapRange wr in S_All)
                    if (lower == wr.Lower && upper == wr.Upper)
                        return wr;
                return null;
            }

            internal static WrapRange Find(TypeClass typeClass)
            {
                foreach (WrapRange wr in S_All)
                    if (wr._tc == typeClass)
                        return wr;
                return null;
            }

            public override string ToString()
            {
                // This is the text the combo shows. For example, Lower -128 and Upper 127 give
                // "(-128-127)" after the name.
                return string.Format("{0} ({1}-{2})", Name, Lower, Upper);
            }
        }

        private void _setRangeFromTypeCollection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The "custom" string is not a WrapRange, so choosing it leaves the bounds unchanged.
            // Upper is set before lower, and each assignment can raise its bound handler.
            WrapRange wr = _setRangeFromTypeCollection.SelectedItem as WrapRange;
            if (wr != null)
            {
                _upperBoundNumeric.Value = (decimal)wr.Upper;
                _lowerBoundNumeric.Value = (decimal)wr.Lower;
            }
        }

        #region GUI handling functions

        void _enableWrappingCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Also runs on every change of the variable name and after Reload, so the combo is
        /// re-synced with the current bounds.
        /// </summary>
        private void UpdateControls()
        {
            bool wrapEnabled = _enableWrappingCheckBox.Checked;

            _lowerBoundNumeric.Enabled = wrapEnabled;
            _lowerBoundLabel.Enabled = wrapEnabled;

            _upperBoundLabel.Enabled = wrapEnabled;
            _upperBoundNumeric.Enabled = wrapEnabled;
            
            _setRangeFromTypeCollection.Enabled = wrapEnabled;


            UpdateRangeControls();
        }

        private void UpdateRangeControls()
        {
            // Selecting an item raises SelectedIndexChanged. For a matching preset, that handler
            // writes back the same bounds it just matched.
            WrapRange wr = WrapRange.Find(_lowerBoundNumeric.Value, _upperBoundNumeric.Value);
            if (wr != null)
                _setRangeFromTypeCollection.SelectedItem = wr;
            else
                _setRangeFromTypeCollection.SelectedItem = _range_custom;
        }

        private void _incrementByTextBox_ValueChanged(object sender, EventArgs e)
        {
            // Only the magnitude of the step matters for the span, because a negative step moves
            // across the same range.
            decimal incrementBy = Math.Abs(_incrementByNumeric.Value);

            // Worked example: lower 0, upper 10, and the step becomes 10. Since 10 >= 10, upper
            // becomes 11. The span is then 11 > 10, which SaveAndValidateWrapAround accepts.
            if(incrementBy >= _upperBoundNumeric.Value - _lowerBoundNumeric.Value)
            {
                // Near the top, upper is pinned at ulong.MaxValue and lower moves down instead, so
                // the span still exceeds the step by one.
                if (_lowerBoundNumeric.Value + incrementBy >= ulong.MaxValue)
                {
                    _upperBoundNumeric.Value = ulong.MaxValue;
                    _lowerBoundNumeric.Value = ulong.MaxValue - incrementBy - 1;
                }
                else
                    _upperBoundNumeric.Value = _lowerBoundNumeric.Value + incrementBy + 1;

                // Runs only when the bounds were moved; otherwise the selected preset still
                // matches.
                UpdateRangeControls();
            }
        }

        private void _lowerBoundNumeric_ValueChanged(object sender, EventArgs e)
        {
            decimal incrementBy = Math.Abs(_incrementByNumeric.Value);

            // The lower bound the user just set is kept, and upper is pushed up. For example,
            // lower 250, upper 255, step 10: 10 >= 5, so upper becomes 261.
            if (incrementBy >= _upperBoundNumeric.Value - _lowerBoundNumeric.Value)
            {
                if (_lowerBoundNumeric.Value + incrementBy >= ulong.MaxValue)
                {
                    _upperBoundNumeric.Value = ulong.MaxValue;
                    _lowerBoundNumeric.Value = ulong.MaxValue - incrementBy - 1;
                }
                else
                    _upperBoundNumeric.Value = _lowerBoundNumeric.Value + incrementBy + 1;
            }

            UpdateRangeControls();
        }

        private void _upperBoundNumeric_ValueChanged(object sender, EventArgs e)
        {
            decimal incrementBy = Math.Abs(_incrementByNumeric.Value);

            // The mirror of the lower-bound handler: the upper bound just set is kept, and lower
            // is pushed down to upper minus step minus one.
            if (incrementBy >= _upperBoundNumeric.Value - _lowerBoundNumeric.Value)
            {
                // Near the bottom, lower is pinned at long.MinValue and upper is raised above it
                // instead.
                if (_upperBoundNumeric.Value - incrementBy <= long.MinValue)
                {
                    _lowerBoundNumeric.Value = long.MinValue;
                    _upperBoundNumeric.Value = long.MinValue + incrementBy + 1;
                }
                else
                    _lowerBoundNumeric.Value = _upperBoundNumeric.Value - incrementBy - 1;
            }

            UpdateRangeControls();
        }
        
        private void _variableTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }


        #endregion
    }
}
