// Written for this build: the EtherCAT plug-in's conversions of IEC literals (as the description and the parameters write
// numbers) into numbers, and of bytes into the list text of an array value.
using System;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat
{
    internal static class ConvertHelper
    {
        /// <summary>The unsigned value of an IEC integer literal ("16#1A00", "UINT#5", "5"); false (0) when it is none or does not fit.</summary>
        public static bool ConvertToUInt32(IConverterFromIEC converter, string stValue, out uint uiValue)
        {
            uiValue = 0;
            if (!TryGetInteger(converter, stValue, out decimal value) || value < 0 || value > uint.MaxValue)
                return false;
            uiValue = (uint)value;
            return true;
        }

        public static bool ConvertToUInt16(IConverterFromIEC converter, string stValue, out ushort usValue)
        {
            usValue = 0;
            if (!TryGetInteger(converter, stValue, out decimal value) || value < 0 || value > ushort.MaxValue)
                return false;
            usValue = (ushort)value;
            return true;
        }

        public static bool ConvertToByte(IConverterFromIEC converter, string stValue, out byte byValue)
        {
            byValue = 0;
            if (!TryGetInteger(converter, stValue, out decimal value) || value < 0 || value > byte.MaxValue)
                return false;
            byValue = (byte)value;
            return true;
        }

        /// <summary>The signed value of an IEC integer literal ("-5", "16#FFFF"); false (0) when it is none or does not fit.</summary>
        public static bool ConvertToInt32(IConverterFromIEC converter, string stValue, out int iValue)
        {
            iValue = 0;
            if (!TryGetInteger(converter, stValue, out decimal value) || value < int.MinValue || value > int.MaxValue)
                return false;
            iValue = (int)value;
            return true;
        }

        /// <summary>The value of an IEC real or integer literal; false (0) when it is none.</summary>
        public static bool ConvertToDouble(IConverterFromIEC converter, string stValue, out double dValue)
        {
            dValue = 0;
            if (converter == null || string.IsNullOrWhiteSpace(stValue))
                return false;
            try
            {
                converter.GetReal(stValue.Trim(), out object value, out TypeClass _);
                dValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                if (TryGetInteger(converter, stValue, out decimal integer))
                {
                    dValue = (double)integer;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A limit of the description (an IEC literal) as a number of the data type: a hexadecimal limit of a signed type is
        /// read as the type's bit pattern (16#FFFF of an INT is -1).
        /// </summary>
        public static decimal GetDecimalValue(string stValue, string stDataType)
        {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            if (!TryGetInteger(converter, stValue, out decimal value))
            {
                ConvertToDouble(converter, stValue, out double dValue);
                return (decimal)dValue;
            }
            int nBits = SignedBits(stDataType);
            if (nBits > 0 && stValue.Contains("#") && value >= (decimal)Math.Pow(2, nBits - 1) && value < (decimal)Math.Pow(2, nBits))
                value -= (decimal)Math.Pow(2, nBits);
            return value;
        }

        /// <summary>Bytes as the list text of an array value: the byte values, decimal, comma-separated ("1,2,255").</summary>
        public static string ConvertArrayToString(byte[] data)
        {
            if (data == null)
                return string.Empty;
            return string.Join(",", data.Select(b => b.ToString(CultureInfo.InvariantCulture)));
        }

        static int SignedBits(string stDataType)
        {
            switch ((stDataType ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "SINT":
                    return 8;
                case "INT":
                    return 16;
                case "DINT":
                    return 32;
                case "LINT":
                    return 64;
                default:
                    return 0;
            }
        }

        static bool TryGetInteger(IConverterFromIEC converter, string stValue, out decimal value)
        {
            value = 0;
            if (converter == null || string.IsNullOrWhiteSpace(stValue))
                return false;
            try
            {
                converter.GetInteger(stValue.Trim(), out object integer, out TypeClass _);
                value = Convert.ToDecimal(integer, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
