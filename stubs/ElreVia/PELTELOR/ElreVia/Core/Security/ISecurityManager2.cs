// Stand-in of the host (IDE core) type ISecurityManager2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>The security manager, face 2: with the certificate checks.</summary>
    public interface ISecurityManager2 : ISecurityManager
    {
        IX509CertificateProvider X509CertificateProvider { get; }

        /// <summary>The user logged in to the security manager, or null.</summary>
        object CurrentUser { get; }
    }
}
