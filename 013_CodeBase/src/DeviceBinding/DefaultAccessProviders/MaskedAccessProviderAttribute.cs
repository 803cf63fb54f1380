/*
 * Binds a boolean property to a single set of bits inside a numeric data element, given as the
 * attribute's Mask. Reading tests whether any masked bit is set. Writing sets or clears those bits
 * while keeping the other bits of the stored number. Stored text that does not parse as a long is
 * treated as 0. The object-only FormatValue yields an empty string.
 */
using System;
using System.Globalization;
using CodeBase.Extensions;

namespace CodeBase.DeviceBinding.DefaultAccessProviders
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MaskedAccessProviderAttribute : Attribute, IValueAccessProvider
    {
        public MaskedAccessProviderAttribute(
            long mask)
        {
            Mask = mask;
        }

        /// <summary>
        /// This holds the bits this property controls within the element's number, e.g. 4 for bit
        /// 2.
        /// </summary>
        public long Mask { get; private set; }

        #region Implementation of IValueAccessProvider

        public string FormatValue(
            object value)
        {
            return string.Empty;
        }

        public string FormatValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            // This computes the text SetValue would write, without writing it.
            var newValue = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            long propertyValue;
            // Text that does not parse as a long, including empty text, counts as 0, so the result
            // holds only the mask bits or 0.
            propertyValue = !long.TryParse(deviceEditor.GetDataElementValue(paramRef), out propertyValue) ? 0 : propertyValue;
            return newValue
                       ? Convert.ToString(propertyValue | Mask, CultureInfo.InvariantCulture)
                       : Convert.ToString(propertyValue & ~Mask, CultureInfo.InvariantCulture);
        }

        public object GetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef)
        {
            long propertyValue;
            propertyValue = !long.TryParse(deviceEditor.GetDataElementValue(paramRef), out propertyValue) ? 0 : propertyValue;
            // This is true when any masked bit is set. For example, with Mask 4, stored "13"
            // (binary 1101) gives true and "9" gives false.
            return (propertyValue & Mask) != 0;
        }

        public void SetValue(
            DeviceEditorWrapper deviceEditor,
            ParameterReference paramRef,
            object value)
        {
            var newValue = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            long propertyValue;
            propertyValue = !long.TryParse(deviceEditor.GetDataElementValue(paramRef), out propertyValue) ? 0 : propertyValue;
            // With Mask 4 and stored "9": true writes "13" (9 | 4), and false writes "9" (9 & ~4).
            // Clearing does not change the other bits.
            if (newValue)
            {
                string propertyText = Convert.ToString(propertyValue | Mask, CultureInfo.InvariantCulture);
                deviceEditor.SetDataElementValue(propertyText, paramRef);
            }
            else
            {
                string propertyText = Convert.ToString(propertyValue & ~Mask, CultureInfo.InvariantCulture);
                deviceEditor.SetDataElementValue(propertyText, paramRef);
            }
        }

        #endregion Implementation of IValueAccessProvider
    }
}
