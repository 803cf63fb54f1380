// Stand-in of the host (IDE core) type Int64Union: a plain replacement so the parts compile and run; not the real host.
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// The eight bytes of a 64-bit value seen as one long, two 32-bit halves, four 16-bit quarters, eight bytes, a
    /// double or (in the low half) a float. The numbered parts count from the least significant end on every
    /// machine: m_uint0 is the low half, m_uint1 the high one.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct Int64Union
    {
        [FieldOffset(0)] public long m_long;
        [FieldOffset(0)] public ulong m_ulong;
        [FieldOffset(0)] public double m_double;
        [FieldOffset(0)] public float m_float;
        [FieldOffset(0)] public uint m_uint0;
        [FieldOffset(4)] public uint m_uint1;
        [FieldOffset(0)] public int m_int0;
        [FieldOffset(4)] public int m_int1;
        [FieldOffset(0)] public ushort m_ushort0;
        [FieldOffset(2)] public ushort m_ushort1;
        [FieldOffset(4)] public ushort m_ushort2;
        [FieldOffset(6)] public ushort m_ushort3;
        [FieldOffset(0)] public byte m_byte0;
        [FieldOffset(1)] public byte m_byte1;
        [FieldOffset(2)] public byte m_byte2;
        [FieldOffset(3)] public byte m_byte3;
        [FieldOffset(4)] public byte m_byte4;
        [FieldOffset(5)] public byte m_byte5;
        [FieldOffset(6)] public byte m_byte6;
        [FieldOffset(7)] public byte m_byte7;

        /// <summary>A union with all bits zero.</summary>
        public static Int64Union Empty()
        {
            return new Int64Union();
        }
    }
}
