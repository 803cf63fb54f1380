// Stand-in of the host (IDE core) type IDeviceObject4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the device interface. (Members are added as parts need them.)</summary>
    public interface IDeviceObject4 : IDeviceObject3
    {
        /// <summary>Whether the device is simulated (no controller is used).</summary>
        bool SimulationMode { get; }
    }
}
