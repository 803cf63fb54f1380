// Stand-in of the host (IDE core) type IDeviceCatalogueFilter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Chooses the devices a catalogue shows.</summary>
    public interface IDeviceCatalogueFilter
    {
        bool Match(IDeviceDescription description);
    }
}
