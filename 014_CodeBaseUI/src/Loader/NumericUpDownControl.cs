/*
 * Binds a range-typed device property to a numeric up-down control for the shared loader. The
 * constructor converts the description's minimum, maximum and default to decimal through the
 * property's base type. It throws when the property is not a range type or any of these values
 * fails to convert. It then sets the control's limits, starting value and decimal places, and
 * sends each ValueChanged to the base class's save path. Loading widens the limits when a stored
 * value falls outside them, and reading returns the value as an invariant-culture string.
 */
namespace CodeBaseUI.Loader
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Forms;

    using CodeBase.DeviceBinding;
    using CodeBase.Helper;
    using NetExtensions;
    using UtilityUI.Controls;

    internal class NumericUpDownControl : HandleControl
    {
        /// <summary>
        /// Kept so that a stored value which cannot be converted falls back to the description's
        /// default in LoadValueToControl.
        /// </summary>
        private decimal _defaultValue;

        public NumericUpDownControl(FormParameterLoader loader, PropertyDescription propertyDescription, NumericUpDownExtended control)
            : base(loader, propertyDescription, control)
        {
            if (!propertyDescription.IsRangeType)
            {
                throw new InvalidOperationException("This isn't a property of range type.");
            }

            decimal minValue;
            var hasMinValue = TypeHelper.ConvertStringToDecimal(this.PropertyDescription.BaseType, this.PropertyDescription.MinValue, out minValue);
            if (!hasMinValue)
            {
                throw new ArgumentException("The minimum value defined in the Device Description cannot be converted to System.Decimal.");
            }

            decimal maxValue;
            var hasMaxValue = TypeHelper.ConvertStringToDecimal(this.PropertyDescription.BaseType, this.PropertyDescription.MaxValue, out maxValue);
            if (!hasMaxValue)
            {
                throw new ArgumentException("The maximum value defined in the Device Description cannot be converted to System.Decimal.");
            }

            var hasDefaultValue = TypeHelper.ConvertStringToDecimal(this.PropertyDescription.BaseType, this.PropertyDescription.DefaultValue, out this._defaultValue);
            if (!hasDefaultValue)
            {
                throw new ArgumentException("The default value defined in the Device Description cannot be converted to System.Decimal.");
            }

            var value = this.PropertyDescription.DefaultValue;
            var position = value.IndexOf(@".", StringComparison.OrdinalIgnoreCase);
            // Decimal places come from the digits after the first dot in the default text. For
            // example, "12.50" has the dot at index 2 and length 5, giving 5 - 2 - 1 = 2, while
            // "12" has no dot and gives 0.
            var decimalPlaces = position > -1 ? value.Length - position - 1 : 0;

            this.NumericControl.DecimalPlaces = decimalPlaces;
            this.NumericControl.Minimum = minValue;
            this.NumericControl.Maximum = maxValue;
            // Minimum and Maximum are assigned first, so the default is set against the final
            // range.
            this.NumericControl.Value = this._defaultValue;
            this.NumericControl.SetParameterName(this.PropertyDescription.VisibleName);
            this.NumericControl.ValueChanged += (s, e) => this.SaveValueFromControl();
            this.Control.KeyPress += this.OnKeyPress;
        }

        private NumericUpDownExtended NumericControl => (NumericUpDownExtended)this.Control;

        [SuppressMessage(
            "StyleCop.CSharp.SpacingRules",
            "SA1000:KeywordsMustBeSpacedCorrectly",
            Justification = "TODO: Fix and remove this when possible")]
        protected override void LoadValueToControl(string parameterValue)
        {
            decimal parameterValueDecimal;
            var hasNewValue = TypeHelper.ConvertStringToDecimal(this.PropertyDescription.BaseType, parameterValue, out parameterValueDecimal);

            if (hasNewValue)
            {
                if (this.NumericControl.Value != parameterValueDecimal)
                {
                    // The limits are widened instead of the value being clamped, so a stored value
                    // outside the described range still shows unchanged. For example, with a range
                    // of 0..100, a stored 150 raises Maximum to 150.
                    if (parameterValueDecimal < this.NumericControl.Minimum)
                    {
                        this.NumericControl.Minimum = parameterValueDecimal;
                    }

                    if (parameterValueDecimal > this.NumericControl.Maximum)
                    {
                        this.NumericControl.Maximum = parameterValueDecimal;
                    }

                    this.NumericControl.Value = parameterValueDecimal;
                }
            }
            else
            {
                // When the stored text cannot be converted, the control shows the default
                // converted in the constructor.
                this.NumericControl.Value = this._defaultValue;
            }
        }

        protected override string GetControlValue()
        {
            // Invariant culture gives a dot separator, which matches the invariant parsing in the
            // base class's ParameterValue setter.
            return this.NumericControl.Value.ToString(CultureInfo.InvariantCulture);
        }

        [SuppressMessage(
            "Microsoft.Globalization",
            "CA1307:SpecifyStringComparison",
            Justification = "TODO: Fix and remove this when possible.")]
        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // A typed comma is marked handled, so it never reaches the control as input.
            if (e.KeyChar.ToString(CultureInfo.InvariantCulture).Equals(","))
            {
                e.Handled = true;
            }
        }
    }
}
