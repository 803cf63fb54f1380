// Stand-in of the host (IDE core) type SecurityEncryptionService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Security.Cryptography;
using System.Text;
using ELREVIA.Private.Api.Core.Online;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The password encryption of the stand-in host (a system instance): the password is hashed with
    /// HMAC-SHA256 keyed by the salt, as often as the iteration count says (at least once), then the
    /// server id is signed with that key. There is one kind of encryption, whatever the crypt type.
    /// </summary>
    [TypeGuid("{9A4C2E71-5B3D-4F08-8E6A-1D7C3B9F2A45}")]
    [SystemInterface("ELREVIA.Private.Api.Core.Online.ISecurityEncryptionService")]
    public class SecurityEncryptionService : ISecurityEncryptionService
    {
        public byte[] EncryptPassword(uint cryptType, string stPassword, byte[] salt, string stServerId, uint iterations, EncryptionContext context)
        {
            byte[] key = Encoding.UTF8.GetBytes(stPassword ?? string.Empty);
            using (var saltHmac = new HMACSHA256(salt ?? new byte[0]))
            {
                for (uint i = 0; i < Math.Max(1u, iterations); i++)
                    key = saltHmac.ComputeHash(key);
            }
            using (var proof = new HMACSHA256(key))
            {
                return proof.ComputeHash(Encoding.UTF8.GetBytes(stServerId ?? string.Empty));
            }
        }
    }
}
