/*
 * Accumulates a 16- or 32-bit CRC byte by byte, most significant bit first, from strings, bytes
 * and integers, keeping the running value in one field that every AddData call updates. Width and
 * byte-order mode are fixed at construction, and the integer overloads and result properties
 * assert that they match that mode.
 */
using System;
using System.Text;

namespace PELTELOR.ElreVia.Safety.GSDConverter
{
    //CRC-16  C(x)= x16 + x14 + x11 + x10 + x9 + x7 + x5 + x3 + x + 1
    //CRC-32  C(x)= x32 + x31 + x30 + x29 + x28 + x26 + x23 + x21 + x19 + x18 + x15 + x14 + x13 + x12 + x11 + x9 + x8 + x4 + x + 1
    [ConditionalActivateMessages("AP.Safety")]
    class ProfiSafeCRCCalculator
    {
        public const ushort CRC_POLYNOM16 = 0x4EAB;
        public const uint CRC_POLYNOM32 = 0xF4ACFB13;

        private uint _uiCrc = 0;
        private bool _bigEndian = false;
        private bool _b32bit = false;
        internal ProfiSafeCRCCalculator(uint uiCrc, bool b32bit, bool bigEndian)
        {
            _uiCrc = uiCrc;
            _bigEndian = bigEndian;
            _b32bit = b32bit;
        }

        /// <summary>
        /// This constructor leaves the calculator in 16-bit mode with big-endian off, so the long
        /// overload can be used but the ushort one cannot.
        /// </summary>
        internal ProfiSafeCRCCalculator(uint uiCrc)
        {
            _uiCrc = uiCrc;
        }

        public uint Crc32
        {
            get
            {
                ExceptionFactory.Assert(_b32bit);
                return _uiCrc;
            }
        }
        
        public ushort Crc16
        {
            get
            {
                ExceptionFactory.Assert(!_b32bit);
                return (ushort)_uiCrc;
            }
        }

        /// <summary>
        /// Strings are fed as their UTF-8 bytes with no length or terminator, so an empty string
        /// leaves the CRC unchanged.
        /// </summary>
        internal void AddData(string stValue)
        {
            byte[] dataBytes = Encoding.UTF8.GetBytes(stValue);
            AddData(dataBytes);
        }

        internal void AddData(byte data)
        {
            _uiCrc = CalcCRC(_uiCrc, data);
        }
        
        internal void AddData(byte[] data)
        {
            foreach (byte byData in data)
            {
                _uiCrc = CalcCRC(_uiCrc, byData);
            }
        }

        /// <summary>
        /// Feeds the first dataLen bytes of the value in BitConverter order, which is low byte
        /// first on a little-endian machine, up to a cap of 8. For example, 0x0102 with dataLen 2
        /// feeds 0x02 and then 0x01.
        /// </summary>
        internal void AddData(long lValue, uint dataLen)
        {
            ExceptionFactory.Assert(!_bigEndian);
            byte[] data = BitConverter.GetBytes(lValue);

            for (int i = 0; i < dataLen && i < 8; ++i)
            {
                _uiCrc = CalcCRC(_uiCrc, data[i]);
            }
        }

        internal void AddData(ushort sValue)
        {
            ExceptionFactory.Assert(_bigEndian);
            byte[] data = BitConverter.GetBytes(sValue);

            // Index 1 comes before index 0, which feeds the high byte first on a little-endian
            // machine.
            for (int i = 1; i >= 0; --i)
            {
                _uiCrc = CalcCRC(_uiCrc, data[i]);
            }
        }

        private uint CalcCRC(uint uiCrc, byte byData)
        {
            uint uiReturn;
            if (_b32bit)
            {
                uiReturn = CalcCRC32(uiCrc, byData);
            }
            else
            {
                uiReturn = CalcCRC16((ushort)uiCrc, byData);
            }
            return uiReturn;
        }
        private uint CalcCRC32(uint uiCrc, byte byData)
        {
            for (int iBitNr = 1; iBitNr <= 8; ++iBitNr)
            {
                // When the CRC's top bit equals the next data bit, the CRC is only shifted;
                // otherwise it is shifted and then XORed with the polynomial.
                if (((uiCrc & 0x80000000) == 0x80000000) == ((byData & 0x80) == 0x80))
                {
                    uiCrc <<= 1;
                }
                else
                {
                    uiCrc <<= 1;
                    uiCrc ^= CRC_POLYNOM32;
                }
                byData <<= 1;
            }
            return uiCrc;
        }

        private ushort CalcCRC16(ushort usCrc, byte byData)
        {
            for (int iBitNr = 1; iBitNr <= 8; ++iBitNr)
            {
                // The compound shift on a ushort drops bits above 16. Starting from 0, a zero byte
                // leaves the CRC at 0, while byte 0x80 differs in its first bit and makes the CRC
                // 0x4EAB before seven more steps.
                if (((usCrc & 0x8000) == 0x8000) == ((byData & 0x80) == 0x80))
                {
                    usCrc <<= 1;
                }
                else
                {
                    usCrc <<= 1;
                    usCrc ^= CRC_POLYNOM16;
                }

                byData <<= 1;
            }
            return usCrc;
        }
    }
}
