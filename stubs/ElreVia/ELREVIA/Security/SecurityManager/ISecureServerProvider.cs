// Stand-in of the host (IDE core) type ISecureServerProvider: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace ELREVIA.Security.SecurityManager
{
    /// <summary>A plug-in that names the secure servers for a use and checks server addresses (no part of this build is one).</summary>
    public interface ISecureServerProvider
    {
        /// <summary>The addresses of the servers for the use.</summary>
        IEnumerable<string> GetServerUrls(ServerUsage usage);

        /// <summary>Whether the address is one of a server for the use.</summary>
        bool IsValidServerAddress(ServerUsage usage, IDownloadFromServerInfo address);
    }
}
