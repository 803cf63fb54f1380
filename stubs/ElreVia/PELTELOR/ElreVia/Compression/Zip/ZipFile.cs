// Stand-in of the host (IDE core) type ZipFile: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;
using System.IO.Compression;

namespace PELTELOR.ElreVia.Compression.Zip
{
    /// <summary>A zip archive opened for reading its entries (over System.IO.Compression).</summary>
    public class ZipFile : IDisposable
    {
        private readonly ZipArchive _archive;

        public ZipFile(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            _archive = new ZipArchive(stream, ZipArchiveMode.Read, true);
        }

        /// <summary>The content of the entry, or null when the archive has no entry of that name.</summary>
        public Stream GetInputStream(string stEntryName)
        {
            ZipArchiveEntry entry = _archive.GetEntry(stEntryName);
            if (entry == null)
                return null;
            var content = new MemoryStream();
            using (Stream stream = entry.Open())
                stream.CopyTo(content);
            content.Position = 0;
            return content;
        }

        public void Dispose()
        {
            _archive.Dispose();
        }
    }
}
