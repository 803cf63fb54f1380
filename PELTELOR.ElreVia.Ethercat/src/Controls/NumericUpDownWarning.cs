// Written for this build: the EtherCAT plug-in's number boxes: a number box that warns (an error mark) when the text the user
// typed is out of its range instead of silently taking the limit, and a number box shown in hexadecimal.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat.Controls
{
    public class NumericUpDownWarning : NumericUpDown
    {
        readonly ErrorProvider _errorProvider = new ErrorProvider();

        /// <summary>Whether the text typed last is out of the range (it is kept, and marked).</summary>
        public bool IsOutOfRange { get; private set; }

        protected override void ValidateEditText()
        {
            decimal value;
            NumberStyles styles = Hexadecimal ? NumberStyles.HexNumber : NumberStyles.Number;
            if (!string.IsNullOrEmpty(Text) && decimal.TryParse(Text, styles, CultureInfo.CurrentCulture, out value) && (value < Minimum || value > Maximum))
            {
                IsOutOfRange = true;
                _errorProvider.SetError(this, string.Format(CultureInfo.CurrentCulture, "{0} .. {1}", Minimum, Maximum));
            }
            else
            {
                IsOutOfRange = false;
                _errorProvider.SetError(this, string.Empty);
            }
            base.ValidateEditText();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _errorProvider.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>A number box shown in hexadecimal (an address or offset of a slave's registers).</summary>
    public class NumericalHexControl : NumericUpDownWarning
    {
        public NumericalHexControl()
        {
            Hexadecimal = true;
        }
    }
}
