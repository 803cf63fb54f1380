// Stand-in of the host (IDE core) type IOnlineManager: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The online layer: the online device of each device object.</summary>
    public interface IOnlineManager
    {
        IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid);
    }
}
