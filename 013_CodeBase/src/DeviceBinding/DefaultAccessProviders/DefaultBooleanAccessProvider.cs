/*
 * Converts a boolean property to and from a device data element's text, keeping whichever notation
 * the element already holds. Each method first reads the element's current text. If that text
 * parses as an integer, the element is treated as numeric and written as "1" or "0". Otherwise it
 * is written as invariant "True"/"False" text, with the casing chosen from the stored text.
 */
using System;
using System.Globalization;
using CodeBase.Extensions;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    internal class DefaultBooleanAccessProvider : IValueAccessProvider
    {
        public string FormatValue(
            object value)
        {
            // Booleans have no element-independent text here, because the notation depends on the
            // element's current value.
            return string.Empty;
        }

        public string FormatValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            // The stored text, not the new value, decides the notation.
            string valueText = deviceEditor.GetDataElementValue(paramRef);

            int bitMask;
            if (int.TryParse(valueText, out bitMask))
            {
                // Any integer text counts as numeric, e.g. "0", "1" or "5", but the result is only
                // ever "1" or "0".
                return Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? "1" : "0";
            }

            string formattedValue = Convert.ToBoolean(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            string falseString = false.ToString(CultureInfo.InvariantCulture);
            string trueString = true.ToString(CultureInfo.InvariantCulture);
            // Stored text that exactly matches "True" or "False" keeps that casing. Anything else,
            // including "true" or empty text, gives "TRUE" or "FALSE".
            return string.Equals(valueText, falseString, StringComparison.Ordinal) || string.Equals(valueText, trueString, StringComparison.Ordinal)
                       ? formattedValue
                       : formattedValue.ToUpperInvariant();
        }

        public object GetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef)
        {
            string valueText = deviceEditor.GetDataElementValue(paramRef);

            int bitMask;
            if (int.TryParse(valueText, out bitMask))
            {
                // Any non-zero integer reads as true, so "2" gives true.
                return bitMask != 0;
            }

            // Null or empty text reads as false. Other text goes to bool.Parse, which ignores case
            // and throws FormatException for anything other than true or false.
            return string.IsNullOrEmpty(valueText) ? false : bool.Parse(valueText);
        }

        public void SetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            string valueText = deviceEditor.GetDataElementValue(paramRef);

            int bitMask;
            if (int.TryParse(valueText, out bitMask))
            {
                // This follows the same notation rule as the three-argument FormatValue and writes
                // the result straight back to the element.
                if (Convert.ToBoolean(value, CultureInfo.InvariantCulture))
                {
                    deviceEditor.SetDataElementValue("1", paramRef);
                }
                else
                {
                    deviceEditor.SetDataElementValue("0", paramRef);
                }

                return;
            }

            string formattedValue = Convert.ToBoolean(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            string falseString = false.ToString(CultureInfo.InvariantCulture);
            string trueString = true.ToString(CultureInfo.InvariantCulture);
            if (string.Equals(valueText, falseString, StringComparison.Ordinal) || string.Equals(valueText, trueString, StringComparison.Ordinal))
            {
                deviceEditor.SetDataElementValue(formattedValue, paramRef);
            }
            else
            {
                deviceEditor.SetDataElementValue(formattedValue.ToUpperInvariant(), paramRef);
            }
        }
    }
}
