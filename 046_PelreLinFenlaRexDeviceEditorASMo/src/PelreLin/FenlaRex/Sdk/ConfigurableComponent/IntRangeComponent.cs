/*
 * An IntComponent that parses its range strings into Int32 values, passing each one through the
 * inherited ConvertFromIECValue before Int32.TryParse.
 */
using System;

using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.Plugin;

using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    public class IntRangeComponent : IntComponent
    {
        public IntRangeComponent(IParameterProvider parameterProvider)
            : base(parameterProvider)
        {
        }

        protected override Int32[] ParseRange(String[] range)
        {
            // A null array throws FormatException, but an empty array returns an empty result.
            if (range == null)
            {
                throw new FormatException("Failed to parse Range!");
            }

            var values = new Int32[range.Length];

            for (var i = 0; i < range.Length; i++)
            {
                Int32 tmpInt = 0;
                // An entry whose converted text does not parse leaves 0 at its index, so the
                // result always has the input's length.
                if (Int32.TryParse(ConvertFromIECValue(range[i]), out tmpInt))
                {
                    values[i] = tmpInt;
                }
            }

            return values;
        }
    }
}
