namespace CodeBase.Mappings
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using CodeBase.DeviceBinding;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Objects;
    using Utility;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// Provide access methods to variable name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VariableNameAccessProviderAttribute : Attribute, IValueAccessProvider
    {
        /// <summary>
        /// Format value.
        /// </summary>
        /// <param name="value">The variable name.</param>
        public string FormatValue(object value)
        {
            // A null value becomes an empty name, written as two quotes.
            var variable = value ?? string.Empty;
            // Wraps the name in single quotes, as GetValue strips them on reading: X becomes 'X'.
            return "'" + variable + "'";
        }

        /// <summary>
        /// Format value with a pattern.
        /// </summary>
        /// <param name="deviceEditor">The device editor of comunications.</param>
        /// <param name="paramRef">The parameter reference.</param>
        /// <param name="value">The value to format.</param>
        public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return string.Empty;
        }

        /// <summary>
        /// Get value of the variable.
        /// </summary>
        /// <param name="deviceEditor">The device editor of comunications.</param>
        /// <param name="paramRef">The parameter reference.</param>
        public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            var dataElementValue = deviceEditor.ContainsDataElement(paramRef) ? deviceEditor.GetDataElementValue(paramRef) : string.Empty;
            
            // Removes every single quote, including any inside the name, not only the surrounding
            // ones.
            return dataElementValue.Replace("'", string.Empty);
        }

        /// <summary>
        /// Set value of the variable.
        /// </summary>
        /// <param name="deviceEditor">The device editor of comunications.</param>
        /// <param name="paramRef">The parameter reference.</param>
        /// <param name="value">The value to set.</param>
        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            string formatedValue = FormatValue(value);

            deviceEditor.SetDataElementValue(formatedValue, paramRef);
        }
    }
}
