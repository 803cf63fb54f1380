/*
 * Moves string properties between an object and element text. For elements whose base type is
 * STRING (compared case-insensitively), values are stored wrapped in single quotes. GetValue
 * strips one surrounding pair of quotes again for such elements. Other base types pass the text
 * through unchanged. The element-aware FormatValue overload yields an empty string.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using CodeBase.Extensions;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    internal class DefaultStringAccessProvider : IValueAccessProvider
    {
        public string FormatValue(
            object value)
        {
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string FormatValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            return string.Empty;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo",
            Justification = "TODO: Fix and remove this when possible.")]
        public object GetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef)
        {
            var valueText = deviceEditor.GetDataElementValue(paramRef);

            // Quotes are only handled for STRING elements with non-empty text; everything else is
            // returned exactly as stored.
            if ((deviceEditor.GetDataElementBaseType(paramRef).ToUpper() == "STRING") && !string.IsNullOrEmpty(valueText.ToString()))
            {
                int valueLength = valueText.Length;
                // A single character such as "'" is left as is, because it cannot be both the
                // opening and the closing quote.
                bool isMultipleCharacters = valueLength > 1;
                if (isMultipleCharacters)
                {
                    bool startsWithSingleQuote = valueText[0] == '\'';
                    bool endsWithSingleQuote = valueText[valueLength - 1] == '\'';
                    if (startsWithSingleQuote && endsWithSingleQuote)
                    {
                        // Exactly one outer pair is removed, so "'abc'" gives "abc" and "''" gives
                        // an empty string.
                        valueText = valueText.Substring(1, valueLength - 2);
                    }
                }
            }

            return valueText;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo",
            Justification = "TODO: Fix and remove this when possible.")]
        public void SetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            // Empty values are not quoted, so an empty string stays empty instead of becoming
            // "''".
            if ((deviceEditor.GetDataElementBaseType(paramRef).ToUpper() == "STRING") && !string.IsNullOrEmpty(value.ToString()))
            {
                // For example, "abc" is stored as "'abc'".
                value = "'" + value + "'";
            }

            var valueToString = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(valueToString, paramRef);
        }
    }
}
