// Stand-in of the host (IDE core) type BitHelper: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// Bit fields of instruction words and byte order: a field is given by the position of its lowest bit (0 is
    /// the least significant bit) and its length in bits.
    /// </summary>
    public static class BitHelper
    {
        static uint Mask(int nLength)
        {
            return nLength >= 32 ? uint.MaxValue : (1u << nLength) - 1u;
        }

        /// <summary>The field of the value (0..2^length-1).</summary>
        public static uint GetBits(uint ui, int nPosition, int nLength)
        {
            return (ui >> nPosition) & Mask(nLength);
        }

        /// <summary>The bit of the value: 0 or 1.</summary>
        public static uint GetBit(uint ui, int nPosition)
        {
            return (ui >> nPosition) & 1u;
        }

        /// <summary>Writes the low bits of the value into the field; the other bits stay as they are.</summary>
        public static void SetBits(ref uint ui, int nPosition, int nLength, uint uiValue)
        {
            uint mask = Mask(nLength) << nPosition;
            ui = (ui & ~mask) | ((uiValue << nPosition) & mask);
        }

        public static void SetBit(ref uint ui, int nPosition, bool bSet)
        {
            if (bSet)
                ui |= 1u << nPosition;
            else
                ui &= ~(1u << nPosition);
        }

        /// <summary>The 32-bit word of the two halves (the high half in bits 16..31).</summary>
        public static uint MakeLong(ushort usLow, ushort usHigh)
        {
            return ((uint)usHigh << 16) | usLow;
        }

        public static ushort LoWord(uint ui)
        {
            return (ushort)ui;
        }

        public static byte LoByte(ushort us)
        {
            return (byte)us;
        }

        /// <summary>The field of nBits bits read as a two's complement number.</summary>
        public static int SignExtend(uint uiValue, int nBits)
        {
            int nShift = 32 - nBits;
            return ((int)(uiValue << nShift)) >> nShift;
        }

        /// <summary>True when the value is a two's complement number of nBits bits.</summary>
        public static bool FitsInSigned(int nValue, int nBits)
        {
            long lLimit = 1L << (nBits - 1);
            return nValue >= -lLimit && nValue < lLimit;
        }

        /// <summary>True when the value is an unsigned number of nBits bits.</summary>
        public static bool FitsInUnsigned(uint uiValue, int nBits)
        {
            return nBits >= 32 || uiValue < (1u << nBits);
        }

        /// <summary>True for 1, 2, 4, ...; nShift is then the exponent (-1 otherwise).</summary>
        public static bool IsPowerOfTwo(ulong ulValue, out int nShift)
        {
            nShift = -1;
            if (ulValue == 0 || (ulValue & (ulValue - 1)) != 0)
                return false;
            nShift = 0;
            while ((ulValue >> nShift) != 1)
                nShift++;
            return true;
        }

        /// <summary>The value rounded up to the next multiple of the alignment (itself when it is one).</summary>
        public static uint Align(uint uiValue, byte byAlignment)
        {
            if (byAlignment <= 1 || uiValue % byAlignment == 0)
                return uiValue;
            return uiValue + byAlignment - uiValue % byAlignment;
        }

        /// <summary>The value with its bytes in reverse order (little endian to big endian and back).</summary>
        public static uint Swap(uint ui)
        {
            return (ui >> 24) | ((ui >> 8) & 0xFF00u) | ((ui << 8) & 0xFF0000u) | (ui << 24);
        }

        public static int Swap(int n)
        {
            return unchecked((int)Swap((uint)n));
        }

        public static ushort Swap(ushort us)
        {
            return (ushort)((us >> 8) | (us << 8));
        }

        public static ulong Swap(ulong ul)
        {
            return ((ulong)Swap((uint)ul) << 32) | Swap((uint)(ul >> 32));
        }

        public static void Swap(ref uint ui)
        {
            ui = Swap(ui);
        }

        public static void Swap(ref ulong ul)
        {
            ul = Swap(ul);
        }
    }
}
