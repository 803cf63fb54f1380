/*
 * Maps a byte property to the invariant decimal text of a data element and back. The element-aware
 * FormatValue overload yields an empty string, while the object-only one gives the same text that
 * SetValue writes.
 */
using System.Globalization;
using CodeBase.Extensions;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    internal class DefaultByteAccessProvider : IValueAccessProvider
    {
        public string FormatValue(
            object value)
        {
            return System.Convert.ToByte(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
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
            string valueText = deviceEditor.GetDataElementValue(paramRef);
            // Null or empty text reads as 0. Text outside 0–255 (e.g. "300") or non-numeric text
            // makes byte.Parse throw.
            return string.IsNullOrEmpty(valueText) ? (byte) 0 : byte.Parse(valueText, CultureInfo.InvariantCulture);
        }

        public void SetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            // Convert.ToByte throws OverflowException for values outside 0–255, so nothing is
            // written in that case.
            var valueText = System.Convert.ToByte(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(valueText, paramRef);
        }
    }
}
