/*
 * Acts as a property attribute that is itself the value access provider. It passes IP address text
 * between the property and the data element without parsing or validating it. The element-aware
 * FormatValue overload yields an empty string.
 */
using System;
using System.Globalization;
using CodeBase.Extensions;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IPAddressAccessProviderAttribute : Attribute, IValueAccessProvider
    {
        #region Implementation of IValueAccessProvider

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

        public object GetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef)
        {
            // The stored text is returned as a string exactly as held.
            return deviceEditor.GetDataElementValue(paramRef);
        }

        public void SetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            // Any value is written as its invariant string form, so a non-string value is stored
            // via its ToString text.
            var valueText = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(valueText, paramRef);
        }

        #endregion Implementation of IValueAccessProvider
    }
}
