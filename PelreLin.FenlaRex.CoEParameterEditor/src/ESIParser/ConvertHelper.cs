// Written for this build: the part's conversions between the numbers of description files, IEC literals and raw bytes;
// only the members its callers use.
namespace PelreLin.FenlaRex.CoEParameterEditor.ESIParser
{
    using System;
    using System.Globalization;
    using System.Linq;
    using PELTELOR.ElreVia.Core.LanguageModel;

    public static class ConvertHelper
    {
        /// <summary>
        /// A number as a description file writes it ("#x1A00", "#X1a00" or decimal "6656") as an IEC literal
        /// ("16#1A00", "6656"); other text is returned as it is, null as null.
        /// </summary>
        public static string ConvertToIEC(string value)
        {
            if (value == null)
            {
                return null;
            }

            string text = value.Trim();
            if (text.StartsWith("#x", StringComparison.OrdinalIgnoreCase))
            {
                return "16#" + text.Substring(2);
            }

            return text;
        }

        /// <summary>The unsigned value of an IEC integer literal ("16#1A00", "UINT#5", "5"); false when it is none or does not fit.</summary>
        public static bool TryConvertToUInt32(IConverterFromIEC converter, string value, out uint result)
        {
            result = 0;
            if (!TryConvertToUInt64(converter, value, out ulong ulValue) || ulValue > uint.MaxValue)
            {
                return false;
            }

            result = (uint)ulValue;
            return true;
        }

        public static bool TryConvertToUInt16(IConverterFromIEC converter, string value, out ushort result)
        {
            result = 0;
            if (!TryConvertToUInt64(converter, value, out ulong ulValue) || ulValue > ushort.MaxValue)
            {
                return false;
            }

            result = (ushort)ulValue;
            return true;
        }

        public static bool TryConvertToByte(IConverterFromIEC converter, string value, out byte result)
        {
            result = 0;
            if (!TryConvertToUInt64(converter, value, out ulong ulValue) || ulValue > byte.MaxValue)
            {
                return false;
            }

            result = (byte)ulValue;
            return true;
        }

        static bool TryConvertToUInt64(IConverterFromIEC converter, string value, out ulong result)
        {
            result = 0;
            if (converter == null || string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            try
            {
                converter.GetInteger(value.Trim(), out object integer, out TypeClass _);
                if (integer is ulong)
                {
                    result = (ulong)integer;
                    return true;
                }

                long lValue = Convert.ToInt64(integer, CultureInfo.InvariantCulture);
                if (lValue < 0)
                {
                    return false;
                }

                result = (ulong)lValue;
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        /// <summary>Bytes as the list text of an array value: the byte values, decimal, comma-separated ("1,2,255").</summary>
        public static string ConvertArrayToString(byte[] data)
        {
            if (data == null)
            {
                return string.Empty;
            }

            return string.Join(",", data.Select(b => b.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// The integer of little-endian bytes (the order of a CoE transfer), of <paramref name="bitSize"/> bits (the
        /// length of the data when 0 or larger); with <paramref name="isSigned"/> its top bit is the sign.
        /// </summary>
        public static long ConvertArrayToLong(byte[] data, bool isSigned, int bitSize)
        {
            if (data == null || data.Length == 0)
            {
                return 0;
            }

            int bits = Math.Min(data.Length * 8, 64);
            if (bitSize > 0 && bitSize < bits)
            {
                bits = bitSize;
            }

            ulong value = 0;
            for (int i = Math.Min(data.Length, 8) - 1; i >= 0; i--)
            {
                value = (value << 8) | data[i];
            }

            if (bits < 64)
            {
                value &= (1UL << bits) - 1;
                if (isSigned && (value & (1UL << (bits - 1))) != 0)
                {
                    value |= ~((1UL << bits) - 1);
                }
            }

            return unchecked((long)value);
        }
    }
}
