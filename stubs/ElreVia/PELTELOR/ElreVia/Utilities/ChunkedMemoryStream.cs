// Stand-in of the host (IDE core) type ChunkedMemoryStream: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>A memory stream for large content (a plain MemoryStream in the stand-in; ToArray works after Close).</summary>
    public class ChunkedMemoryStream : MemoryStream
    {
        public ChunkedMemoryStream()
        {
        }

        /// <summary>A stream that reads the bytes given.</summary>
        public ChunkedMemoryStream(byte[] buffer)
            : base(buffer)
        {
        }

        /// <summary>A stream that reads <paramref name="nCount"/> bytes of the buffer from <paramref name="nIndex"/>.</summary>
        public ChunkedMemoryStream(byte[] buffer, int nIndex, int nCount)
            : base(buffer, nIndex, nCount)
        {
        }
    }
}
