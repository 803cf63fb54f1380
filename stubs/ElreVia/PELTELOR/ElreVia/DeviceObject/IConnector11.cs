// Stand-in of the host (IDE core) type IConnector11: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A connector with the mode of its always-mapping setting.</summary>
    public interface IConnector11 : IConnector8
    {
        AlwaysMappingMode AlwaysMappingMode { get; set; }
    }
}
