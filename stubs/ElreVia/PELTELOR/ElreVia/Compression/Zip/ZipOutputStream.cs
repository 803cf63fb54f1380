// Stand-in of the host (IDE core) type ZipOutputStream: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;
using System.IO.Compression;

namespace PELTELOR.ElreVia.Compression.Zip
{
    /// <summary>
    /// Writes a zip archive entry by entry: <see cref="PutNextEntry"/> starts an entry, writes go into it. Closing
    /// finishes the archive and closes the underlying stream. (Over System.IO.Compression; the comment is kept as
    /// the archive's comment is not written by that library.)
    /// </summary>
    public class ZipOutputStream : Stream
    {
        private readonly Stream _baseStream;
        private ZipArchive _archive;
        private Stream _entryStream;
        private CompressionLevel _level = CompressionLevel.Optimal;

        public ZipOutputStream(Stream baseStream)
        {
            if (baseStream == null)
                throw new ArgumentNullException("baseStream");
            _baseStream = baseStream;
            _archive = new ZipArchive(baseStream, ZipArchiveMode.Create, true);
        }

        /// <summary>0 stores, 1 to 5 compress fast, above that compress best.</summary>
        public void SetLevel(int nLevel)
        {
            _level = nLevel <= 0 ? CompressionLevel.NoCompression : nLevel <= 5 ? CompressionLevel.Fastest : CompressionLevel.Optimal;
        }

        /// <summary>The archive's comment (not written by the stand-in).</summary>
        public void SetComment(string stComment)
        {
            Comment = stComment;
        }

        public string Comment { get; private set; }

        /// <summary>Ends the current entry and starts a new one.</summary>
        public void PutNextEntry(ZipEntry entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry");
            if (_archive == null)
                throw new ObjectDisposedException("ZipOutputStream");
            _entryStream?.Dispose();
            _entryStream = _archive.CreateEntry(entry.Name, _level).Open();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (_entryStream == null)
                throw new InvalidOperationException("No entry has been started.");
            _entryStream.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            _entryStream?.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _archive != null)
            {
                _entryStream?.Dispose();
                _entryStream = null;
                _archive.Dispose();
                _archive = null;
                _baseStream.Dispose();
            }
            base.Dispose(disposing);
        }

        public override bool CanRead { get { return false; } }

        public override bool CanSeek { get { return false; } }

        public override bool CanWrite { get { return _archive != null; } }

        public override long Length { get { throw new NotSupportedException(); } }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
