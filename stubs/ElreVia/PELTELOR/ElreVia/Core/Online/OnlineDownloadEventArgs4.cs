// Stand-in of the host (IDE core) type OnlineDownloadEventArgs4: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineDownloadEventArgs4 : OnlineDownloadEventArgs2
    {
        public OnlineDownloadEventArgs4(Guid guidObject, KindOfDownloadCommand kindOf, Exception downloadException, BootProjectTransferMode transferMode) : base(guidObject, kindOf, downloadException)
        {
            TransferMode = transferMode;
        }

        public BootProjectTransferMode TransferMode { get; }
    }
}
