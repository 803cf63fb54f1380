// Stand-in of the host (IDE core) type ConverterToIEC: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Writes integers as IEC literals: 2#1010, 10, 16#A (the radix prefix where asked for; decimal has none).</summary>
    internal class ConverterToIEC : IConverterToIEC3
    {
        readonly bool _bWithRadixPrefix;
        readonly DisplayMode _displayMode;

        public ConverterToIEC(bool bWithRadixPrefix, DisplayMode displayMode)
        {
            _bWithRadixPrefix = bWithRadixPrefix;
            _displayMode = displayMode;
        }

        public string GetInteger(object value, TypeClass typeClass)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (_displayMode == DisplayMode.Decimal)
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            ulong ul = unchecked((ulong)Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (_displayMode == DisplayMode.Hexadecimal)
                return (_bWithRadixPrefix ? "16#" : "") + ul.ToString("X", CultureInfo.InvariantCulture);
            return (_bWithRadixPrefix ? "2#" : "") + Convert.ToString(unchecked((long)ul), 2);
        }

        /// <summary>Integers as <see cref="GetInteger"/>, booleans as TRUE/FALSE, other values as their invariant text.</summary>
        public string GetLiteralText(object value, TypeClass typeClass)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (value is bool)
                return (bool)value ? "TRUE" : "FALSE";
            if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong)
                return GetInteger(value, typeClass);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string GetBoolean(bool bValue)
        {
            return bValue ? "TRUE" : "FALSE";
        }

        /// <summary>The real in invariant notation (with a decimal point).</summary>
        public string GetReal(double dValue, TypeClass typeClass)
        {
            string stValue = dValue.ToString("R", CultureInfo.InvariantCulture);
            return stValue.IndexOfAny(new[] { '.', 'E', 'e', 'N', 'I' }) < 0 ? stValue + ".0" : stValue;
        }
    }
}
