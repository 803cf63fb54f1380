// Stand-in of the host (IDE core) type GraphicsHelper: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>Helpers for icons and pictures.</summary>
    public static class GraphicsHelper
    {
        /// <summary>Whether the stream (from its position, which is kept) holds an icon file: the header and its directory of images fit in the stream.</summary>
        public static bool IsWellformedIcon(Stream stream)
        {
            if (stream == null || !stream.CanRead || !stream.CanSeek)
                return false;
            long lStart = stream.Position;
            try
            {
                var reader = new BinaryReader(stream);
                if (stream.Length - lStart < 6)
                    return false;
                ushort reserved = reader.ReadUInt16();
                ushort type = reader.ReadUInt16();
                ushort count = reader.ReadUInt16();
                if (reserved != 0 || type != 1 || count == 0 || stream.Length - lStart < 6 + 16 * count)
                    return false;
                for (int i = 0; i < count; i++)
                {
                    reader.ReadBytes(8);
                    uint size = reader.ReadUInt32();
                    uint offset = reader.ReadUInt32();
                    if (size == 0 || offset + (long)size > stream.Length - lStart)
                        return false;
                }
                return true;
            }
            finally
            {
                stream.Position = lStart;
            }
        }

        /// <summary>The icon drawn at the size given (square).</summary>
        public static Icon ScaleIcon(Icon icon, int nSize)
        {
            if (icon == null)
                throw new ArgumentNullException("icon");
            using (var bitmap = new Bitmap(nSize, nSize))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.DrawIcon(icon, new Rectangle(0, 0, nSize, nSize));
                var stream = new MemoryStream();
                var writer = new BinaryWriter(stream);
                writer.Write((short)0); writer.Write((short)1); writer.Write((short)1);
                writer.Write((byte)nSize); writer.Write((byte)nSize); writer.Write((byte)0); writer.Write((byte)0);
                writer.Write((short)1); writer.Write((short)32);
                int nMaskRow = ((nSize + 31) / 32) * 4;
                writer.Write(40 + nSize * nSize * 4 + nSize * nMaskRow); writer.Write(22);
                writer.Write(40); writer.Write(nSize); writer.Write(nSize * 2); writer.Write((short)1); writer.Write((short)32);
                writer.Write(0); writer.Write(nSize * nSize * 4); writer.Write(0); writer.Write(0); writer.Write(0); writer.Write(0);
                for (int y = nSize - 1; y >= 0; y--)
                    for (int x = 0; x < nSize; x++)
                        writer.Write(bitmap.GetPixel(x, y).ToArgb());
                writer.Write(new byte[nSize * nMaskRow]);
                writer.Flush();
                stream.Position = 0;
                return new Icon(stream);
            }
        }
    }
}
