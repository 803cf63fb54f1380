// Written for this build: the device converter's own missing flag step of its request process (not shipped).
using PelreLin.FenlaRex.Core.DeviceConverter.Process;
using PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.Tasks
{
    /// <summary>
    /// Task that sets the flags of the root device's update (handlers of IDeviceUpdateFlagHandler);
    /// on success it reports State.SetRootFlag.
    /// </summary>
    internal class RootDeviceUpdateFlagTask : BaseDeviceUpdateTask<IDeviceUpdateFlagHandler>
    {
        public RootDeviceUpdateFlagTask(IDeviceUpdateRequestParameter requestParameter) : base(requestParameter)
        {
            TaskName = "RootDeviceUpdateFlagTask";
            SucceedState = State.SetRootFlag;
        }
    }
}
