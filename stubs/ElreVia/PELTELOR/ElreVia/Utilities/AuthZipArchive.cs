// Stand-in of the host (IDE core) type AuthZipArchive: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>
    /// A zip archive that may carry a signature of its content. The stand-in reads no signatures: an archive
    /// supports no verification, is not verified and has no certificate.
    /// </summary>
    public class AuthZipArchive : ZipArchive
    {
        public AuthZipArchive(Stream stream)
            : this(stream, ZipArchiveMode.Read)
        {
        }

        public AuthZipArchive(Stream stream, ZipArchiveMode mode)
            : base(stream, mode, true)
        {
        }

        public bool SupportsVerification { get { return false; } }

        public bool IsVerified { get { return false; } }

        public X509Certificate2 Certificate { get { return null; } }

        public X509Certificate2 TSACertificate { get { return null; } }

        public DateTime Timestamp { get { return DateTime.MinValue; } }

        /// <summary>The result of the signature check; null, as there is none.</summary>
        public ZipArchiveVerificationState VerificationState { get { return null; } }
    }
}
