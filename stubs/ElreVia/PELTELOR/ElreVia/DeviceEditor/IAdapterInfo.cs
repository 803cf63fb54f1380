// Stand-in of the host (IDE core) type IAdapterInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>One network adapter of a controller, as the Ethernet adapter editor lists it.</summary>
    public interface IAdapterInfo
    {
        string AdapterName { get; }
    }
}
