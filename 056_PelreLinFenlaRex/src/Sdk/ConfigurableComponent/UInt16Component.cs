/*
 * UInt16 parameter component that reads provider text through the base IEC integer conversion. On
 * request, it writes values back in IEC integer notation. It also parses the provider's range
 * strings into UInt16 values.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public class UInt16Component : ConfigurableComponent<UInt16>
    {
        /// <summary>
        /// Fixed at construction. When false, values are written as plain ToString text.
        /// </summary>
        private bool _convertToIECValue;
        public UInt16Component(IParameterProvider parameterProvider, bool convertToIECValue = false)
          : base(parameterProvider)
        {
            _convertToIECValue = convertToIECValue;
        }

        protected override string ConvertValueToString()
        {
            if (_convertToIECValue)
            {
                // Uses the input-representation converter, unlike the output representation the
                // boolean component uses.
                return SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.InputRepresentationWithoutQuotationmarks).GetInteger(_value, TypeClass.UInt);
            }
            return _value.ToString();
        }

        protected override UInt16 ParseValue(string value)
        {
            if (UInt16.TryParse(ConvertFromIECValue(value), out UInt16 _value))
            {
                return _value;
            }
            throw new FormatException(string.Format("Failed to parse UInt16 from {0}", (value == null ? "" : value)));
        }

        protected override bool TryParseValue(string value, out ushort result)
        {
            return ushort.TryParse(ConvertFromIECValue(value), out result);
        }

        protected override UInt16[] ParseRange(string[] range)
        {
            UInt16[] _range = null;
            if (range == null)
                throw new FormatException("Failed to parse Range!");
            _range = new UInt16[range.Length];
            for (int i = 0; i < range.Length; i++)
            {
                // An entry whose converted text does not parse as UInt16 is not skipped. Its slot
                // keeps the default 0, so the result always has as many entries as the input.
                if (UInt16.TryParse(ConvertFromIECValue(range[i]), out UInt16 tempValue))
                {
                    _range[i] = tempValue;
                }
            }
            return _range;
        }
    }
}
