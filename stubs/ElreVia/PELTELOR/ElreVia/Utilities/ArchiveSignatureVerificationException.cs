// Stand-in of the host (IDE core) type ArchiveSignatureVerificationException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>The signature of a signed archive does not match its content.</summary>
    public class ArchiveSignatureVerificationException : Exception
    {
        public ArchiveSignatureVerificationException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
