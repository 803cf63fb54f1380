// Stand-in of the host (IDE core) type EncryptionContext: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Online;

namespace ELREVIA.Private.Api.Core.Online
{
    /// <summary>What a password encryption needs to know of the connection.</summary>
    public class EncryptionContext
    {
        public IOnlineDevice17 OnlineDevice { get; set; }
    }
}
