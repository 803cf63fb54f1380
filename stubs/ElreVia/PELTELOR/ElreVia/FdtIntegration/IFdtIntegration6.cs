// Stand-in of the host (IDE core) type IFdtIntegration6: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>The FDT integration asked whether the DTM a device needs is missing.</summary>
    public interface IFdtIntegration6 : IFdtIntegration5
    {
        bool IsRequiredDtmMissing(int nProjectHandle, IDeviceObject deviceObject);
    }
}
