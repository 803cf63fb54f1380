// Stand-in of the host (IDE core) type IOnlineDevice17: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online device that knows the runtime system version of its controller.</summary>
    public interface IOnlineDevice17 : IOnlineDevice12
    {
        Version RuntimeSystemVersion { get; }
    }
}
