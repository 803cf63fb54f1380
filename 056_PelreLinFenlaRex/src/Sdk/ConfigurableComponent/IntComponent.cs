/*
 * Integer parameter component with the same behavior as the Int32 component, since int is the C#
 * alias of Int32. Text passes through the base IEC integer conversion before int.TryParse, and
 * values are written with the base ToString. The read-only variant returns true from commit
 * without touching the provider.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// int parameter component
    /// </summary>
    public class IntComponent : ConfigurableComponent<int>
    {
        public IntComponent(IParameterProvider parameterProvider)
          : base(parameterProvider)
        { }

        protected override int ParseValue(string value)
        {
            if (int.TryParse(ConvertFromIECValue(value), out int _value))
            {
                return _value;
            }
            throw new FormatException(string.Format("Failed to parse Int from {0}", (value == null ? "" : value)));
        }

        protected override bool TryParseValue(string value, out int result)
        {
            return int.TryParse(ConvertFromIECValue(value), out result);
        }
    }

    public class ReadonlyIntComponent : IntComponent
    {
        public ReadonlyIntComponent(IParameterProvider parameterProvider) : base(parameterProvider) { }

        public override bool CommitChange()
        {
            return true;
        }
    }
}
