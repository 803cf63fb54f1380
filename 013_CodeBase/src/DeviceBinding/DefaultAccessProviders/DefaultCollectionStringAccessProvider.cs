/*
 * Stores a list of strings in one data element as text shaped like ['a', 'b']. The number of items
 * is capped at an array size that CommonCode.GetArraySize derives from the element's base type.
 * FormatValue builds that text and SetValue builds the same text and writes it. GetValue reverses
 * the format with a regular expression and a split. The object-only FormatValue yields an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CodeBase.Extensions;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    internal class DefaultCollectionStringAccessProvider : IValueAccessProvider
    {
        public string FormatValue(
            object value)
        {
            return string.Empty;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            Justification = "TODO: Fix and remove this when possible.")]
        public string FormatValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            IEnumerable<string> values = value as IEnumerable<string>;
            if (values == null)
            {
                // A value that is not a sequence of strings formats as empty text.
                return string.Empty;
            }

            var arrayLength = values.Count();
            var convertedValueBuilder = new StringBuilder();
            int dependentArraySize = CommonCode.GetArraySize(deviceEditor.GetDataElementBaseType(paramRef));
            // This takes the smaller of the item count and the element's array size. For example,
            // 3 items with a size of 2 gives 2.
            var actualParamArraySize = ((arrayLength > dependentArraySize) ? dependentArraySize : arrayLength);
            // With zero items, or an array size of 0, no brackets are added and the result is an
            // empty string.
            if (actualParamArraySize > 0)
            {
                convertedValueBuilder.Append("[");
                for (int i = 0; i < actualParamArraySize; i++)
                {
                    // Items are quoted as given, so {"a","b","c"} with a size of 2 gives "['a',
                    // 'b']".
                    convertedValueBuilder.AppendFormat("'{0}'", values.ElementAt(i));
                    if (i + 1 < actualParamArraySize)
                    {
                        convertedValueBuilder.Append(", ");
                    }
                }

                convertedValueBuilder.Append("]");
            }

            return Convert.ToString(convertedValueBuilder, CultureInfo.InvariantCulture);
        }

        public object GetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef)
        {
            string propertyValue = deviceEditor.GetDataElementValue(paramRef);
            // Captures everything between the leading [' and the trailing '], so "['a', 'b']"
            // yields the group text a', 'b.
            var parser = new Regex(@"^\['(?<Items>.*)'\]$", RegexOptions.IgnoreCase);
            Match match = parser.Match(propertyValue);
            // Text without the bracket-and-quote shape gives an empty capture.
            string result = ((match.Length > 0) ? match.Groups["Items"].ToString() : string.Empty);
            // Splitting on ', ' gives {"a","b"} for the example above. An empty capture yields a
            // one-element array holding an empty string, not an empty array.
            return Regex.Split(result, @"', '");
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            Justification = "TODO: Fix and remove this when possible.")]
        public void SetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            IEnumerable<string> values = value as IEnumerable<string>;
            if (values == null)
            {
                // A value that is not a sequence of strings leaves the element unchanged.
                return;
            }

            var arrayLength = values.Count();
            var convertedValueBuilder = new StringBuilder();
            int dependentArraySize = CommonCode.GetArraySize(deviceEditor.GetDataElementBaseType(paramRef));
            // The same cap applies as in FormatValue, so the stored list never exceeds the
            // element's array size.
            var actualParamArraySize = ((arrayLength > dependentArraySize) ? dependentArraySize : arrayLength);
            if (actualParamArraySize > 0)
            {
                convertedValueBuilder.Append("[");
                for (int i = 0; i < actualParamArraySize; i++)
                {
                    convertedValueBuilder.AppendFormat("'{0}'", values.ElementAt(i));
                    if (i + 1 < actualParamArraySize)
                    {
                        convertedValueBuilder.Append(", ");
                    }
                }

                convertedValueBuilder.Append("]");
            }

            // Empty lists are written as an empty string rather than "[]".
            var valueText = Convert.ToString(convertedValueBuilder, CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(valueText, paramRef);
        }
    }
}
