// Stand-in of the host (IDE core) type IModuleIdentification: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Device
{
    /// <summary>Identifies a module of a device description. Implemented by parts (176, 261).</summary>
    public interface IModuleIdentification : IDeviceIdentification
    {
        string ModuleId { get; }
    }
}
