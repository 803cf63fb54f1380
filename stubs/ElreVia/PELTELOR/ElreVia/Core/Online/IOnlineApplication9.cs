// Stand-in of the host (IDE core) type IOnlineApplication9: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An application on a controller, ninth version: tells when it was reset.</summary>
    public interface IOnlineApplication9 : IOnlineApplication
    {
        /// <summary>Raised after the application on the controller was reset (warm, cold or to origin).</summary>
        event EventHandler<OnlineResetEventArgs> AfterApplicationReset;
    }
}
