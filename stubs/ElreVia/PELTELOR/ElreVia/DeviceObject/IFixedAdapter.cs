// Stand-in of the host (IDE core) type IFixedAdapter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>An adapter of a connector whose modules are fixed by the device description (they can't be removed).</summary>
    public interface IFixedAdapter : IAdapter
    {
    }
}
