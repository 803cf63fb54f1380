using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration 
{
    /// <summary>
    /// Get things done about SSL server trust (only those failures which
    /// can be users decision; other failures cause abortion)
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnSslServerTrustAuthenticationInfo : ISvnAuthenticationInfo
    {
        /// <summary>
        /// Certificate data of the peer in PEM format.
        /// Is <code>null</code> if not available.
        /// </summary>
        string CertificateValue { get; }

        /// <summary>
        /// Issuer (Authority) of the server certificate
        /// Is <code>null</code> if not available.
        /// </summary>
        string Issuer { get; }

        /// <summary>
        /// Date of expiration of certificate
        /// Is <code>null</code> if not available.
        /// </summary>
        string ValidUntil { get; }

        /// <summary>
        /// Date of issuance of certificate
        /// Is <code>null</code> if not available.
        /// </summary>
        string ValidFrom { get; }

        /// <summary>
        /// Certificate fingerprint
        /// Is <code>null</code> if not available.
        /// </summary>
        string Fingerprint { get; }

        /// <summary>
        /// Host name (CommonName) of the peer certificate
        /// Is <code>null</code> if not available.
        /// </summary>
        string CommonName { get; }

        /// <summary>
        /// Failures which client currently accepts. Full acceptance should be
        /// assigned to <see cref="Failures"/> property to force proceeding
        /// authentication. You can assign null here.
        /// </summary>
        SvnCertificateTrustFailures AcceptedFailures { get; set; }

        /// <summary>
        /// Dictionary of explanations for failures. If a failure has no explanation
        /// in this dictionary, you should offer localized default explanation.
        /// </summary>
        IDictionary<SvnCertificateTrustFailures, string> FailureExplanations { get; }

        /// <summary>
        /// Failures found by the runtime. If a failure is found, but not contained 
        /// in the AcceptedFailures, the client has to asked the to user and once
        /// the user accepts, AcceptedFailures should be set and the operation
        /// restarted.
        /// </summary>
        SvnCertificateTrustFailures Failures { get; }
    } 
}
