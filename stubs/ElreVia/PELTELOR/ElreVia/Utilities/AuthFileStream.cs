// Stand-in of the host (IDE core) type AuthFileStream: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>A file stream opened through the host's file access (a plain FileStream in the stand-in).</summary>
    public class AuthFileStream : FileStream
    {
        public AuthFileStream(string stPath, FileMode mode)
            : base(stPath, mode)
        {
        }

        public AuthFileStream(string stPath, FileMode mode, FileAccess access)
            : base(stPath, mode, access)
        {
        }

        public AuthFileStream(string stPath, FileMode mode, FileAccess access, FileShare share)
            : base(stPath, mode, access, share)
        {
        }
    }
}
