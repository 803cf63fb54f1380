// Stand-in of the host (IDE core) type DataNodeWriters: a plain replacement so the parts compile and run; not the real host.
using System.Text;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Members of IDataNodeWriter as the parts call them, written through its own members.</summary>
    public static class DataNodeWriters
    {
        /// <summary>Writes the string in the encoding, ended by a zero byte.</summary>
        public static void Write(this IDataNodeWriter writer, string value, Encoding encoding)
        {
            writer.Write(encoding.GetBytes(value ?? string.Empty));
            writer.Write((byte)0);
        }

        /// <summary>Writes <paramref name="nCount"/> bytes of the data from <paramref name="nOffset"/> on.</summary>
        public static void Write(this IDataNodeWriter writer, byte[] data, int nOffset, int nCount)
        {
            var part = new byte[nCount];
            System.Array.Copy(data, nOffset, part, 0, nCount);
            writer.Write(part);
        }

        /// <summary>Writes a signed 32-bit number (Intel byte order).</summary>
        public static void Write(this IDataNodeWriter writer, int value)
        {
            writer.Write(unchecked((uint)value));
        }
    }
}
