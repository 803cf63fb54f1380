// Stand-in of the host (IDE core) type IOnlineUtility2: a plain replacement so the parts compile and run; not the real host.
using System.Net;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The online layer's utilities: resolving a host name to an address and port.</summary>
    public interface IOnlineUtility2
    {
        bool TryGetIpFromDns(string stHostName, out IPAddress ip, out ushort usPort);
    }
}
