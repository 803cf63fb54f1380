// Stand-in of the host (IDE core) type IDeviceCatalogueFilter2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A catalogue filter that may leave a device undecided.</summary>
    public interface IDeviceCatalogueFilter2 : IDeviceCatalogueFilter
    {
        /// <summary>Whether the device matches; <paramref name="bHandled"/> false when the filter does not decide on it.</summary>
        bool Match(IDeviceDescription description, out bool bHandled);
    }
}
