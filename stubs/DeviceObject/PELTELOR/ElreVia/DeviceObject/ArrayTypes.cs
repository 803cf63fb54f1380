// Stand-in half of the host's device object plug-in (type ArrayTypes): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
// Reads the array types a parameter may have ("std:ARRAY[0..3] OF WORD") and the bit size of elementary types.
using System.Globalization;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.DeviceObject
{
    internal static class ArrayTypes
    {
        static readonly Regex s_array = new Regex(@"^(?:\w+:)?ARRAY\s*\[\s*(-?\d+)\s*\.\.\s*(-?\d+)\s*\]\s*OF\s+(\S+)\s*$", RegexOptions.IgnoreCase);

        /// <summary>Whether the type is an array type; its bounds and element type (with the type's prefix).</summary>
        internal static bool TryParse(string stType, out int nLower, out int nUpper, out string stElementType)
        {
            nLower = nUpper = 0;
            stElementType = null;
            Match match = stType == null ? null : s_array.Match(stType);
            if (match == null || !match.Success)
                return false;
            nLower = int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            nUpper = int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
            int nColon = stType.IndexOf(':');
            string stPrefix = nColon > 0 && nColon < stType.IndexOf('[') ? stType.Substring(0, nColon + 1) : string.Empty;
            stElementType = stPrefix + match.Groups[3].Value;
            return true;
        }

        static string Plain(string stType)
        {
            if (stType == null)
                return string.Empty;
            int nColon = stType.IndexOf(':');
            return (nColon >= 0 ? stType.Substring(nColon + 1) : stType).Trim().ToUpperInvariant();
        }

        /// <summary>Whether the elementary type is a bit string whose bits are elements (BYTE, WORD, DWORD, LWORD).</summary>
        internal static bool IsBitString(string stType)
        {
            switch (Plain(stType))
            {
                case "BYTE": case "WORD": case "DWORD": case "LWORD": return true;
                default: return false;
            }
        }

        /// <summary>The bit size of an elementary type (0 for another type).</summary>
        internal static long BitSize(string stType)
        {
            switch (Plain(stType))
            {
                case "BIT": case "BOOL": return 1;
                case "BYTE": case "SINT": case "USINT": return 8;
                case "WORD": case "INT": case "UINT": return 16;
                case "DWORD": case "DINT": case "UDINT": case "REAL": return 32;
                case "LWORD": case "LINT": case "ULINT": case "LREAL": return 64;
                default: return 0;
            }
        }
    }
}
