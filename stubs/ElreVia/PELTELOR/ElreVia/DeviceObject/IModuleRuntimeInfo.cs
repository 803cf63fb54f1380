// Stand-in of the host (IDE core) type IModuleRuntimeInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Run-time state of one module (connector) of a device.</summary>
    public interface IModuleRuntimeInfo
    {
        int ConnectorId { get; }
        bool StatusAvailable { get; }
        RuntimeStatus Status { get; }
    }
}
