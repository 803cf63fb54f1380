/*
 * Keeps a nullable long, ControlValue, as a working copy next to the base control's Value. Typing
 * and the up/down buttons change ControlValue. Value is written from it on a button click, and on
 * lost focus when it is within MinValue..MaxValue. Changes to Value flow back into ControlValue
 * through a handler hooked up in OnApplyTemplate, but only when the new value parses as a long and
 * lies in range. Every change of ControlValue raises ControlValueChanged through the property's
 * metadata callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.ControlLib
{
    public class NumericUpDown1 : NumericUpDown
    {
        #region Public properties

        public long? ControlValue
        {
            get => (long?)GetValue(ControlValueProperty);
            // SetCurrentValue changes the value without replacing a binding or style setter that
            // targets ControlValue.
            set => SetCurrentValue(ControlValueProperty, value);
        }

        #endregion Public properties

        #region public events

        /// <summary>
        /// Fires whenever the effective ControlValue changes, including changes that come through a
        /// binding.
        /// </summary>
        public event EventHandler<DependencyPropertyChangedEventArgs> ControlValueChanged;

        #endregion public events

        #region protected methods

        private void RaiseControlValueChangedEvent(DependencyPropertyChangedEventArgs e)
        {
            ControlValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Mirrors the base Value into ControlValue. Null, text that is not a whole number,
        /// out-of-range values and equal values are ignored. For example, with MaxValue 100, a
        /// Value of 150 leaves ControlValue as it was.
        /// </summary>
        private void ValueChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
            {
                return;
            }

            if (!long.TryParse(e.NewValue.ToString(), out long val))
            {
                return;
            }

            if (val > MaxValue || val < MinValue)
            {
                return;
            }
            // Skipping an equal value avoids a redundant write.
            if (val == ControlValue)
            {
                return;
            }
            ControlValue = val;
        }

        /// <summary>
        /// Optional custom rule; when set, ValidateInternalRule uses it instead of its own range
        /// check.
        /// </summary>
        public ValidationRule Validator
        {
            get => (ValidationRule)GetValue(ValidatorProperty);
            set => SetValue(ValidatorProperty, value);
        }
        #endregion protected methods
        public static readonly DependencyProperty ControlValueProperty =
            DependencyProperty.Register("ControlValue",
            typeof(long?),
            typeof(NumericUpDown1),
            new UIPropertyMetadata(null, (o, e) =>
            {
                ((NumericUpDown1)o).RaiseControlValueChangedEvent(e);
            }));

        public static readonly DependencyProperty ValidatorProperty = DependencyProperty.Register("Validator", typeof(ValidationRule), typeof(NumericUpDown1), new UIPropertyMetadata(null));

        /// <summary>
        /// Removing the handler before adding it keeps a single subscription when the template is
        /// applied more than once.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            ValueChanged -= ValueChangedEventHandler;
            ValueChanged += ValueChangedEventHandler;
        }

        /// <summary>
        /// Any text that parses as a long updates ControlValue, even when it is out of range; Value
        /// is not touched here. Empty text clears ControlValue to null. Other text, such as "12a",
        /// leaves ControlValue unchanged.
        /// </summary>
        protected override void TBTextChanged(object sender, TextChangedEventArgs e)
        {
            if (long.TryParse(((TextBox)sender).Text, out long val))
            {
                if (ControlValue != val)
                {
                    ControlValue = val;
                }
            }
            else if (string.IsNullOrEmpty(((TextBox)sender).Text))
            {
                if (ControlValue.HasValue)
                {
                    ControlValue = null;
                }
            }
        }

        /// <summary>
        /// Clamps ControlValue into MinValue..MaxValue; a null value is left as it is.
        /// </summary>
        private void AdjustValue()
        {
            if (ControlValue == null)
            {
                return;
            }

            if (ControlValue > MaxValue)
            {
                ControlValue = MaxValue;
                return;
            }

            if (ControlValue < MinValue)
            {
                ControlValue = MinValue;
            }
        }

        /// <summary>
        /// Commits ControlValue to Value only when it is non-null and in range; otherwise the typed
        /// value stays only in ControlValue.
        /// </summary>
        protected override void LostFocusHandler(object sender, RoutedEventArgs e)
        {
            if (ControlValue == null)
            {
                return;
            }

            if (ControlValue > MaxValue || ControlValue < MinValue)
            {
                return;
            }
            Value = ControlValue;
        }

        /// <summary>
        /// Clamps first, then adds Increment, capping at MaxValue. With Min 0, Max 10 and Increment
        /// 3: 12 is clamped to 10 and stays 10; 8 becomes 10; 5 becomes 8.
        /// </summary>
        protected override void BTUp_Click(object sender, RoutedEventArgs e)
        {
            if (ControlValue == null || Increment == null)
            {
                return;
            }

            AdjustValue();
            if ((ControlValue + Increment) <= MaxValue)
            {
                ControlValue += Increment;
            }
            else
            {
                ControlValue = MaxValue;
            }
            Value = ControlValue;
        }

        /// <summary>
        /// Mirror of the up button, flooring at MinValue. With Min 0 and Increment 3, 2 becomes 0
        /// and 7 becomes 4.
        /// </summary>
        protected override void BTDown_Click(object sender, RoutedEventArgs e)
        {
            if (ControlValue == null || Increment == null)
            {
                return;
            }

            AdjustValue();
            if ((ControlValue - Increment) >= MinValue)
            {
                ControlValue -= Increment;
            }
            else
            {
                ControlValue = MinValue;
            }
            Value = ControlValue;
        }
    }
}
