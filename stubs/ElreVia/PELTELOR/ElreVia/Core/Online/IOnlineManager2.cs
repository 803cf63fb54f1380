// Stand-in of the host (IDE core) type IOnlineManager2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The online manager, second version.</summary>
    public interface IOnlineManager2 : IOnlineManager
    {


        /// <summary>Raised while an application is downloaded to its controller.</summary>
        event OnlineEventHandler DuringApplicationDownload;
    }
}
