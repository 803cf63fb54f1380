/*
 * UInt32 parameter component. Provider text and range strings pass through the base IEC integer
 * conversion before UInt32.TryParse, and values are written back with the base plain ToString. The
 * read-only variant returns true from commit without writing.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public class UInt32Component : ConfigurableComponent<UInt32>
    {
        public UInt32Component(IParameterProvider parameterProvider)
          : base(parameterProvider)
        { }

        protected override UInt32 ParseValue(string value)
        {
            if (UInt32.TryParse(ConvertFromIECValue(value), out var _value))
            {
                return _value;
            }
            throw new FormatException(string.Format("Failed to parse UInt32 from {0}", (value == null ? "" : value)));
        }

        protected override bool TryParseValue(string value, out UInt32 result)
        {
            return UInt32.TryParse(ConvertFromIECValue(value), out result);
        }

        protected override UInt32[] ParseRange(string[] range)
        {
            UInt32[] _range = null;
            // A null range throws. The base LoadConfigData skips this call when the provider range
            // is null.
            if (range == null)
                throw new FormatException("Failed to parse Range!");
            _range = new UInt32[range.Length];
            for (int i = 0; i < range.Length; i++)
            {
                // Entries that fail to parse leave 0 in their slot, so input position i always
                // maps to output position i.
                if (UInt32.TryParse(ConvertFromIECValue(range[i]), out var tempValue))
                {
                    _range[i] = tempValue;
                }
            }
            return _range;
        }
    }

    public class ReadonlyUInt32Component : UInt32Component
    {
        public ReadonlyUInt32Component(IParameterProvider parameterProvider) : base(parameterProvider) { }

        public override bool CommitChange()
        {
            return true;
        }
    }
}
