// Stand-in of the host (IDE core) type SafetyCrcCalculator: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SafetyEditor
{
    /// <summary>
    /// The Ethernet CRC-32 (reflected polynomial 0xEDB88320) continued from the given start value,
    /// without final inversion, so that a CRC can be carried on over several pieces.
    /// </summary>
    [TypeGuid("{20A6DD3D-FC94-471f-829D-DC1210906ACB}")]
    public class SafetyCrcCalculator : ISafetyCrcCalculator
    {
        static readonly uint[] s_table = CreateTable();

        public uint CalculateEther32Crc(uint uiStart, byte[] abyData)
        {
            if (abyData == null)
                throw new ArgumentNullException("abyData");
            uint crc = uiStart;
            foreach (byte b in abyData)
                crc = s_table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        /// <summary>The code word counts as its four bytes, low byte first.</summary>
        public uint CalculateEther32Crc(uint uiStart, int nCodeword)
        {
            return CalculateEther32Crc(uiStart, BitConverter.GetBytes(nCodeword));
        }

        static uint[] CreateTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }
    }
}
