// Stand-in of the host (IDE core) type IOnlineX509CertificateAgent: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The certificate store of a controller (an online device that has one).</summary>
    public interface IOnlineX509CertificateAgent
    {
        IList<IOnlineX509Scenario> ListScenarios();
        X509Certificate2Collection ListCerts(OnlineX509TrustLevel trustLevel, object reserved);
        /// <summary>Starts creating a self-signed certificate for the scenario; a handle to check the operation with (0xFFFF: failed).</summary>
        ushort CreateSelfSignedCert(ushort scenarioId, uint keyLength, uint validityDays, object reserved);
        OnlineX509CertStates CheckCertOperation(ushort operationHandle, OnlineX509Operation operation, bool bRemoveWhenDone);
        X509Certificate2 UploadCert(byte[] thumbprint, OnlineX509TrustLevel trustLevel, object reserved);
        void DeleteCert(byte[] thumbprint, OnlineX509TrustLevel trustLevel, bool bConfirmed, object reserved);
    }
}
