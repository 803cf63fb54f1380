// Written for this build: the missing half of the part's Utility (partial): values of object dictionary entries between
// their IEC text, their typed value and their raw bytes (little-endian, as a CoE transfer carries them), and the check
// of an edited value against the entry's type and size.
namespace PelreLin.FenlaRex.CoEParameterEditor
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PelreLin.FenlaRex.CoEParameterEditor.ESIParser;

    public static partial class Utility
    {
        /// <summary>
        /// The value of an IEC text for the entry's type: plain decimal, bool and real text and IEC literals
        /// ("16#FF", "TRUE"); null when the text is empty or no literal of the type. A value out of the type's range
        /// is cut to the range with <paramref name="trimOverflow"/>, else null. Types that hold no number (strings)
        /// keep the text.
        /// </summary>
        public static object ConvertIEC(string dataType, string iecData, bool trimOverflow)
        {
            if (string.IsNullOrWhiteSpace(iecData))
            {
                return null;
            }

            string typeName = GetDataType(dataType) ?? dataType.Trim();
            ICompiledType compiledType = ParseType(typeName);
            if (compiledType == null || IsTextClass(compiledType.Class))
            {
                return iecData;
            }

            iecData = iecData.Trim();
            try
            {
                bool isOverflow;
                object result = ToClass(ConvertIECData(typeName, iecData, compiledType, out isOverflow), compiledType.Class, ref isOverflow);
                if (!isOverflow)
                {
                    return result;
                }

                if (!trimOverflow || compiledType.Class == TypeClass.Real || compiledType.Class == TypeClass.LReal)
                {
                    return null;
                }

                string trimmed = Trim(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), compiledType, iecData);
                return ToClass(ConvertIECData(typeName, trimmed, compiledType, out isOverflow), compiledType.Class, ref isOverflow);
            }
            catch (FormatException)
            {
                return null;
            }
            catch (NotSupportedException)
            {
                return iecData;
            }
        }

        /// <summary>
        /// Whether an edited value fits the entry: any text for a string entry; else each comma-separated element a
        /// literal of the type's kind (a real only for REAL/LREAL, no string), and an integer within
        /// <paramref name="bitSize"/> bits (an entry with no type is read by its size).
        /// </summary>
        public static bool CheckValues(string dataType, uint bitSize, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }

            string typeName = string.IsNullOrEmpty(dataType) ? GetDataType(bitSize) : (GetDataType(dataType) ?? dataType.Trim());
            ICompiledType compiledType = ParseType(typeName);
            if (compiledType != null && IsTextClass(compiledType.Class))
            {
                return true;
            }

            var converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            foreach (string element in value.Split(','))
            {
                string text = element.Trim();
                if (text.Length == 0)
                {
                    return false;
                }

                object literal;
                TypeClass literalClass;
                try
                {
                    converter.GetLiteralValue(text, out literal, out literalClass);
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (OverflowException)
                {
                    return false;
                }

                if (literal is string)
                {
                    return false;
                }

                if (literal is double || literal is float)
                {
                    if (compiledType == null || (compiledType.Class != TypeClass.Real && compiledType.Class != TypeClass.LReal))
                    {
                        return false;
                    }

                    continue;
                }

                if (literal is bool)
                {
                    continue;
                }

                if (bitSize > 0 && bitSize < 64 && !FitsBits(literal, (int)bitSize))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The value of raw bytes of the entry's type (<paramref name="littleEndian"/>: the order of a CoE transfer):
        /// a number for the number types, the text up to its end for strings, the bytes as an IEC literal else.
        /// </summary>
        public static object ConvertRawData(string dataType, byte[] rawData, bool littleEndian)
        {
            if (rawData == null)
            {
                return null;
            }

            string typeName = GetDataType(dataType) ?? dataType.Trim();
            ICompiledType compiledType = ParseType(typeName);
            if (compiledType == null)
            {
                return ConvertToIEC(rawData);
            }

            if (IsTextClass(compiledType.Class))
            {
                int end = Array.IndexOf(rawData, (byte)0);
                return Encoding.Default.GetString(rawData, 0, end < 0 ? rawData.Length : end);
            }

            int size = compiledType.Size(null);
            if (size <= 0)
            {
                return ConvertToIEC(rawData);
            }

            var data = new byte[Math.Max(size, 8)];
            if (littleEndian)
            {
                Array.Copy(rawData, data, Math.Min(rawData.Length, size));
            }
            else
            {
                for (int i = 0; i < Math.Min(rawData.Length, size); i++)
                {
                    data[i] = rawData[Math.Min(rawData.Length, size) - 1 - i];
                }
            }

            switch (compiledType.Class)
            {
                case TypeClass.Bool:
                    return data[0] != 0;
                case TypeClass.Byte:
                case TypeClass.USInt:
                    return data[0];
                case TypeClass.SInt:
                    return unchecked((sbyte)data[0]);
                case TypeClass.Word:
                case TypeClass.UInt:
                    return BitConverter.ToUInt16(data, 0);
                case TypeClass.Int:
                    return BitConverter.ToInt16(data, 0);
                case TypeClass.DWord:
                case TypeClass.UDInt:
                    return BitConverter.ToUInt32(data, 0);
                case TypeClass.DInt:
                    return BitConverter.ToInt32(data, 0);
                case TypeClass.LWord:
                case TypeClass.ULInt:
                    return BitConverter.ToUInt64(data, 0);
                case TypeClass.LInt:
                    return BitConverter.ToInt64(data, 0);
                case TypeClass.Real:
                    return BitConverter.ToSingle(data, 0);
                case TypeClass.LReal:
                    return BitConverter.ToDouble(data, 0);
                default:
                    return ConvertToIEC(rawData);
            }
        }

        /// <summary>
        /// The raw bytes (little-endian) of a value of the entry's type: the type's size for numbers, the characters
        /// for strings, a byte per element for a list ("1,2,3"); no bytes when the value is none of the type.
        /// </summary>
        public static byte[] ConvertToRawData(string dataType, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new byte[0];
            }

            string typeName = GetDataType(dataType) ?? dataType.Trim();
            ICompiledType compiledType = ParseType(typeName);
            if (compiledType != null && IsTextClass(compiledType.Class))
            {
                return Encoding.Default.GetBytes(value);
            }

            if (compiledType == null || value.Contains(","))
            {
                var converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                var elements = value.Split(',');
                var bytes = new byte[elements.Length];
                for (int i = 0; i < elements.Length; i++)
                {
                    if (!ConvertHelper.TryConvertToByte(converter, elements[i].Trim(), out bytes[i]))
                    {
                        return new byte[0];
                    }
                }

                return bytes;
            }

            object typed = ConvertIEC(dataType, value, false);
            if (typed == null)
            {
                return new byte[0];
            }

            switch (compiledType.Class)
            {
                case TypeClass.Bool:
                    return new[] { (byte)(Convert.ToBoolean(typed, CultureInfo.InvariantCulture) ? 1 : 0) };
                case TypeClass.Real:
                    return BitConverter.GetBytes(Convert.ToSingle(typed, CultureInfo.InvariantCulture));
                case TypeClass.LReal:
                    return BitConverter.GetBytes(Convert.ToDouble(typed, CultureInfo.InvariantCulture));
            }

            int size = compiledType.Size(null);
            if (size <= 0)
            {
                return new byte[0];
            }

            ulong bits = typed is ulong ? (ulong)typed : unchecked((ulong)Convert.ToInt64(typed, CultureInfo.InvariantCulture));
            return BitConverter.GetBytes(bits).Take(Math.Min(size, 8)).ToArray();
        }

        /// <summary>The type of an IEC type name (null when the language model knows none of the name).</summary>
        private static ICompiledType ParseType(string typeName)
        {
            if (string.IsNullOrWhiteSpace(typeName))
            {
                return null;
            }

            try
            {
                var lmm = APEnvironment.LanguageModelMgr;
                return lmm.CreateParser(lmm.CreateScanner(typeName.ToUpperInvariant(), false, false, false, false)).ParseTypeDeclaration();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool IsTextClass(TypeClass typeClass)
        {
            return typeClass == TypeClass.String || typeClass == TypeClass.WString;
        }

        /// <summary>
        /// The value as the CLR type of the class (byte for BYTE, short for INT, ...): a value out of the class's
        /// range sets <paramref name="isOverflow"/>.
        /// </summary>
        private static object ToClass(object value, TypeClass typeClass, ref bool isOverflow)
        {
            if (value == null || isOverflow)
            {
                return value;
            }

            try
            {
                switch (typeClass)
                {
                    case TypeClass.Bool: return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                    case TypeClass.Byte:
                    case TypeClass.USInt: return Convert.ToByte(value, CultureInfo.InvariantCulture);
                    case TypeClass.SInt: return Convert.ToSByte(value, CultureInfo.InvariantCulture);
                    case TypeClass.Word:
                    case TypeClass.UInt: return Convert.ToUInt16(value, CultureInfo.InvariantCulture);
                    case TypeClass.Int: return Convert.ToInt16(value, CultureInfo.InvariantCulture);
                    case TypeClass.DWord:
                    case TypeClass.UDInt: return Convert.ToUInt32(value, CultureInfo.InvariantCulture);
                    case TypeClass.DInt: return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    case TypeClass.LWord:
                    case TypeClass.ULInt: return Convert.ToUInt64(value, CultureInfo.InvariantCulture);
                    case TypeClass.LInt: return Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    case TypeClass.Real: return Convert.ToSingle(value, CultureInfo.InvariantCulture);
                    case TypeClass.LReal: return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    default: return value;
                }
            }
            catch (OverflowException)
            {
                isOverflow = true;
                return null;
            }
        }

        /// <summary>Whether an integer fits in that many bits (as an unsigned number, or as a signed one when negative).</summary>
        private static bool FitsBits(object integer, int bits)
        {
            if (integer is ulong)
            {
                return (ulong)integer >> bits == 0;
            }

            long value = Convert.ToInt64(integer, CultureInfo.InvariantCulture);
            if (value >= 0)
            {
                return (ulong)value >> bits == 0;
            }

            return value >= -(1L << (bits - 1));
        }
    }
}
