/*
 * Stores an enum-like property as the invariant text of its Int32 value and reads it back as an
 * int. The element-aware FormatValue overload yields an empty string.
 */
using System;
using System.Globalization;
using CodeBase.Extensions;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    internal class DefaultEnumAccessProvider : IValueAccessProvider
    {
        public string FormatValue(
            object value)
        {
            return System.Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        public string FormatValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            return string.Empty;
        }

        public object GetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef)
        {
            string propertyValue = deviceEditor.GetDataElementValue(paramRef);
            // Null or empty text reads as 0. Other text must be an Int32 in invariant format or
            // int.Parse throws, so symbolic names are not accepted.
            return !string.IsNullOrEmpty(propertyValue) ? int.Parse(propertyValue, CultureInfo.InvariantCulture) : 0;
        }

        public void SetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            // Convert.ToInt32 takes the enum's numeric value (or other convertible input) and
            // throws on overflow. The element stores that number, not the member name.
            var propertyValue = System.Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(propertyValue, paramRef);
        }
    }
}
