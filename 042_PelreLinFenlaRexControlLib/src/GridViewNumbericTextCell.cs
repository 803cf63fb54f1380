/*
 * Restricts a GridViewTextCell to numeric input. Each typed chunk is first checked alone by
 * IsValidNumbericString, then the text it would produce is checked by ValidateText, and the
 * keystroke is dropped if either check fails. CanNegative and IsDecimalAllowed default to true,
 * and Precision, defaulting to 0, caps the digits after the decimal separator.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.FenlaRex.ControlLib
{
    public class GridViewNumbericTextCell : GridViewTextCell
    {
        /// <summary>
        /// Defaults true, so negative input is allowed unless turned off.
        /// </summary>
        public static readonly DependencyProperty CanNegativeProperty = DependencyProperty.Register("CanNegative", typeof(bool), typeof(GridViewNumbericTextCell), new PropertyMetadata(true));
        
        public static readonly DependencyProperty IsDecimalAllowedProperty = DependencyProperty.Register("IsDecimalAllowed", typeof(bool), typeof(GridViewNumbericTextCell), new PropertyMetadata(true));

        public static readonly DependencyProperty PrecisionProperty = DependencyProperty.Register("Precision", typeof(int), typeof(GridViewNumbericTextCell), new PropertyMetadata(0));

        /// <summary>是否允许输入'-'符号/// 
        /// </summary>
        /// 
        public bool CanNegative
        {
            get
            {
                return (bool)GetValue(CanNegativeProperty);
            }
            set
            {
                SetValue(CanNegativeProperty, value);
            }
        }

        /// <summary>是否允许输入小数点（'.'符号)/// 
        /// </summary>
        /// 
        public bool IsDecimalAllowed
        {
            get
            {
                return (bool)GetValue(IsDecimalAllowedProperty);
            }
            set
            {
                SetValue(IsDecimalAllowedProperty, value);
            }
        }

        public int Precision
        {
            get
            {
                return (int)GetValue(PrecisionProperty);
            }
            set
            {
                SetValue(PrecisionProperty, value);
            }
        }

        /// <summary>
        /// Builds the text as it would look after input: typed text replaces any selection, e.g.
        /// "12" with "2" selected and "5" typed becomes "15".
        /// </summary>
        protected override void OnTextBoxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsValidNumbericString(e.Text);
            if (!e.Handled)
            {
                string fullText = textbox.SelectionLength > 0
                  ? textbox.Text.Remove(textbox.SelectionStart, textbox.SelectionLength).Insert(textbox.SelectionStart, e.Text)
                  : textbox.Text.Insert(textbox.SelectionStart, e.Text);

                e.Handled = !ValidateText(fullText);
            }
        }

        /// <summary>
        /// Accepts a lone negative sign only when CanNegative, a lone decimal separator only when IsDecimalAllowed, or digits
        /// only. A plus sign fails here, and an empty string passes.
        /// </summary>
        protected bool IsValidNumbericString(string str)
        {
            bool isValid = true;
            if (CanNegative && str == NumberFormatInfo.CurrentInfo.NegativeSign)
                return isValid;
            if (IsDecimalAllowed && str == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator)
                return isValid;

            int l = str.Length;
            for (int i = 0; i < l; i++)
            {
                char ch = str[i];
                isValid &= char.IsDigit(ch);
            }
            return isValid;
        }

        /// <summary>
        /// A sign character may appear at most once in the whole text, counting both negative and
        /// positive signs.
        /// </summary>
        protected override bool ValidateText(string text)
        {
            if (text.Count(c => c == NumberFormatInfo.CurrentInfo.NegativeSign[0] || c == NumberFormatInfo.CurrentInfo.PositiveSign[0]) > 1)
                return false;

            // Leading signs are stripped, so a lone "-" is empty and passes.
            string trimedText = text.TrimStart(NumberFormatInfo.CurrentInfo.NegativeSign[0], NumberFormatInfo.CurrentInfo.PositiveSign[0]);
            if (trimedText.Length == 0)
                return true;

            // Without decimals nothing more is checked here; the per-chunk check already allowed
            // digits only.
            if (IsDecimalAllowed)
            {
                if (trimedText.Count(c => c == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0]) > 1)
                    return false;
                double result;
                var numberStyles = (IsDecimalAllowed ? NumberStyles.Number : NumberStyles.Integer);
                // The parse uses the invariant culture and only tests that the text is a number;
                // the parsed value is discarded.
                if (!double.TryParse(trimedText, numberStyles, CultureInfo.InvariantCulture, out result))
                    return false;
                // With Precision 2, "3.14" passes but "3.141" has 3 digits after the separator and
                // fails; under the default Precision 0, "1." passes and "1.5" fails. Text without
                // a separator skips this limit.
                var idx = trimedText.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                var len = trimedText.Length - idx - 1;
                if (idx != -1 && len > Precision)
                    return false;
            }
            return true;
        }
    }
}
