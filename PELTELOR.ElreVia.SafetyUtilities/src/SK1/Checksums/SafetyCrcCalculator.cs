// Missing code of the safety family (the safety utilities were not shipped): written for this build.
namespace PELTELOR.ElreVia.SafetyUtilities.SK1.Checksums
{
    /// <summary>Checksums of the files that safety plug-ins write.</summary>
    public class SafetyCrcCalculator
    {
        private const uint ETHER32_POLYNOM_REFLECTED = 0xEDB88320;

        private static readonly uint[] s_ether32Table = CreateEther32Table();

        /// <summary>
        /// The Ethernet CRC-32 (IEEE 802.3) of the data, continuing from a previous CRC (0 to
        /// start): e.g. the bytes of "123456789" give 0xCBF43926.
        /// </summary>
        public uint CalculateEther32Crc(uint uiStartCrc, byte[] data)
        {
            uint uiCrc = ~uiStartCrc;
            foreach (byte byData in data)
            {
                uiCrc = s_ether32Table[(uiCrc ^ byData) & 0xFF] ^ (uiCrc >> 8);
            }
            return ~uiCrc;
        }

        private static uint[] CreateEther32Table()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? ETHER32_POLYNOM_REFLECTED ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }
    }
}
