// Written for this build: the device converter's own missing interface (not shipped), with only what its callers use.
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface
{
    /// <summary>
    /// A handler of one step of building the device update list: it works on the shared request
    /// parameter (the tree walk's state). The component model finds handlers by this interface's
    /// base, IDeviceUpdateHandler&lt;IDeviceUpdateRequestParameter&gt;.
    /// </summary>
    public interface IDeviceUpdateRequestHandler : IDeviceUpdateHandler<IDeviceUpdateRequestParameter>
    {
    }
}
