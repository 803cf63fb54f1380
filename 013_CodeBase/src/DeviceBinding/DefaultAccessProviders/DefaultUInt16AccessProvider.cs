/*
 * Maps a UInt16 property to invariant decimal element text and back. The element-aware FormatValue
 * overload yields an empty string, and the object-only one gives the same text SetValue writes.
 */
using System.Globalization;
using CodeBase.Extensions;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    internal class DefaultUInt16AccessProvider : IValueAccessProvider
    {
        public string FormatValue(
            object value)
        {
            return System.Convert.ToUInt16(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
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
            // Empty text is not defaulted. ushort.Parse throws for null, empty, negative or
            // over-65535 text.
            return ushort.Parse(deviceEditor.GetDataElementValue(paramRef), CultureInfo.InvariantCulture);
        }

        public void SetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            // Convert.ToUInt16 throws OverflowException for negative values or values above 65535.
            var valueText = System.Convert.ToUInt16(value, CultureInfo.InvariantCulture).ToString(
                CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(valueText, paramRef);
        }
    }
}
