// Stand-in of the host (IDE core) type IDeviceRepository: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The repository of the installed device descriptions (a system instance). (Members are added as parts need them.)</summary>
    public interface IDeviceRepository
    {
        IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion);
    }
}
