// Written for this build: the device converter's own missing interface (not shipped), with only what its callers use.
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface
{
    /// <summary>
    /// Handlers that carry out the update of one device of an update request; the converter runs
    /// the best-matching one for each selected device.
    /// </summary>
    public interface IDoUpdateHandler : IDeviceUpdateHandler<IDeviceUpdate>
    {
    }
}
