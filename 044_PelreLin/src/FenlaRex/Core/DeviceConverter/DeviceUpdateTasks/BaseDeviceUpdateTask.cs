// Written for this build: the device converter's own missing base of its update steps (not shipped), with only what its callers use.
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateTasks
{
    /// <summary>
    /// One step of updating one device. The process runs Execute only when Check passes; when it
    /// does not, the step reports CheckFalseState instead, which by default lets the process go on
    /// with the next step.
    /// </summary>
    internal abstract class BaseDeviceUpdateTask : IBaseDeviceUpdateTask
    {
        protected BaseDeviceUpdateTask(IDeviceUpdate deviceUpdate)
        {
            DeviceUpdate = deviceUpdate;
        }

        /// <summary>The update of the device this step works on.</summary>
        protected IDeviceUpdate DeviceUpdate { get; }

        public virtual DeivceUpdateState CheckFalseState => DeivceUpdateState.Active;

        public abstract bool Check();

        public abstract DeivceUpdateState Execute();
    }
}
