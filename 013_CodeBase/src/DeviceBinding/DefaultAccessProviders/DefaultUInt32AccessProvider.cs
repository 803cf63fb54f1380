/*
 * Maps a UInt32 property to invariant decimal element text and back. The element-aware FormatValue
 * overload yields an empty string, and the object-only one gives the same text SetValue writes.
 */
using System.Globalization;
using CodeBase.Extensions;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    internal class DefaultUInt32AccessProvider : IValueAccessProvider
    {
        public string FormatValue(
            object value)
        {
            return System.Convert.ToUInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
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
            // Empty text is not defaulted. uint.Parse throws for null, empty, negative or
            // over-range text.
            return uint.Parse(deviceEditor.GetDataElementValue(paramRef), CultureInfo.InvariantCulture);
        }

        public void SetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            // Convert.ToUInt32 throws OverflowException for negative values or values above the
            // UInt32 maximum.
            var valueText = System.Convert.ToUInt32(value, CultureInfo.InvariantCulture).ToString(
                CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(valueText, paramRef);
        }
    }
}
