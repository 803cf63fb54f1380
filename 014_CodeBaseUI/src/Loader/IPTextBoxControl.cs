namespace CodeBaseUI.Loader
{
    using System;

    using CodeBase.DeviceBinding;
    using CodeBase.Helper;
    using iptb;

    /// <summary>
    /// Store information about IPTextBox controls.
    /// </summary>
    internal class IPTextBoxControl : HandleControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IPTextBoxControl" /> class.
        /// </summary>
        /// <param name="loader">The loader.</param>
        /// <param name="propertyDescription">The property description.</param>
        /// <param name="control">The control.</param>
        /// <exception cref="System.ArgumentException">The default value defined in the Device Description cannot be converted to System.Net.IPAddress.</exception>
        public IPTextBoxControl(FormParameterLoader loader, PropertyDescription propertyDescription, IPTextBox control)
            : base(loader, propertyDescription, control)
        {
            // A default that is not an IP address is rejected at construction, so a bad device
            // description fails early.
            if (!TypeHelper.IsIPAddress(this.PropertyDescription.DefaultValue))
            {
                throw new ArgumentException("The default value defined in the Device Description cannot be converted to System.Net.IPAddress.");
            }

            // Starts from a blank address until Reload writes the bound value.
            this.IPControl.Text = "0.0.0.0";
            this.IPControl.ValueChanged += (s, e) => this.SaveValueFromControl();
        }

        /// <summary>
        /// Gets the concrete control.
        /// </summary>
        /// <value>The concrete control.</value>
        private IPTextBox IPControl => (IPTextBox)this.Control;

        /// <summary>
        /// Load the value of the parameter in the control.
        /// </summary>
        /// <param name="parameterValue">The value of the parameter.</param>
        protected override void LoadValueToControl(string parameterValue)
        {
            if (TypeHelper.IsIPAddress(parameterValue))
            {
                var parameterValueToIP = TypeHelper.ToIPAddress(parameterValue);

                // Text is assigned only when it differs, which keeps ValueChanged from firing when
                // nothing changed.
                if (this.IPControl.Text != parameterValueToIP)
                {
                    this.IPControl.Text = parameterValueToIP;
                }
            }
            else
            {
                // A stored value that is not an address clears the box instead of showing invalid
                // text.
                this.IPControl.Text = string.Empty;
            }
        }

        /// <summary>
        /// Gets the control value.
        /// </summary>
        /// <returns>The value of the control.</returns>
        protected override string GetControlValue()
        {
            // Converts the displayed address back into the binding's storage format.
            return TypeHelper.FromIPAddress(this.IPControl.Text);
        }
    }
}
