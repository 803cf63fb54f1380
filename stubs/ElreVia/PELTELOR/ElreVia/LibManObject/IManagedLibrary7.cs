// Stand-in of the host (IDE core) type IManagedLibrary7: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library installed in a repository, face 7. (Members are added as parts need them.)</summary>
    public interface IManagedLibrary7 : IManagedLibrary6
    {
        /// <summary>The certificate of the time stamp authority that stamped the signature, or null.</summary>
        System.Security.Cryptography.X509Certificates.X509Certificate2 TSACertificate { get; }

        /// <summary>Sets whether the library's certificate counts as expired (until the signature is checked again).</summary>
        void SetCertificateExpired(bool bValue);
    }
}
