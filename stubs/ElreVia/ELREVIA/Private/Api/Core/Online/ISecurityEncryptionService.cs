// Stand-in of the host (IDE core) type ISecurityEncryptionService: a plain replacement so the parts compile and run; not the real host.
namespace ELREVIA.Private.Api.Core.Online
{
    /// <summary>Encrypts passwords for the controller's authentication (a system instance).</summary>
    public interface ISecurityEncryptionService
    {
        /// <summary>The proof of the password for the controller, from the salt, server id and iteration count it gave.</summary>
        byte[] EncryptPassword(uint cryptType, string stPassword, byte[] salt, string stServerId, uint iterations, EncryptionContext context);
    }
}
