// Stand-in of the host (IDE core) type IDeviceRepository: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The repository of the installed device descriptions (a system instance). Part 176 (DeviceRepository) implements it; members are added as parts need them.</summary>
    public interface IDeviceRepository
    {
        IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion);

        /// <summary>All installed device descriptions (of <see cref="IDeviceDescription"/>).</summary>
        IDeviceCollection GetAllDevices();

        /// <summary>The installed device descriptions that may be added below the device <paramref name="contextDeviceId"/>.</summary>
        IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId);

        /// <summary>The sources (folders) the repository reads device descriptions from.</summary>
        IRepositorySourceCollection Sources { get; }

        /// <summary>The device descriptions installed in one source.</summary>
        IDeviceCollection GetAllDevices(IRepositorySource source);

        /// <summary>Raised when a device description is installed.</summary>
        event DescriptionEventHandler DescriptionInstalled;

        /// <summary>Raised when a device description is uninstalled.</summary>
        event DescriptionEventHandler DescriptionUninstalled;

        /// <summary>Raised when an installed device description is updated.</summary>
        event DescriptionEventHandler DescriptionUpdated;

        /// <summary>The description of the device of that identification; null when the repository has none.</summary>
        IDeviceDescription GetDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId);
    }
}
