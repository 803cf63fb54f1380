// Stand-in of the host (IDE core) type IDeviceIdentification: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Device
{
    /// <summary>Identifies a device description. Implemented by parts (176, 261): members added here must be there too.</summary>
    public interface IDeviceIdentification
    {
        int Type { get; }

        string Id { get; }

        string Version { get; }
    }
}
