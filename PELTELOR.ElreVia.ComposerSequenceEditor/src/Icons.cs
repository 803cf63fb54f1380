// Written for this build: part of 004's own code that was not shipped (its icons; the pictures are blank placeholders).
using System.Drawing;
using System.IO;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The icons of the sequence editor's cells. Their pictures were not shipped: each is a blank 16x16 icon.</summary>
    internal static class Icons
    {
        public static Icon OptionsEditorSmall => Blank();

        public static Icon TargetMissing => Blank();

        public static Icon Slot => Blank();

        public static Icon Slot_Opt_Ref => Blank();

        public static Icon Slot_Mand_Ref => Blank();

        public static Icon Slot_Multi_Ref => Blank();

        /// <summary>A new blank (white) 16x16 icon, 32 bits per pixel.</summary>
        internal static Icon Blank()
        {
            const int n = 16;
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            int nPixels = n * n * 4, nMask = n * 4, nImage = 40 + nPixels + nMask;
            w.Write((short)0); w.Write((short)1); w.Write((short)1);          // icon directory: one image
            w.Write((byte)n); w.Write((byte)n); w.Write((byte)0); w.Write((byte)0);
            w.Write((short)1); w.Write((short)32); w.Write(nImage); w.Write(6 + 16);
            w.Write(40); w.Write(n); w.Write(2 * n); w.Write((short)1); w.Write((short)32); // bitmap header (XOR and AND masks)
            w.Write(0); w.Write(nPixels); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
            for (int i = 0; i < n * n; i++)
                w.Write(unchecked((int)0xFFFFFFFF));
            w.Write(new byte[nMask]);
            w.Flush();
            stream.Position = 0;
            return new Icon(stream);
        }
    }
}
