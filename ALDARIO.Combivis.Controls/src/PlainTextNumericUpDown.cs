// Missing vendor code (ALDARIO.Combivis.Controls), written for part 091: a numeric up-down that shows a text for known values.
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Controls
{
    /// <summary>A NumericUpDown that shows "value: text" for the values of <see cref="StringReplacements"/> (e.g. device references and names).</summary>
    public class PlainTextNumericUpDown : NumericUpDown
    {
        private IDictionary<decimal, string> _stringReplacements = new Dictionary<decimal, string>();

        public IDictionary<decimal, string> StringReplacements
        {
            get { return _stringReplacements; }
            set { _stringReplacements = value ?? new Dictionary<decimal, string>(); UpdateEditText(); }
        }

        /// <summary>The text shown for a value.</summary>
        public string GetDisplayText(decimal value)
        {
            string text;
            string number = value.ToString(CultureInfo.CurrentCulture);
            return _stringReplacements.TryGetValue(value, out text) ? number + ": " + text : number;
        }

        protected override void UpdateEditText()
        {
            if (_stringReplacements == null)
            {
                base.UpdateEditText();
                return;
            }
            // The text is the control's own (no user edit), so that reading Value does not validate it again.
            ChangingText = true;
            Text = GetDisplayText(Value);
        }

        protected override void ValidateEditText()
        {
            // "n: text" is read as n
            string text = Text ?? string.Empty;
            int colon = text.IndexOf(':');
            decimal value;
            if (decimal.TryParse(colon >= 0 ? text.Substring(0, colon) : text, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
                Value = value < Minimum ? Minimum : value > Maximum ? Maximum : value;
            UserEdit = false;
            UpdateEditText();
        }
    }
}
