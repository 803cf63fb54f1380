// Written for this build: the axis settings control (scale mode, minimum, maximum, range, fixed tick spacing) of the trace dialogs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>
    /// Edits the scaling of one axis for one or more axis settings at once (the first one is shown). A valid edit is
    /// written into every settings object and raises ConfigChanged; an invalid one (no number, maximum below minimum,
    /// range not above 0) writes nothing and raises ErrorSet, the next valid one ErrorCleared. The time axis shows
    /// seconds.
    /// </summary>
    public class AxisSettingsCtrl : UserControl
    {
        readonly ComboBox _cbMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        readonly TextBox _textBoxMin = new TextBox();
        readonly TextBox _textBoxMax = new TextBox();
        readonly TextBox _textBoxRange = new TextBox();
        readonly CheckBox _checkBoxFixedSpacing = new CheckBox { Text = "Fixed tick spacing", AutoSize = true };
        readonly ErrorProvider _errorProvider = new ErrorProvider();
        IList<IAxisSettings2> _settings = new IAxisSettings2[0];
        bool _bInInit;
        bool _bError;

        public AxisSettingsCtrl()
        {
            _cbMode.Items.AddRange(new object[] { EAxisScaleMode.UserDefined, EAxisScaleMode.AutoOffset, EAxisScaleMode.FixedScale });
            int y = 4;
            foreach (Control c in new Control[] { _cbMode, _textBoxMin, _textBoxMax, _textBoxRange, _checkBoxFixedSpacing })
            {
                c.Location = new System.Drawing.Point(8, y);
                y += 28;
                Controls.Add(c);
            }
            _cbMode.SelectedIndexChanged += OnEdited;
            _textBoxMin.TextChanged += OnEdited;
            _textBoxMax.TextChanged += OnEdited;
            _textBoxRange.TextChanged += OnEdited;
            _checkBoxFixedSpacing.CheckedChanged += OnEdited;
        }

        public bool IsTimeAxis { get; set; }

        public bool MicroSeconds { get; private set; }

        /// <summary>Whether the shown values are invalid.</summary>
        public bool HasError
        {
            get { return _bError; }
        }

        public event EventHandler ConfigChanged;

        public event EventHandler ErrorSet;

        public event EventHandler ErrorCleared;

        /// <summary>Shows the first settings object; edits go to all of them.</summary>
        public void Init(IList<IAxisSettings2> settings, bool bMicroSeconds)
        {
            _settings = settings ?? new IAxisSettings2[0];
            MicroSeconds = bMicroSeconds;
            if (_settings.Count == 0)
                return;
            IAxisSettings2 first = _settings[0];
            _bInInit = true;
            try
            {
                _cbMode.SelectedItem = first.Mode;
                _textBoxMin.Text = first.MinVal.ToString("R", CultureInfo.InvariantCulture);
                _textBoxMax.Text = first.MaxVal.ToString("R", CultureInfo.InvariantCulture);
                _textBoxRange.Text = first.Range.ToString("R", CultureInfo.InvariantCulture);
                _checkBoxFixedSpacing.Checked = first.TickMarkFixedSpacing;
            }
            finally
            {
                _bInInit = false;
            }
            SetError(null);
        }

        /// <summary>Enters values as a user would type them (each raises the control's checks).</summary>
        public void Edit(EAxisScaleMode mode, string stMin, string stMax, string stRange, bool bFixedSpacing)
        {
            _cbMode.SelectedItem = mode;
            _textBoxMin.Text = stMin;
            _textBoxMax.Text = stMax;
            _textBoxRange.Text = stRange;
            _checkBoxFixedSpacing.Checked = bFixedSpacing;
        }

        void OnEdited(object sender, EventArgs e)
        {
            if (_bInInit || _settings.Count == 0)
                return;
            EAxisScaleMode mode = _cbMode.SelectedItem is EAxisScaleMode m ? m : EAxisScaleMode.UserDefined;
            double dMin, dMax, dRange;
            bool bMin = double.TryParse(_textBoxMin.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dMin);
            bool bMax = double.TryParse(_textBoxMax.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dMax);
            bool bRange = double.TryParse(_textBoxRange.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dRange);
            if (!bMin || !bMax || !bRange)
            {
                SetError(!bMin ? _textBoxMin : !bMax ? _textBoxMax : _textBoxRange, Strings.NumericValueExpected);
                return;
            }
            if (mode == EAxisScaleMode.FixedScale && dMax < dMin)
            {
                SetError(_textBoxMax, Strings.MaxLessThanMin);
                return;
            }
            if (mode == EAxisScaleMode.AutoOffset && dRange <= 0)
            {
                SetError(_textBoxRange, Strings.RangeNotPositive);
                return;
            }
            foreach (IAxisSettings2 s in _settings)
            {
                s.Mode = mode;
                s.MinVal = dMin;
                s.MaxVal = dMax;
                s.Range = dRange;
                s.TickMarkFixedSpacing = _checkBoxFixedSpacing.Checked;
            }
            SetError(null);
            ConfigChanged?.Invoke(this, EventArgs.Empty);
        }

        void SetError(Control control, string stError = null)
        {
            foreach (Control c in new Control[] { _textBoxMin, _textBoxMax, _textBoxRange })
                _errorProvider.SetError(c, c == control ? stError : "");
            bool bError = control != null;
            bool bWasError = _bError;
            _bError = bError;
            if (bError)
                ErrorSet?.Invoke(this, EventArgs.Empty);
            else if (bWasError)
                ErrorCleared?.Invoke(this, EventArgs.Empty);
        }
    }
}
