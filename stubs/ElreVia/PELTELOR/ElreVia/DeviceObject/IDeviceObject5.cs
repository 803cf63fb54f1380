// Stand-in of the host (IDE core) type IDeviceObject5: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A device that may run in simulation.</summary>
    public interface IDeviceObject5 : IDeviceObject4
    {
        /// <summary>The identification of the device as when not simulated.</summary>
        IDeviceIdentification DeviceIdentificationNoSimulation { get; }
    }
}
