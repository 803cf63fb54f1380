/*
 * Maps a single-precision float property to invariant element text and back. The element-aware
 * FormatValue overload yields an empty string, and the object-only one gives the same text
 * SetValue writes.
 */
using System.Globalization;
using CodeBase.Extensions;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    internal class DefaultSingleAccessProvider : IValueAccessProvider
    {
        public string FormatValue(
            object value)
        {
            // "G9" keeps enough significant digits for a float to parse back to the same value.
            // The invariant culture always uses '.' as the decimal separator.
            return System.Convert.ToSingle(value, CultureInfo.InvariantCulture).ToString("G9", CultureInfo.InvariantCulture);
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
            // Empty text is not defaulted. float.Parse throws for null or empty text and expects
            // the invariant '.' separator.
            return float.Parse(deviceEditor.GetDataElementValue(paramRef), CultureInfo.InvariantCulture);
        }

        public void SetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            var valueText = System.Convert.ToSingle(value, CultureInfo.InvariantCulture).ToString("G9", CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(valueText, paramRef);
        }
    }
}
