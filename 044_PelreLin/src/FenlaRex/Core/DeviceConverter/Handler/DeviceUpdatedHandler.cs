/*
 * Registers a handler that runs only HandleDeviceUpdatedTask for a device update, outside the task
 * chain and without calling that task's Check. GetMatch answers Common even for null, and Check
 * requires a non-null update. Execute reports true whatever the task returns.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using Ionic.Zip;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateTasks;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.Handler
{
    [TypeGuid("{3A0796EB-1F7A-43B6-BAF7-DA907FDFD6C7}")]
    internal class DeviceUpdatedHandler : IDeviceUpdatedHandler, IDeviceUpdateHandler<IDeviceUpdate>
    {
        public DeviceUpdateRequestMatchCode GetMatch(IDeviceUpdate deviceUpdate)
        {
            return DeviceUpdateRequestMatchCode.Common;
        }

        public bool Check(IDeviceUpdate deviceUpdate)
        {
            return deviceUpdate != null;
        }

        public bool Execute(IDeviceUpdate deviceUpdate)
        {
            new HandleDeviceUpdatedTask(deviceUpdate).Execute();
            return true;
        }
    }
}
