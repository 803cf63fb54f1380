// Stand-in of the host (IDE core) type Int32Union: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// The four bytes of a 32-bit value seen as an int, a uint, a float, two 16-bit halves or four bytes (numbered
    /// from the least significant end).
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct Int32Union
    {
        [FieldOffset(0)] public int m_int;
        [FieldOffset(0)] public uint m_uint;
        [FieldOffset(0)] public float m_float;
        [FieldOffset(0)] public ushort m_ushort0;
        [FieldOffset(2)] public ushort m_ushort1;
        [FieldOffset(0)] public byte m_byte0;
        [FieldOffset(1)] public byte m_byte1;
        [FieldOffset(2)] public byte m_byte2;
        [FieldOffset(3)] public byte m_byte3;

        /// <summary>A union with all bits zero.</summary>
        public static Int32Union Empty()
        {
            return new Int32Union();
        }

        /// <summary>Takes the value from the first four bytes of the array, least significant byte first.</summary>
        public void SetBytes(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 4)
                throw new ArgumentException("Four bytes expected.", "bytes");
            m_uint = (uint)(bytes[0] | (bytes[1] << 8) | (bytes[2] << 16) | (bytes[3] << 24));
        }

        /// <summary>Writes the value into the first four bytes of the array, least significant byte first.</summary>
        public void GetBytes(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 4)
                throw new ArgumentException("Room for four bytes expected.", "bytes");
            bytes[0] = (byte)m_uint;
            bytes[1] = (byte)(m_uint >> 8);
            bytes[2] = (byte)(m_uint >> 16);
            bytes[3] = (byte)(m_uint >> 24);
        }
    }
}
