using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Device factory.
    /// </summary>
    public interface IDeviceFactory
    {
        /// <summary>
        /// Builds a device from an identification alone.
        /// </summary>
        IDevice Create(IDiaDeviceIdentification id);
    }

    /// <summary>
    /// Device factory 2.
    /// </summary>
    public interface IDeviceFactory2 : IDeviceFactory
    {
        /// <summary>
        /// The extended factory also accepts a device property; callers that need it must check for
        /// IDeviceFactory2.
        /// </summary>
        IDevice Create(IDiaDeviceProperty deviceProperty);
    }
}
