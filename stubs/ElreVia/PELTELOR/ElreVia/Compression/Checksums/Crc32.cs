// Stand-in of the host (IDE core) type Crc32: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Compression.Checksums
{
    /// <summary>The CRC-32 checksum of zip entries (polynomial 0xEDB88320).</summary>
    public class Crc32
    {
        static readonly uint[] s_table = CreateTable();
        uint _crc;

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

        /// <summary>The checksum of the bytes added since the last reset.</summary>
        public long Value
        {
            get { return _crc; }
        }

        public void Reset()
        {
            _crc = 0;
        }

        public void Update(byte[] buffer)
        {
            Update(buffer, 0, buffer.Length);
        }

        public void Update(byte[] buffer, int nOffset, int nCount)
        {
            uint c = _crc ^ 0xFFFFFFFF;
            for (int i = nOffset; i < nOffset + nCount; i++)
                c = s_table[(c ^ buffer[i]) & 0xFF] ^ (c >> 8);
            _crc = c ^ 0xFFFFFFFF;
        }
    }
}
