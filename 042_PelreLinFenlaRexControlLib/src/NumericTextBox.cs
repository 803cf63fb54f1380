/*
 * TextBox that only takes numbers. Typed text passes a per-chunk check and then ValidateFullText,
 * which tests the text the box would hold after the change; pasted strings get only the whole-text
 * check, and pastes of non-text data are cancelled. Precision and Scale limit integer and fraction
 * digits as traced in ValidateFullText, and when IsDecimalPlaces is set, losing focus reformats a
 * parseable value to Scale fixed decimals.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.FenlaRex.ControlLib
{
    public class NumericTextBox : TextBox
    {
        /// <summary>
        /// Defaults to false here, so decimals must be switched on explicitly.
        /// </summary>
        public static readonly DependencyProperty IsDecimalAllowedProperty = DependencyProperty.Register("IsDecimalAllowed", typeof(bool), typeof(NumericTextBox), new PropertyMetadata(default(bool)));
        public static readonly DependencyProperty PrecisionProperty = DependencyProperty.Register("Precision", typeof(int), typeof(NumericTextBox), new PropertyMetadata(default(int)));
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(int), typeof(NumericTextBox), new PropertyMetadata(default(int)));
        public static readonly DependencyProperty IsDecimalPlacesProperty = DependencyProperty.Register("IsDecimalPlaces", typeof(bool), typeof(NumericTextBox), new PropertyMetadata(default(bool)));

        public bool IsDecimalAllowed
        {
            get => (bool)GetValue(IsDecimalAllowedProperty);
            set => SetValue(IsDecimalAllowedProperty, value);
        }

        /// <summary>
        /// 精度
        /// </summary>
        public int Precision
        {
            get => (int)GetValue(PrecisionProperty);
            set => SetValue(PrecisionProperty, value);
        }

        /// <summary>
        /// 小数
        /// </summary>
        public int Scale
        {
            get => (int)GetValue(ScaleProperty);
            set => SetValue(ScaleProperty, value);
        }
        public bool IsDecimalPlaces
        {
            get => (bool)GetValue(IsDecimalPlacesProperty);
            set => SetValue(IsDecimalPlacesProperty, value);
        }

        public NumericTextBox()
        {
            // Paste event handling.
            DataObject.AddPastingHandler(this, defaultTextBoxPasting);
        }

        /// <summary>
        /// Cancelling the command drops the whole paste; a pasted string is merged with the current
        /// selection just as typed text is.
        /// </summary>
        private void defaultTextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string clipboard = (string)e.DataObject.GetData(typeof(string));
                if (!ValidateFullText(sender as TextBox, clipboard))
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
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Space is marked handled at key-down, so it never reaches the text; base handling
            // still runs.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            e.Handled = !ValidateInputText(e.Text);
            if (!e.Handled)
            {
                e.Handled = !ValidateFullText(e.OriginalSource as TextBox, e.Text);
            }
            base.OnPreviewTextInput(e);
        }

        private bool ValidateInputText(string str)
        {
            bool isValid = true;
            // Either sign is accepted on its own, unlike GridViewNumbericTextCell which accepts
            // only the negative one and only when CanNegative is set.
            if (str == NumberFormatInfo.CurrentInfo.NegativeSign || str == NumberFormatInfo.CurrentInfo.PositiveSign)
                return isValid;
            if (IsDecimalAllowed && str == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                return isValid;

            int l = str.Length;
            for (int i = 0; i < l; i++)
            {
                char ch = str[i];
                isValid &= Char.IsDigit(ch);
            }
            return isValid;
        }
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            if(IsDecimalPlaces && double.TryParse(this.Text, out double value))
            {
                // For example, with Scale 2, "3.1" becomes "3.10" and "3.146" rounds to "3.15";
                // text that doesn't parse in the current culture is left as is.
                string decimalValue = value.ToString(string.Format("f{0}", Scale));
                this.Text = decimalValue;
            }

            base.OnLostFocus(e);
        }
        private bool ValidateFullText(TextBox textBox, string text)
        {
            string fullText = textBox.SelectionLength > 0
                   ? textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, text)
                   : textBox.Text.Insert(textBox.SelectionStart, text);

            // At most one sign character may appear anywhere in the text.
            if (fullText.Count(c => c == NumberFormatInfo.CurrentInfo.NegativeSign[0] || c == NumberFormatInfo.CurrentInfo.PositiveSign[0]) > 1)
                return false;

            // Leading signs are dropped; a lone sign leaves nothing and passes.
            string trimedText = fullText.TrimStart(NumberFormatInfo.CurrentInfo.NegativeSign[0], NumberFormatInfo.CurrentInfo.PositiveSign[0]);
            if (trimedText.Length == 0)
                return true;

            int intLen = 0;
            int decimalDiglitLen = 0;

            if (IsDecimalAllowed)
            {
                if (trimedText.Count(c => c == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0]) > 1)
                    return false;
                double result;
                var numberStyles = (IsDecimalAllowed ? NumberStyles.Number : NumberStyles.Integer);
                if (!double.TryParse(trimedText, numberStyles, CultureInfo.InvariantCulture, out result))
                    return false;

                // Fraction digits are capped at Scale, or at Precision when Precision is set and
                // smaller; decimalDiglitLen then holds the integer-digit cap, Precision minus
                // that. With Precision 5 and Scale 2, "123.45" passes, "1.234" fails on fractions
                // and "1234" fails on integers.
                int maxDecimalDiglitLen = Precision != 0 && Scale > Precision ? Precision : Scale;
                decimalDiglitLen = Precision - maxDecimalDiglitLen;

                var idx = trimedText.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                // Without a separator all of the trimmed text counts as integer digits.
                if (idx == -1)
                {
                    intLen = trimedText.Length;
                }
                else
                {
                    var len = trimedText.Length - idx - 1;
                    if (len > maxDecimalDiglitLen)
                        return false;
                    intLen = idx;
                }
            }
            else
            {
                // Integer mode rejects any separator or non-digit and caps integer digits at
                // Precision.
                if (trimedText.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator) != -1 || !trimedText.All(Char.IsDigit))
                    return false;
                intLen = trimedText.Length;
                decimalDiglitLen = Precision;
            }
            // A cap of 0 or less, as with Precision 0 or Precision no larger than Scale, means no
            // integer limit.
            if (decimalDiglitLen > 0 && intLen > decimalDiglitLen)
                return false;
            return true;
        }
    }
}
