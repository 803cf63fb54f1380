// Stand-in of the host (IDE core) type SecurityManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's security services as far as the stand-in has them: the user's trust in self-signed certificates (kept
    /// for the run). It has no certificate store and no TLS validation: X509CertificateProvider and the validators are
    /// null.
    /// </summary>
    [TypeGuid("{5E0B7C2A-93D4-4F1E-A6B8-2C7D19E4F360}")]
    public class SecurityManager : ISecurityManager3
    {
        readonly HashSet<string> _trustedThumbprints = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public ITlsCommunicationValidator GetTlsCommunicationValidator(string stNodeName, IDeviceIdentification deviceId, Guid objectGuid)
        {
            return null;
        }

        public IX509CertificateProvider X509CertificateProvider
        {
            get { return null; }
        }

        /// <summary>The stand-in has no user management: no user is logged in.</summary>
        public object CurrentUser
        {
            get { return null; }
        }

        /// <summary>Self-signed (subject is issuer) and not trusted in this run; false for no certificate.</summary>
        public bool IsUntrustedSelfSignedCertificate(X509Certificate2 certificate)
        {
            if (certificate == null || certificate.Subject != certificate.Issuer)
                return false;
            lock (_trustedThumbprints)
                return !_trustedThumbprints.Contains(certificate.Thumbprint);
        }

        /// <summary>The stand-in asks no user: the certificate is trusted for the run (true), and X509CertificateTrusted is raised.</summary>
        public bool TrustCertificate(X509Certificate2 certificate)
        {
            if (certificate == null)
                return false;
            lock (_trustedThumbprints)
                _trustedThumbprints.Add(certificate.Thumbprint);
            X509CertificateTrusted?.Invoke(this, new X509CertificateTrustEventArgs(certificate));
            return true;
        }

        public event EventHandler<X509CertificateTrustEventArgs> X509CertificateTrusted;
    }
}
