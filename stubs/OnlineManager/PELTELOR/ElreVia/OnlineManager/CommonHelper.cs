// Stand-in half of the host's online manager plug-in (type CommonHelper): compiled into part 084 beside its
// user management files, a plain replacement so the part compiles and runs; not the real host.
using System.Text;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>Helpers of the online manager's services.</summary>
    internal static class CommonHelper
    {
        /// <summary>The encoding of user and group names on the controller (UTF-8).</summary>
        public static Encoding GetUserAndGroupEncoding(IOnlineDevice onlineDevice)
        {
            return Encoding.UTF8;
        }
    }
}
