// Stand-in of the host (IDE core) type ISecurityManager: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>The security services of the host.</summary>
    public interface ISecurityManager
    {
        /// <summary>The TLS communication validator of the node of a device object.</summary>
        ITlsCommunicationValidator GetTlsCommunicationValidator(string stNodeName, IDeviceIdentification deviceId, Guid objectGuid);

        /// <summary>Whether the certificate is self-signed and not among the trusted ones.</summary>
        bool IsUntrustedSelfSignedCertificate(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate);
    }
}
