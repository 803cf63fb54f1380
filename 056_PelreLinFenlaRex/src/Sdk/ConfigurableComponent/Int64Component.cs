/*
 * Int64 parameter component. Each provider text is turned into integer text by the base IEC
 * conversion and then parsed with Int64.TryParse, which fails when the result falls outside the
 * Int64 range. Writing uses the base plain ToString. The read-only variant reports every commit as
 * successful without writing.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public class Int64Component : ConfigurableComponent<Int64>
    {
        public Int64Component(IParameterProvider parameterProvider)
          : base(parameterProvider)
        { }

        protected override Int64 ParseValue(string value)
        {
            if (Int64.TryParse(ConvertFromIECValue(value), out var _value))
            {
                return _value;
            }
            throw new FormatException(string.Format("Failed to parse Int64 from {0}", (value == null ? "" : value)));
        }

        protected override bool TryParseValue(string value, out Int64 result)
        {
            return Int64.TryParse(ConvertFromIECValue(value), out result);
        }
    }

    public class ReadonlyInt64Component : Int64Component
    {
        public ReadonlyInt64Component(IParameterProvider parameterProvider) : base(parameterProvider) { }

        public override bool CommitChange()
        {
            return true;
        }
    }
}
