// Missing code of part 197 (the IEC unit test element of the test manager; its pictures were not shipped), written
// for this build: each icon is a blank placeholder.
using System.Drawing;
using System.IO;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin
{
    internal static class Resources
    {
        internal static Icon Icon_IecUnitTest => BlankIcon();
        internal static Icon Icon_TestPou => BlankIcon();

        /// <summary>A transparent 16x16 icon (32 bits a pixel), built as an .ico file in memory.</summary>
        static Icon BlankIcon()
        {
            const int SIZE = 16;
            int nPixels = SIZE * SIZE * 4, nMask = SIZE * 4, nImage = 40 + nPixels + nMask;
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write((short)0); writer.Write((short)1); writer.Write((short)1);            // icon directory: one image
            writer.Write((byte)SIZE); writer.Write((byte)SIZE); writer.Write((byte)0); writer.Write((byte)0);
            writer.Write((short)1); writer.Write((short)32); writer.Write(nImage); writer.Write(6 + 16);
            writer.Write(40); writer.Write(SIZE); writer.Write(SIZE * 2);                        // bitmap header (height: image and mask)
            writer.Write((short)1); writer.Write((short)32); writer.Write(0); writer.Write(nPixels + nMask);
            writer.Write(0); writer.Write(0); writer.Write(0); writer.Write(0);
            writer.Write(new byte[nPixels]);                                                     // transparent pixels
            writer.Write(new byte[nMask]);
            writer.Flush();
            stream.Position = 0;
            return new Icon(stream);
        }
    }
}
