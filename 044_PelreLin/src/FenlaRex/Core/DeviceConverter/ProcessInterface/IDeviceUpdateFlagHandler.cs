// Written for this build: the device converter's own missing interface (not shipped), with only what its callers use.
namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface
{
    /// <summary>
    /// Handlers of the request process's flag step: they set the update flags of the root device's
    /// update once it is created.
    /// </summary>
    public interface IDeviceUpdateFlagHandler : IDeviceUpdateRequestHandler
    {
    }
}
