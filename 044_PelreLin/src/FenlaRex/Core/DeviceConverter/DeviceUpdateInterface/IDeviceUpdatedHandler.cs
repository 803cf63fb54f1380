// Written for this build: the device converter's own missing interface (not shipped), with only what its callers use.
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface
{
    /// <summary>
    /// Handlers run when the device manager reports that a device of the running update request
    /// was updated.
    /// </summary>
    public interface IDeviceUpdatedHandler : IDeviceUpdateHandler<IDeviceUpdate>
    {
    }
}
