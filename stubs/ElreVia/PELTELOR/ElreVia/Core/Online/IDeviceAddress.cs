// Stand-in of the host (IDE core) type IDeviceAddress: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The address of a device behind a gateway.</summary>
    public interface IDeviceAddress
    {
    }
}
