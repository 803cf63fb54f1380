// Written for this build: the device converter's own missing interface (not shipped), with only what its callers use.
namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface
{
    /// <summary>
    /// Handlers run on each node below the root while the sub devices' updates are created: the
    /// ones that create the node's update, and the ones that then set its flags.
    /// </summary>
    public interface ICreateDeviceUpdateHandler : IDeviceUpdateRequestHandler
    {
    }
}
