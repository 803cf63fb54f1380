// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleMetaData: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The description of a module (std.Meta); its icon is a blank one (the stand-in reads no icon files).</summary>
    public class ModuleMetaData : IModuleMetaData2
    {
        public string Description { get; set; } = string.Empty;

        public string Category { get; set; } = string.Empty;

        public string InstPrefix { get; set; } = string.Empty;

        public string DefaultInstName { get; set; } = string.Empty;

        /// <summary>A new blank (white) 16x16 icon.</summary>
        public Icon SmallIcon
        {
            get
            {
                const int n = 16;
                var stream = new System.IO.MemoryStream();
                var w = new System.IO.BinaryWriter(stream);
                int nPixels = n * n * 4, nMask = n * 4;
                w.Write((short)0); w.Write((short)1); w.Write((short)1);
                w.Write((byte)n); w.Write((byte)n); w.Write((byte)0); w.Write((byte)0);
                w.Write((short)1); w.Write((short)32); w.Write(40 + nPixels + nMask); w.Write(22);
                w.Write(40); w.Write(n); w.Write(2 * n); w.Write((short)1); w.Write((short)32);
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
}
