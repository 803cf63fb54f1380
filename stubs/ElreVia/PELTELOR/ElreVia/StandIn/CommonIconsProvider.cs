// Stand-in of the host (IDE core) type CommonIconsProvider: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The stand-in's provider of the common icons: a plain 16x16 picture of each (the host's pictures are not in the repository).</summary>
    [TypeGuid("{5C2E8A41-7B19-4F63-9D0E-176000000001}")]
    public class CommonIconsProvider : ICommonIconsProvider
    {
        public Icon GetIcon(CommonIcons.CommonIconNames name)
        {
            // A folder: a filled body with a tab, written as a 32-bit icon file.
            const int size = 16;
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write((short)0); writer.Write((short)1); writer.Write((short)1);
            writer.Write((byte)size); writer.Write((byte)size); writer.Write((byte)0); writer.Write((byte)0);
            writer.Write((short)1); writer.Write((short)32);
            int nImageSize = 40 + size * size * 4 + size * 4;
            writer.Write(nImageSize); writer.Write(22);
            writer.Write(40); writer.Write(size); writer.Write(size * 2); writer.Write((short)1); writer.Write((short)32);
            writer.Write(0); writer.Write(size * size * 4); writer.Write(0); writer.Write(0); writer.Write(0); writer.Write(0);
            for (int y = size - 1; y >= 0; y--)
            {
                for (int x = 0; x < size; x++)
                {
                    bool bFolder = (y >= 4 && y < 14 && x >= 1 && x < 15) || (y >= 2 && y < 4 && x >= 1 && x < 7);
                    writer.Write(bFolder ? unchecked((int)0xFFDAA520) : 0);
                }
            }
            writer.Write(new byte[size * 4]);
            writer.Flush();
            stream.Position = 0;
            return new Icon(stream);
        }
    }
}
