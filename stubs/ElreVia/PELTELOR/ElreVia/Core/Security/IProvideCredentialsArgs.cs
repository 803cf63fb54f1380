// Stand-in of the host (IDE core) type IProvideCredentialsArgs: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>A request for login credentials; the one who answers sets <see cref="Credentials"/>.</summary>
    public interface IProvideCredentialsArgs
    {
        CredentialsType SupportedCredentialTypes { get; }

        UserPasswordCredentials Credentials { get; set; }
    }
}
