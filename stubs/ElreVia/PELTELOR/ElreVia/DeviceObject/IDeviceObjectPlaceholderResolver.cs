// Stand-in of the host (IDE core) type IDeviceObjectPlaceholderResolver: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A device object that resolves library placeholders itself.</summary>
    public interface IDeviceObjectPlaceholderResolver
    {
        /// <summary>The library the placeholder resolves to, or null.</summary>
        string PlaceholderResolution(string stPlaceholderName);
    }
}
