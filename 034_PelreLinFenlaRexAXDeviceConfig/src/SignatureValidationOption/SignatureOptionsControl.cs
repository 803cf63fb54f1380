using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using System;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AXDeviceConfig.SignatureValidationOption
{
    /// <summary>
    /// Options Control, which should be integrated in the options page.
    /// </summary>
    public partial class SignatureOptionsControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SignatureOptionsControl"/> class.
        /// </summary>
        public SignatureOptionsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the Checked Property in the OnLoad Method,
        /// because the control may be reused
        /// </summary> 
        protected override void OnLoad(EventArgs e)
        {
            // Raises Load before the box is set, so Load handlers see the earlier state.
            base.OnLoad(e);


            // Reads the stored setting each time Load fires, so an unsaved change from a previous
            // showing is replaced by the stored value.
            _checkBoxEnableSignatures.Checked = OptionsHelper.EnableSignatureValidation;
        }


        /// <summary>
        /// Saves the State of _checkBoxEnableSignatures in
        /// the Settings object
        /// </summary>
        public void Save()
        {
            // Only Save writes the box back to the stored setting.
            OptionsHelper.EnableSignatureValidation = _checkBoxEnableSignatures.Checked;
        }
    }
}
