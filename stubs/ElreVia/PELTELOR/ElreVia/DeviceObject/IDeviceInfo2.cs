// Stand-in of the host (IDE core) type IDeviceInfo2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the device information; implemented by part 176.</summary>
    public interface IDeviceInfo2 : IDeviceInfo
    {
        /// <summary>The name a new instance of the device gets; null when the description sets none.</summary>
        string DefaultInstanceName { get; }

        /// <summary>The small icon of the device; null when the description has none.</summary>
        System.Drawing.Icon Icon { get; }

        /// <summary>The picture of the device; null when the description has none.</summary>
        System.Drawing.Image Image { get; }
    }
}
