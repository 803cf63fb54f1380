namespace CodeBaseUI.Loader
{
    using CodeBase.DeviceBinding;
    using CodeBaseUI.Controls;

    /// <summary>
    /// Store information about mapping variables.
    /// </summary>
    internal class MappingVariableControl : HandleControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MappingVariableControl"/> class.
        /// </summary>
        /// <param name="loader">The loader.</param>
        /// <param name="propertyDescription">The property description.</param>
        /// <param name="control">The loadable control.</param>
        public MappingVariableControl(FormParameterLoader loader, PropertyDescription propertyDescription, SingleLineMappingVariableControl control)
            : base(loader, propertyDescription, control)
        {
            this.MappingVariable.ValueChanged += (s, e) => this.SaveValueFromControl();
        }

        /// <summary>
        /// Gets the mapping variable control.
        /// </summary>
        /// <value>The mapping variable control.</value>
        private SingleLineMappingVariableControl MappingVariable => (SingleLineMappingVariableControl)this.Control;

        /// <summary>
        /// Load the value of the parameter in the control.
        /// </summary>
        /// <param name="parameterValue">The value of the parameter.</param>
        protected override void LoadValueToControl(string parameterValue)
        {
            // Text is assigned only when it differs, which avoids a needless ValueChanged and a
            // write-back.
            if (this.MappingVariable.Text != parameterValue)
            {
                this.MappingVariable.Text = parameterValue;
            }
        }

        /// <summary>
        /// Gets the control value.
        /// </summary>
        /// <returns>The value of the control.</returns>
        protected override string GetControlValue()
        {
            return this.MappingVariable.Text;
        }
    }
}
