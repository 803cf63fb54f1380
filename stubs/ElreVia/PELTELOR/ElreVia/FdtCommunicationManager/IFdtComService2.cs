// Stand-in of the host (IDE core) type IFdtComService2: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>A communication service that is given the online device of the channel's controller on connect.</summary>
    public interface IFdtComService2 : IFdtComService
    {
        bool ConnectRequest(object callback, string invokeId, string fieldbusFrame, IOnlineDevice onlineDevice);
    }
}
