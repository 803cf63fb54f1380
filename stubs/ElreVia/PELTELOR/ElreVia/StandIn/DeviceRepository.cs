// Stand-in of the host (IDE core) type DeviceRepository: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The device repository of the stand-in host (a system instance). (The real one, part 176, is not in the build.)</summary>
    [TypeGuid("{8E2B6C14-5F3A-4D97-A1C8-3B7E9D2F6A50}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceRepository")]
    public class DeviceRepository : IDeviceRepository
    {
        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion)
        {
            return new DeviceIdentification(nType, stId, stVersion);
        }
    }
}
