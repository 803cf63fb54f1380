/*
 * Int32 parameter component. Provider text goes through the base IEC integer conversion and then
 * Int32.TryParse, so a converted value outside the Int32 range fails to parse. Values are written
 * back with the base plain ToString. The read-only variant treats commit as a no-op that reports
 * success.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public class Int32Component : ConfigurableComponent<Int32>
    {
        public Int32Component(IParameterProvider parameterProvider)
          : base(parameterProvider)
        { }

        protected override Int32 ParseValue(string value)
        {
            if (Int32.TryParse(ConvertFromIECValue(value), out var _value))
            {
                return _value;
            }
            throw new FormatException(string.Format("Failed to parse Int32 from {0}", (value == null ? "" : value)));
        }

        protected override bool TryParseValue(string value, out Int32 result)
        {
            return Int32.TryParse(ConvertFromIECValue(value), out result);
        }
    }

    public class ReadonlyInt32Component : Int32Component
    {
        public ReadonlyInt32Component(IParameterProvider parameterProvider) : base(parameterProvider) { }

        public override bool CommitChange()
        {
            return true;
        }
    }
}
