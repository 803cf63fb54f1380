// Stand-in of the host (IDE core) type ISecurityManager3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>The security manager, face 3: the user's trust in self-signed certificates.</summary>
    public interface ISecurityManager3 : ISecurityManager2
    {
        /// <summary>Asks the user to trust the self-signed certificate; true when it is trusted now.</summary>
        bool TrustCertificate(X509Certificate2 certificate);

        /// <summary>A certificate became trusted.</summary>
        event EventHandler<X509CertificateTrustEventArgs> X509CertificateTrusted;
    }
}
