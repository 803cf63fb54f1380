// Stand-in of the host (IDE core) type IX509CertificateProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>Checks certificates for a use.</summary>
    public interface IX509CertificateProvider
    {
        /// <summary>Throws when the certificates are not valid for the use at the time.</summary>
        void ValidateCertificates(X509UseCase useCase, System.Security.Cryptography.X509Certificates.X509Certificate2Collection certificates, DateTime validationTime);

        /// <summary>Whether the security policy enforces the use case (e.g. signed applications only).</summary>
        bool IsUseCaseEnforced(X509UseCase useCase);

        /// <summary>The certificate of the store for that use case with that thumbprint, or null.</summary>
        System.Security.Cryptography.X509Certificates.X509Certificate2 GetCertForThumbprint(X509UseCase useCase, string stThumbprint);
    }
}
