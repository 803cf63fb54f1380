// Written for this build: the device converter's own missing interface (not shipped), with only what its callers use.
namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface
{
    /// <summary>
    /// Handlers of the create tasks of the request process: creating the root device's update and
    /// walking the tree to create the sub devices' updates.
    /// </summary>
    public interface IDeviceUpdateTaskHandler : IDeviceUpdateRequestHandler
    {
    }
}
