/*
 * Validation rule for NumericUpDown1 bindings that never fails the binding it is attached to.
 * Instead, it clears and marks errors on the control's Value binding with Validation.ClearInvalid
 * and MarkInvalid. It uses the control's Validator when one is set, otherwise its own empty and
 * range check against MinValue and MaxValue.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.FenlaRex.ControlLib
{
    public class ValidateInternalRule : ValidationRule
    {
        /// <summary>
        /// Accepts everything; the checks happen in the overload that receives the binding
        /// expression.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return ValidationResult.ValidResult;
        }

        /// <summary>
        /// The old error on the Value binding is cleared before checking, so a value that is now
        /// valid drops it. The error is attributed to whichever rule produced the result.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo, BindingExpressionBase owner)
        {
            NumericUpDown1 control = (owner as BindingExpression)?.ResolvedSource as NumericUpDown1;

            BindingExpression thisBindingExpression = BindingOperations.GetBindingExpression(control, NumericUpDown1.ValueProperty);

            if (thisBindingExpression != null)
            {
                Validation.ClearInvalid(thisBindingExpression);
            }

            ValidationResult ret;
            if (control == null || control.Validator == null)
            {
                ret = Validate(value, control);
            }
            else
            {
                ret = control.Validator.Validate(value, cultureInfo, owner);
            }

            if (ret != null && !ret.IsValid && thisBindingExpression != null)
            {
                Validation.MarkInvalid(thisBindingExpression, new ValidationError(control?.Validator == null ?
                    this :
                    control.Validator, thisBindingExpression, ret.ErrorContent, null));
            }

            // Returning a valid result lets this binding go on updating; the error shows only on
            // the Value binding.
            return ValidationResult.ValidResult;
        }

        /// <summary>
        /// Null or empty text gives the empty-value message. Text that is not a long, or a value
        /// outside MinValue..MaxValue, gives the range message filled with min and max. With min 1
        /// and max 10, "0" and "x" both get the range message.
        /// </summary>
        protected ValidationResult Validate(object value, NumericUpDown1 control)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return new ValidationResult(false, Resources.VALUE_SHOULD_NOT_BE_EMPTY);
            }

            long minValue = control.MinValue;
            long maxValue = control.MaxValue;
            if (!long.TryParse(value.ToString(), out long lValue))
            {
                return new ValidationResult(false, string.Format(Resources.VALUE_SCOPE, minValue, maxValue));
            }

            if (lValue < minValue || lValue > maxValue)
            {
                return new ValidationResult(false, string.Format(Resources.VALUE_SCOPE, minValue, maxValue));
            }
            return ValidationResult.ValidResult;
        }
    }
}
