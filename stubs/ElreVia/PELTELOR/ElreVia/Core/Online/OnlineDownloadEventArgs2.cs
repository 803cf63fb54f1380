// Stand-in of the host (IDE core) type OnlineDownloadEventArgs2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs2 : OnlineDownloadEventArgs
    {
        public OnlineDownloadEventArgs2(Guid guidObject, KindOfDownloadCommand kindOf, Exception downloadException) : base(guidObject, kindOf)
        {
            DownloadException = downloadException;
        }

        /// <summary>Why the download failed; null when it succeeded.</summary>
        public Exception DownloadException { get; }
    }
}
