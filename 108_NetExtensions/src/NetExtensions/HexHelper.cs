/*
 * Converts between numbers and hex strings written with a "16#" prefix: parsing strips the prefix
 * and reads the rest as invariant-culture hex, and formatting adds it back.
 */
using System;
using System.Globalization;

namespace NetExtensions
{
    /// <summary>
    /// Extension methods for converting to/from hexadecimal numbers.
    /// </summary>
    public static class HexHelper
    {
        public static uint GetUintFromHexString(string hexNumberStr)
        {
            return uint.Parse(GetHexadecimalValue(hexNumberStr), NumberStyles.HexNumber,
              CultureInfo.InvariantCulture);
        }

        public static long GetLongFromHexString(string hexNumberStr)
        {
            return long.Parse(GetHexadecimalValue(hexNumberStr), NumberStyles.HexNumber,
              CultureInfo.InvariantCulture);
        }

        public static string GetHexadecimalValue(string hexNumberStr)
        {
            // Without the prefix (any case) the result is "0", so both parsers return 0 instead of
            // failing.
            if (!hexNumberStr.StartsWith("16#", StringComparison.OrdinalIgnoreCase))
                return "0";

            // Keeps the text after the last '#': "16#FF" gives "FF", which parses to 255.
            var startIndex = hexNumberStr.Split('#');
            return startIndex[startIndex.Length - 1];
        }

        public static string ConvertToHex(long value)
        {
            // X2 pads to at least two digits, so 10 becomes "16#0A".
            return "16#" + value.ToString("X2", CultureInfo.InvariantCulture);
        }
    }
}
