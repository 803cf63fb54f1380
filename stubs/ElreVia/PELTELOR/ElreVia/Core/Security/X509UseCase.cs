// Stand-in of the host (IDE core) type X509UseCase: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>What a certificate is checked for.</summary>
    public enum X509UseCase
    {
        Signing,
        // Use cases 067 names (added for this build): signing the application, encrypting it with the application password.
        SignApp,
        EncryptWithAppPassword
    }
}
