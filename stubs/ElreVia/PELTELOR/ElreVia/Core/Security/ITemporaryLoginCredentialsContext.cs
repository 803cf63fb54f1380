// Stand-in of the host (IDE core) type ITemporaryLoginCredentialsContext: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>Answers the online layer's requests for login credentials for a while (e.g. while a script runs).</summary>
    public interface ITemporaryLoginCredentialsContext
    {
        /// <summary>True when it set the credentials of <paramref name="args"/>.</summary>
        bool QueryForCredentials(object sender, IProvideCredentialsArgs args);

        /// <summary>The other sources the online layer may ask when this context gives none.</summary>
        CredentialSourceKind PermittedSourceKindsForFallback { get; }
    }
}
