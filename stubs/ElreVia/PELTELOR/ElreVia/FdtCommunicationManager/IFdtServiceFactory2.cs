// Stand-in of the host (IDE core) type IFdtServiceFactory2: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>A service factory whose services are given the channel that made them.</summary>
    public interface IFdtServiceFactory2 : IFdtServiceFactory
    {
        IFdtComService CreateFdtService(IDeviceObject device, IFdtComServiceCallback callback);
    }
}
