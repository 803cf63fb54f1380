/*
 * UInt64 parameter component. Provider text and range strings pass through the base IEC integer
 * conversion before UInt64.TryParse, and values are written back with the base plain ToString. The
 * read-only variant returns true from commit without writing.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public class UInt64Component : ConfigurableComponent<UInt64>
    {
        public UInt64Component(IParameterProvider parameterProvider)
          : base(parameterProvider)
        { }

        protected override UInt64 ParseValue(string value)
        {
            if (UInt64.TryParse(ConvertFromIECValue(value), out UInt64 _value))
            {
                return _value;
            }
            throw new FormatException(string.Format("Failed to parse UInt64 from {0}", (value == null ? "" : value)));
        }

        protected override bool TryParseValue(string value, out ulong result)
        {
            return ulong.TryParse(ConvertFromIECValue(value), out result);
        }

        protected override UInt64[] ParseRange(string[] range)
        {
            UInt64[] _range = null;
            // A null range throws. The base LoadConfigData skips this call when the provider range
            // is null.
            if (range == null)
                throw new FormatException("Failed to parse Range!");
            _range = new UInt64[range.Length];
            for (int i = 0; i < range.Length; i++)
            {
                // Entries that fail to parse leave 0 in their slot, so input position i always
                // maps to output position i.
                if (UInt64.TryParse(ConvertFromIECValue(range[i]), out var tempValue))
                {
                    _range[i] = tempValue;
                }
            }
            return _range;
        }
    }

    public class ReadonlyUInt64Component : UInt64Component
    {
        public ReadonlyUInt64Component(IParameterProvider parameterProvider) : base(parameterProvider) { }

        public override bool CommitChange()
        {
            return true;
        }
    }
}
