// Stand-in of the host (IDE core) type ServiceTagReaders: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Text;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Members of IServiceTagReader as the parts call them, read through its own members.</summary>
    public static class ServiceTagReaders
    {
        /// <summary>Reads a 32-bit number (Intel byte order).</summary>
        public static uint ReadUInt(this IServiceTagReader reader)
        {
            uint low = reader.ReadUShort();
            uint high = reader.ReadUShort();
            return (high << 16) | low;
        }

        /// <summary>Reads a signed 32-bit number (Intel byte order).</summary>
        public static int ReadInt(this IServiceTagReader reader)
        {
            return unchecked((int)reader.ReadUInt());
        }

        /// <summary>Reads a 64-bit number (Intel byte order).</summary>
        public static ulong ReadULong(this IServiceTagReader reader)
        {
            ulong low = reader.ReadUInt();
            ulong high = reader.ReadUInt();
            return (high << 32) | low;
        }

        /// <summary>Reads the next <paramref name="nCount"/> bytes of the tag's data.</summary>
        public static byte[] ReadBytes(this IServiceTagReader reader, int nCount)
        {
            if (nCount < 0)
                throw new ArgumentOutOfRangeException("nCount");
            var data = new byte[nCount];
            for (int i = 0; i < nCount; i++)
                data[i] = reader.ReadByte();
            return data;
        }

        /// <summary>Reads the rest of the tag's data as a string in the encoding, up to the first zero byte.</summary>
        public static string ReadString(this IServiceTagReader reader, Encoding encoding)
        {
            byte[] data = reader.ReadBytes();
            int nLength = Array.IndexOf(data, (byte)0);
            return encoding.GetString(data, 0, nLength < 0 ? data.Length : nLength);
        }
    }
}
