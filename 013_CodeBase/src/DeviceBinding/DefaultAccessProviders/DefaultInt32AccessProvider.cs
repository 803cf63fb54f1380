/*
 * Maps an Int32 property to invariant decimal element text and back. The element-aware FormatValue
 * overload yields an empty string, and the object-only one gives the same text SetValue writes.
 */
using System.Globalization;
using CodeBase.Extensions;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    internal class DefaultInt32AccessProvider : IValueAccessProvider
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
            // Unlike the byte and enum providers, empty text is not defaulted. int.Parse throws
            // for null, empty or out-of-range text.
            return int.Parse(deviceEditor.GetDataElementValue(paramRef), CultureInfo.InvariantCulture);
        }

        public void SetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            // Convert.ToInt32 throws for values outside the Int32 range before anything is
            // written.
            var valueText = System.Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(
                CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(valueText, paramRef);
        }
    }
}
