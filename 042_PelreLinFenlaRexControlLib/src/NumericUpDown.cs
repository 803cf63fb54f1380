/*
 * Implements a templated integer spin box: up and down repeat buttons step Value by Increment, and
 * a text box edits it directly. Key presses, typed text and pasted text are filtered so the text
 * can only become an optional leading negative sign followed by digits that parse as Int64. Every
 * parse of the text writes Value, whose change callback raises ValueChanged. MinValue and MaxValue
 * are enforced by the buttons, but for typed values only when the text box loses focus.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PelreLin.FenlaRex.ControlLib.Automation;

namespace PelreLin.FenlaRex.ControlLib
{
    public class NumericUpDown : Control
    {
        private RepeatButton _UpButton;
        private RepeatButton _DownButton;
        private TextBox _textBox;
        private readonly int START_INDEX = 0;

        /// <summary>
        /// Upper bound used by the step buttons, by clamping on focus loss and by the check on
        /// deleting a negative sign; defaults to Int64.MaxValue.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(Int64), typeof(NumericUpDown), new UIPropertyMetadata(Int64.MaxValue, null));

        public Int64 MaxValue
        {
            get
            {
                return (Int64)GetValue(MaxValueProperty);
            }
            set
            {
                SetValue(MaxValueProperty, value);
            }
        }

        /// <summary>
        /// Lower bound; when it is zero or more, ValidateFullText refuses any text containing a
        /// negative sign.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(Int64), typeof(NumericUpDown), new UIPropertyMetadata(Int64.MinValue, null));

        public Int64 MinValue
        {
            get
            {
                return (Int64)GetValue(MinValueProperty);
            }
            set
            {
                SetValue(MinValueProperty, value);
            }
        }

        // This value stores the CLR event handlers
        public event EventHandler<DependencyPropertyChangedEventArgs> ValueChanged;

        private void RaiseValueChangedEvent(DependencyPropertyChangedEventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Step size; while it is null, the up and down buttons do nothing.
        /// </summary>
        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register("Increment", typeof(Int64?), typeof(NumericUpDown), new UIPropertyMetadata(null, null));

        public Int64? Increment
        {
            get
            {
                return (Int64?)GetValue(IncrementProperty);
            }
            set
            {
                SetValue(IncrementProperty, value);
            }
        }

        private readonly int NEGATIVE_FIRST_DIGIT_INDEX = 1;
        private readonly int NEGATIVE_SIGN_LENGTH = 1;
        public NumericUpDown()
        {
            // Registered on the control itself, so a paste into the template's text box reaches
            // defaultTextBoxPasting as the routed event travels up.
            DataObject.AddPastingHandler(this, defaultTextBoxPasting);
        }

        // Pasted text is only accepted in the same format as it is passed.
        private void defaultTextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            // Non-text clipboard data is always cancelled; text is kept only if the text box
            // content after the paste would still pass ValidateFullText.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var data = (string)e.DataObject.GetData(typeof(string));

                if (!ValidateFullText(((NumericUpDown)sender)._textBox, data))
                {
                    e.CancelCommand();
                    return;
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must supply parts with these names and types; otherwise the casts yield
            // null and the subscriptions below throw.
            _UpButton = Template.FindName("PART_ButtonUp", this) as RepeatButton;
            _DownButton = Template.FindName("PART_ButtonDown", this) as RepeatButton;
            _textBox = Template.FindName("PART_TextBox", this) as TextBox;

            InputMethod.SetIsInputMethodEnabled(_textBox, false);

            _UpButton.Click += new RoutedEventHandler(BTUp_Click);
            _DownButton.Click += new RoutedEventHandler(BTDown_Click);
            _textBox.PreviewKeyDown += new KeyEventHandler(TBPreviewKeyDown);
            _textBox.PreviewTextInput += new TextCompositionEventHandler(TBPreviewTextInput);
            _textBox.TextChanged += new TextChangedEventHandler(TBTextChanged);
            _textBox.LostFocus += new RoutedEventHandler(LostFocusHandler);
        }

        private void TBPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Stops Backspace or Delete from removing a leading negative sign when the remaining
            // digits would exceed MaxValue. For example, with MaxValue 50 and text "-80",
            // Backspace with the caret just after the sign would leave 80, so the key is marked
            // handled and nothing is deleted.
            if ((e.Key == Key.Back
                 && (((TextBox)sender).SelectionStart == NEGATIVE_FIRST_DIGIT_INDEX
                     || (((TextBox)sender).SelectionStart == START_INDEX && ((TextBox)sender).SelectionLength == NEGATIVE_SIGN_LENGTH))
                 && (((TextBox)sender).Text.StartsWith(NumberFormatInfo.CurrentInfo.NegativeSign))) ||

                (e.Key == Key.Delete
                 && (((TextBox)sender).SelectionStart == START_INDEX
                     || (((TextBox)sender).SelectionStart == START_INDEX && ((TextBox)sender).SelectionLength == NEGATIVE_SIGN_LENGTH))
                 && (((TextBox)sender).Text.StartsWith(NumberFormatInfo.CurrentInfo.NegativeSign))))
            {
                // We want to make sure we cannot go outside the range by deleting the - sign from the text
                if (Int64.TryParse(((TextBox)sender).Text.TrimStart(NumberFormatInfo.CurrentInfo.NegativeSign.ToCharArray()), out var deleteValue)
                    && deleteValue > MaxValue)
                {
                    e.Handled = true;
                }
            }
        }

        protected virtual void TBTextChanged(object sender, TextChangedEventArgs e)
        {
            // Text that parses is written to Value, and equal values are skipped so ValueChanged
            // is not raised for nothing. Empty text sets Value to null. Other text that does not
            // parse, such as a lone negative sign, leaves Value unchanged.
            if (Int64.TryParse(((TextBox)sender).Text, out var result))
            {
                if (Value != result)
                {
                    Value = result;
                }
            }
            else
            {
                if (String.IsNullOrEmpty(((TextBox)sender).Text) && Value != null)
                {
                    Value = null;
                }
            }
        }

        private void TBPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The typed characters are checked on their own first, then the full text they would
            // produce; either failure marks the input handled so it never reaches the text box.
            e.Handled = !ValidateInputText((TextBox)e.OriginalSource, e);

            if (!e.Handled)
            {
                e.Handled = !ValidateFullText((TextBox)e.OriginalSource, e.Text);
            }
            base.OnPreviewTextInput(e);
        }

        protected virtual void LostFocusHandler(object sender, RoutedEventArgs e)
        {
            // Typed values are not range-checked while editing; leaving the field clamps them, so
            // with MaxValue 100 a typed 250 becomes 100 here.
            if (Value == null)
            {
                return;
            }

            if (Value > MaxValue)
            {
                Value = MaxValue;
            }
            else if (Value < MinValue)
            {
                Value = MinValue;
            }
        }

        protected virtual void BTUp_Click(object sender, RoutedEventArgs e)
        {
            if (Value == null || Increment == null)
            {
                return;
            }

            // Steps up without passing MaxValue: Value 95, Increment 10 and MaxValue 100 give 105,
            // so Value is set to 100 instead.
            if (Value + Increment <= MaxValue)
            {
                Value += Increment;
            }
            else
            {
                Value = MaxValue;
            }
        }

        protected virtual void BTDown_Click(object sender, RoutedEventArgs e)
        {
            if (Value == null || Increment == null)
            {
                return;
            }

            // Mirrors the up button, stopping at MinValue instead of going below it.
            if (Value - Increment >= MinValue)
            {
                Value -= Increment;
            }
            else
            {
                Value = MinValue;
            }
        }

        private bool ValidateInputText(TextBox textBox, TextCompositionEventArgs e)
        {
            // A negative sign typed at position 0 into text that has none is allowed; any other
            // input must be all digits, and empty input passes because the loop never runs.
            Boolean validData = true;

            // Add support for '-' - It is only valid at first position
            if (e.Text == NumberFormatInfo.CurrentInfo.NegativeSign && textBox.SelectionStart == 0 && !textBox.Text.Contains(NumberFormatInfo.CurrentInfo.NegativeSign))
            {
                return validData;
            }

            // Validate all characters are digits
            for (int i = 0, n = e.Text.Length; i < n; ++i)
            {
                var ch = e.Text[i];
                validData &= Char.IsDigit(ch);
            }
            return validData;
        }

        private bool ValidateFullText(TextBox textBox, String text)
        {
            // Builds the text as it would be after the input replaces the selection; for example,
            // text "12" with the caret at 1 and input "3" gives "132".
            string fulltext = textBox.SelectionLength > 0 ?
                textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, text) :
                textBox.Text.Insert(textBox.SelectionStart, text);

            // Check for minus value
            if (MinValue >= 0 && fulltext.Contains(NumberFormatInfo.CurrentInfo.NegativeSign))
            {
                return false;
            }
            else if (fulltext == NumberFormatInfo.CurrentInfo.NegativeSign && textBox.SelectionStart == 0 && !textBox.Text.Contains(NumberFormatInfo.CurrentInfo.NegativeSign))
            {
                // A lone negative sign is accepted as an unfinished entry even though it does not
                // parse.
                return true;
            }

            // Parse text to number
            if (!Int64.TryParse(fulltext, out var parsedTextValue))
            {
                // Anything that does not parse as Int64 is rejected, including digit strings too
                // large for it.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Null means no value; the change callback passes every change, whether from typing, the
        /// buttons or a binding, on to ValueChanged.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
            "Value",
            typeof(Int64?),
            typeof(NumericUpDown),
            new UIPropertyMetadata(null, (o, e) => ((NumericUpDown)o).RaiseValueChangedEvent(e)));

        public Int64? Value
        {
            get
            {
                return (Int64?)GetValue(ValueProperty);
            }
            set
            {
                // SetCurrentValue changes the value without replacing a binding on Value, so
                // updates from typing and the buttons keep that binding in place.
                SetCurrentValue(ValueProperty, value);
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new NumericUpDownAutomationPeer(this);
        }
    }
}
