// Stand-in of the host (IDE core) type X509CertificateTrustEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Security
{
    public class X509CertificateTrustEventArgs : EventArgs
    {
        public X509CertificateTrustEventArgs(X509Certificate2 trustedCertificate)
        {
            TrustedCertificate = trustedCertificate;
        }

        /// <summary>The certificate the user trusted.</summary>
        public X509Certificate2 TrustedCertificate { get; }
    }
}
