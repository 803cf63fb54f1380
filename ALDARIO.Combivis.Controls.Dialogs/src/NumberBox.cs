// Missing vendor code (ALDARIO.Combivis.Controls.Dialogs), written for part 091: a dialog that asks for one number (with texts for known values).
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Controls.Dialogs
{
    /// <summary>Asks for a number between <see cref="MinValue"/> and <see cref="MaxValue"/>; the list offers the values of <see cref="StringReplacements"/>.</summary>
    public class NumberBox : Form
    {
        private readonly Label _description = new Label { Dock = DockStyle.Top, Height = 40 };
        private readonly ComboBox _input = new ComboBox { Dock = DockStyle.Top };
        private IDictionary<decimal, string> _replacements = new Dictionary<decimal, string>();

        public NumberBox()
        {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(_input);
            Controls.Add(_description);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Width = 360;
            Height = 150;
            MaxValue = decimal.MaxValue;
            MinValue = decimal.MinValue;
        }

        public string Description { get { return _description.Text; } set { _description.Text = value; } }

        public decimal MinValue { get; set; }

        public decimal MaxValue { get; set; }

        public IDictionary<decimal, string> StringReplacements
        {
            get { return _replacements; }
            set
            {
                _replacements = value ?? new Dictionary<decimal, string>();
                _input.Items.Clear();
                foreach (var pair in _replacements)
                    _input.Items.Add(pair.Key.ToString(CultureInfo.CurrentCulture) + ": " + pair.Value);
            }
        }

        /// <summary>The number entered ("n" or "n: text"), kept within the limits.</summary>
        public decimal Number
        {
            get
            {
                string text = _input.Text ?? string.Empty;
                int colon = text.IndexOf(':');
                decimal value;
                if (!decimal.TryParse(colon >= 0 ? text.Substring(0, colon) : text, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
                    value = MinValue;
                return value < MinValue ? MinValue : value > MaxValue ? MaxValue : value;
            }
            set
            {
                string text;
                _input.Text = _replacements.TryGetValue(value, out text) ? value.ToString(CultureInfo.CurrentCulture) + ": " + text : value.ToString(CultureInfo.CurrentCulture);
            }
        }
    }
}
