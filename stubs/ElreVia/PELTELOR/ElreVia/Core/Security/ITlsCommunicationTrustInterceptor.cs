// Stand-in of the host (IDE core) type ITlsCommunicationTrustInterceptor: a plain replacement so the parts compile and run; not the real host.
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>Asked by a TLS communication validator whether a node's certificate is trusted.</summary>
    public interface ITlsCommunicationTrustInterceptor
    {
        /// <summary>The validator it is registered with.</summary>
        ITlsCommunicationValidator3 CommunicationValidator { get; set; }

        bool TrustsCertificate(X509Certificate2 certificate, X509Chain chain, string stNodeName);
    }
}
