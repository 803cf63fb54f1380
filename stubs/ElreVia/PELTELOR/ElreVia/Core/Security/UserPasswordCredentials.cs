// Stand-in of the host (IDE core) type UserPasswordCredentials: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Security
{
    /// <summary>A user name with its password.</summary>
    public class UserPasswordCredentials
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
