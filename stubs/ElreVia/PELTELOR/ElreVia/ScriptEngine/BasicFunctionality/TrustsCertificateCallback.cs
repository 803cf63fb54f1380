// Stand-in of the host (IDE core) type TrustsCertificateCallback: a plain replacement so the parts compile and run; not the real host.
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A script's answer whether the certificate of the node is trusted.</summary>
    public delegate bool TrustsCertificateCallback(X509Certificate2 certificate, X509Chain chain, string stNodeName);
}
