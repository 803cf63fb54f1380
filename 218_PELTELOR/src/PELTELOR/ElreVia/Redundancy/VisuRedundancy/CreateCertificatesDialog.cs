/*
 * Collects a key length and a validity period in days for certificate creation, holding both in
 * fields that callers read through KeyLength and Validity. The constructor seeds the controls from
 * the field defaults, and the two change handlers write user edits back into the fields. Validity
 * is limited to 30..3650 days, and the OK button is disabled while the text is outside that range.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Redundancy.VisuRedundancy
{
	public partial class CreateCertificatesDialog : Form
	{
		#region Fields

        /// <summary>
        /// Stays true until the constructor has filled the controls, so the change handlers ignore
        /// those initial assignments.
        /// </summary>
        bool _inReload = true;
        uint _validity = 365; // in days
        uint _keyLength = 3072;

		#endregion
		#region constructor
	    
		public CreateCertificatesDialog()
        {
            InitializeComponent();
            
            errorProvider.SetIconAlignment(_txtValidity, ErrorIconAlignment.MiddleLeft);

            _cbKeyLength.SelectedItem = _keyLength.ToString();
			_txtValidity.Text = _validity.ToString();

            _inReload = false;
        }

        internal uint KeyLength
        {
            get { return _keyLength; }
            set
            {
                _keyLength = value;
                _cbKeyLength.SelectedItem = _keyLength.ToString();
            }
        }
        internal uint Validity
        {
            get { return _validity; }
            set
            {
                // The value is stored before the text is set; the text change then runs the
                // validation handler, which enables or disables OK for the new value.
                _validity = value;
                _txtValidity.Text = _validity.ToString();
            }
        }

		#endregion
		#region events

		private void _txtValidity_TextChanged(object sender, EventArgs e)
        {
            if (_inReload == false)
            {
                uint temp;
                // The text is trimmed and must parse as uint: " 400 " is accepted as 400, while 20
                // or 4000 shows the error icon and disables OK.
                if (uint.TryParse(_txtValidity.Text.Trim(), out temp))
                {
                    if (temp >= 30 && temp <= 3650)
                    {
                        errorProvider.SetError(_txtValidity, string.Empty);
                        _validity = temp;
                        _btnOk.Enabled = true;
                    }
                    else
                    {
                        errorProvider.SetError(_txtValidity, PELTELOR.ElreVia.Redundancy.Properties.Resources.ErrorCertValidity);
                        _btnOk.Enabled = false;
                    }
                }
                else
                {
                    // Unparseable text loses its last character, and that assignment raises
                    // TextChanged again, so "12a" becomes "12", and "1a2" shrinks to "1", which
                    // then fails the range check.
                    if (_txtValidity.Text.Length > 0)
                    {
                        _txtValidity.Text = _txtValidity.Text.Remove(_txtValidity.Text.Length - 1);
                    }
                }
            }
        }
        private void _cbKeyLength_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_inReload == false)
            {
                uint temp;
                if (uint.TryParse(_cbKeyLength.SelectedItem as string, out temp))
                {
                    _keyLength = temp;
                }
            }
        }

		#endregion
	}
}
