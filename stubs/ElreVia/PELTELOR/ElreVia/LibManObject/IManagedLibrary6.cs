// Stand-in of the host (IDE core) type IManagedLibrary6: a plain replacement so the parts compile and run; not the real host.
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibrary6 : IManagedLibrary5
    {
        /// <summary>The certificate the library is signed with, or null.</summary>
        X509Certificate2 Certificate { get; }

        /// <summary>Whether the library carries a signature that can be checked.</summary>
        bool SupportsVerification { get; }

        /// <summary>Whether the certificate the library is signed with has expired.</summary>
        bool IsCertificateExpired { get; }
    }
}
