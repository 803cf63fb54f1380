// Stand-in of the host (IDE core): the language model's conversion between raw bytes (as a controller keeps them) and
// values of elementary IEC types and arrays of them; a plain replacement so the parts compile and run; not the real host.
using System;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    internal static class RawValues
    {
        /// <summary>Whether the bytes hold a value of the type (an elementary type or an array of one, with enough bytes).</summary>
        public static bool CanConvert(byte[] raw, ICompiledType type)
        {
            if (raw == null || type == null)
                return false;
            int nSize = type.Class == TypeClass.STRING ? 1 : type.Size(null);
            return nSize > 0 && raw.Length >= nSize && (IsElementary(type.Class) || (type.Class == TypeClass.Array && type.BaseType != null && IsElementary(type.BaseType.Class)));
        }

        /// <summary>The value the bytes hold (an array: object[] of its elements).</summary>
        public static object ToValue(byte[] raw, ICompiledType type, ByteOrder order)
        {
            if (!CanConvert(raw, type))
                throw new ArgumentException("The bytes hold no value of the type " + type + ".");
            if (type.Class == TypeClass.Array)
            {
                int nElement = type.BaseType.Size(null);
                var elements = new object[type.Size(null) / nElement];
                for (int i = 0; i < elements.Length; i++)
                    elements[i] = Elementary(raw, i * nElement, nElement, type.BaseType.Class, order);
                return elements;
            }
            return Elementary(raw, 0, type.Class == TypeClass.STRING ? raw.Length : type.Size(null), type.Class, order);
        }

        static object Elementary(byte[] raw, int nOffset, int nSize, TypeClass typeClass, ByteOrder order)
        {
            byte[] data = new byte[nSize];
            Array.Copy(raw, nOffset, data, 0, nSize);
            if (order == ByteOrder.MotorolaOrder && typeClass != TypeClass.STRING)
                Array.Reverse(data);
            switch (typeClass)
            {
                case TypeClass.BOOL:
                case TypeClass.BIT:
                    return data[0] != 0;
                case TypeClass.BYTE:
                case TypeClass.USINT:
                    return data[0];
                case TypeClass.SINT:
                    return (sbyte)data[0];
                case TypeClass.Word:
                case TypeClass.UInt:
                    return BitConverter.ToUInt16(data, 0);
                case TypeClass.INT:
                    return BitConverter.ToInt16(data, 0);
                case TypeClass.DWord:
                case TypeClass.UDINT:
                    return BitConverter.ToUInt32(data, 0);
                case TypeClass.DINT:
                    return BitConverter.ToInt32(data, 0);
                case TypeClass.LWORD:
                case TypeClass.ULINT:
                    return BitConverter.ToUInt64(data, 0);
                case TypeClass.LINT:
                    return BitConverter.ToInt64(data, 0);
                case TypeClass.REAL:
                    return BitConverter.ToSingle(data, 0);
                case TypeClass.LREAL:
                    return BitConverter.ToDouble(data, 0);
                case TypeClass.STRING:
                    int nEnd = Array.IndexOf(data, (byte)0);
                    return Encoding.Default.GetString(data, 0, nEnd < 0 ? data.Length : nEnd);
                default:
                    throw new NotSupportedException("No raw values of the type class " + typeClass + ".");
            }
        }

        /// <summary>The bytes of the value of the type (an array: the elements' bytes one after the other).</summary>
        public static byte[] ToRaw(object value, ICompiledType type, ByteOrder order)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (type.Class == TypeClass.Array)
            {
                int nElement = type.BaseType.Size(null);
                int nCount = type.Size(null) / nElement;
                byte[] result = new byte[nCount * nElement];
                object[] elements = value as object[] ?? new[] { value };
                for (int i = 0; i < nCount && i < elements.Length; i++)
                    ElementaryBytes(elements[i], type.BaseType.Class, nElement, order).CopyTo(result, i * nElement);
                return result;
            }
            return ElementaryBytes(value, type.Class, type.Class == TypeClass.STRING ? -1 : type.Size(null), order);
        }

        static byte[] ElementaryBytes(object value, TypeClass typeClass, int nSize, ByteOrder order)
        {
            byte[] data;
            switch (typeClass)
            {
                case TypeClass.BOOL:
                case TypeClass.BIT:
                    data = new[] { Convert.ToBoolean(value) ? (byte)1 : (byte)0 };
                    break;
                case TypeClass.REAL:
                    data = BitConverter.GetBytes(Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case TypeClass.LREAL:
                    data = BitConverter.GetBytes(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case TypeClass.STRING:
                    byte[] text = Encoding.Default.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                    data = new byte[text.Length + 1];
                    text.CopyTo(data, 0);
                    return data;
                default:
                    if (!IsElementary(typeClass))
                        throw new NotSupportedException("No raw values of the type class " + typeClass + ".");
                    long lValue = value is ulong ? unchecked((long)(ulong)value) : Convert.ToInt64(value, System.Globalization.CultureInfo.InvariantCulture);
                    data = BitConverter.GetBytes(lValue);
                    break;
            }
            if (nSize > 0 && data.Length != nSize)
                Array.Resize(ref data, nSize);
            if (order == ByteOrder.MotorolaOrder)
                Array.Reverse(data);
            return data;
        }

        static bool IsElementary(TypeClass typeClass)
        {
            switch (typeClass)
            {
                case TypeClass.BOOL:
                case TypeClass.BIT:
                case TypeClass.BYTE:
                case TypeClass.USINT:
                case TypeClass.SINT:
                case TypeClass.Word:
                case TypeClass.UInt:
                case TypeClass.INT:
                case TypeClass.DWord:
                case TypeClass.UDINT:
                case TypeClass.DINT:
                case TypeClass.LWORD:
                case TypeClass.ULINT:
                case TypeClass.LINT:
                case TypeClass.REAL:
                case TypeClass.LREAL:
                case TypeClass.STRING:
                    return true;
                default:
                    return false;
            }
        }
    }
}
