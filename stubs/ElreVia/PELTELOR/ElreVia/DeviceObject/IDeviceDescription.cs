// Stand-in of the host (IDE core) type IDeviceDescription: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>An installed device description of the device repository.</summary>
    public interface IDeviceDescription
    {
        IDeviceIdentification DeviceIdentification { get; }

        IDeviceInfo DeviceInfo { get; }

        /// <summary>Whether the device may be added at the top of a project (not only below a parent).</summary>
        bool AllowTopLevel { get; }

        /// <summary>Whether the device catalogue leaves the device out.</summary>
        bool HideInCatalogue { get; }
    }
}
