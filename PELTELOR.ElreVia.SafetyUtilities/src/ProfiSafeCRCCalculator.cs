// Missing code of the safety family (the safety utilities were not shipped): written for this build.
using System;
using System.Text;

namespace PELTELOR.ElreVia.SafetyUtilities
{
    //CRC-16  C(x)= x16 + x14 + x11 + x10 + x9 + x7 + x5 + x3 + x + 1
    //CRC-32  C(x)= x32 + x31 + x30 + x29 + x28 + x26 + x23 + x21 + x19 + x18 + x15 + x14 + x13 + x12 + x11 + x9 + x8 + x4 + x + 1
    /// <summary>
    /// The PROFIsafe CRC (16 or 32 bits wide, most significant bit first) over bytes, texts
    /// (UTF-8) and numbers. Numbers go in with their bytes in the calculator's byte order: big
    /// endian (most significant byte first) or little endian.
    /// </summary>
    public class ProfiSafeCRCCalculator
    {
        /// <summary>The generator terms below the leading power (x16 or x32 falls out through the shift).</summary>
        public const ushort CRC_POLYNOM16 = 0x4EAB;
        public const uint CRC_POLYNOM32 = 0xF4ACFB13;

        private uint _uiCrc;
        private readonly bool _b32bit;
        private readonly bool _bigEndian;

        public ProfiSafeCRCCalculator(uint uiCrc, bool b32bit, bool bigEndian)
        {
            _uiCrc = uiCrc;
            _b32bit = b32bit;
            _bigEndian = bigEndian;
        }

        /// <summary>A 16-bit calculator taking numbers little endian.</summary>
        public ProfiSafeCRCCalculator(uint uiCrc)
            : this(uiCrc, false, false)
        {
        }

        /// <summary>The 32-bit CRC; only for a 32-bit calculator.</summary>
        public uint Crc32
        {
            get
            {
                if (!_b32bit)
                    throw new InvalidOperationException("The CRC of this calculator is 16 bits wide.");
                return _uiCrc;
            }
        }

        /// <summary>The 16-bit CRC; only for a 16-bit calculator.</summary>
        public ushort Crc16
        {
            get
            {
                if (_b32bit)
                    throw new InvalidOperationException("The CRC of this calculator is 32 bits wide.");
                return (ushort)_uiCrc;
            }
        }

        public void AddData(string stValue)
        {
            AddData(Encoding.UTF8.GetBytes(stValue));
        }

        public void AddData(byte data)
        {
            _uiCrc = _b32bit ? CalcCRC32(_uiCrc, data) : CalcCRC16((ushort)_uiCrc, data);
        }

        public void AddData(byte[] data)
        {
            foreach (byte byData in data)
            {
                AddData(byData);
            }
        }

        public void AddData(ushort usValue)
        {
            AddNumber(usValue, 2);
        }

        public void AddData(uint uiValue)
        {
            AddNumber(uiValue, 4);
        }

        private void AddNumber(ulong value, int nBytes)
        {
            for (int i = 0; i < nBytes; ++i)
            {
                int nShift = 8 * (_bigEndian ? nBytes - 1 - i : i);
                AddData((byte)(value >> nShift));
            }
        }

        private static uint CalcCRC32(uint uiCrc, byte byData)
        {
            for (int iBitNr = 1; iBitNr <= 8; ++iBitNr)
            {
                // When the top CRC bit and the top data bit differ, the shifted CRC takes the polynomial.
                bool bXor = ((uiCrc & 0x80000000) == 0x80000000) != ((byData & 0x80) == 0x80);
                uiCrc <<= 1;
                if (bXor)
                    uiCrc ^= CRC_POLYNOM32;
                byData <<= 1;
            }
            return uiCrc;
        }

        private static ushort CalcCRC16(ushort usCrc, byte byData)
        {
            for (int iBitNr = 1; iBitNr <= 8; ++iBitNr)
            {
                bool bXor = ((usCrc & 0x8000) == 0x8000) != ((byData & 0x80) == 0x80);
                usCrc <<= 1;
                if (bXor)
                    usCrc ^= CRC_POLYNOM16;
                byData <<= 1;
            }
            return usCrc;
        }
    }
}
