// Missing vendor code (CodeBase.Mappings), written for this build from its callers (the mapping variables of 071's and
// 166's bindings, 013's device adapter); not the vendor's own file. Compiled into 013_CodeBase.
using System;
using CodeBase.DeviceBinding;
using CodeBase.DeviceBinding.DefaultAccessProviders;

namespace CodeBase.Mappings
{
    /// <summary>
    /// Reads and writes a <see cref="MappingVariable"/> property through its variable name: the bound parameter holds
    /// the name as text (a STRING parameter in quotes, as the default string provider keeps it). On load the adapter
    /// hands the binding's own variable (<see cref="SetObjectValue"/>), which takes the name; it is not replaced.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MappingVariableAccessProviderAttribute : Attribute, IValueAccessProviderEx
    {
        private static readonly IValueAccessProvider Text = new DefaultStringAccessProvider();

        public string FormatValue(object value)
        {
            return (value as MappingVariable)?.VariableName ?? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            return FormatValue(value);
        }

        /// <summary>The variable name held by the parameter.</summary>
        public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            return Text.GetValue(deviceEditor, paramRef);
        }

        public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            Text.SetValue(deviceEditor, paramRef, FormatValue(value) ?? string.Empty);
        }

        /// <summary>Sets the name held by the parameter into the binding's variable <paramref name="toObject"/>.</summary>
        public void SetObjectValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object toObject)
        {
            if (toObject is MappingVariable variable)
            {
                variable.VariableName = Convert.ToString(GetValue(deviceEditor, paramRef), System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
