/*
 * Builds the task chain for one device update. Seven tasks share the same IDeviceUpdate, and a
 * transition table says which task follows a given task once it reports a given state. The entry
 * keyed by no task and Inactive selects UpNodeToDateTask as the start. From there each Active
 * result passes on in a fixed order: refresh the node, handle a missing node, remove unsupported
 * subdevices, run the update command, convert the device, convert parameters and handle the
 * updated device. The Done and Terminated entries lead to no task.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateTasks;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateHandler
{
    internal class DoDeviceUpdateProcess : DeviceUpdateBaseProcess
    {
        internal DoDeviceUpdateProcess(IDeviceUpdate deviceUpdate)
        {
            // Every task is built around the same deviceUpdate, so flags and node changes made by
            // one task are visible to the tasks after it.
            var upNodeToDateTask = new UpNodeToDateTask(deviceUpdate);
            var oriNodeNotFoundTask = new OriNodeNotFoundTask(deviceUpdate);
            var removeUnSupportedSubDevicesTask = new RemoveUnSupportedSubDevicesTask(deviceUpdate);
            var commandUpdateTask = new CommandUpdateTask(deviceUpdate);
            var convertDeviceTask = new ConvertDeviceTask(deviceUpdate);
            var convertParamTask = new ConvertParamTask(deviceUpdate);
            var handleDeviceUpdatedTask = new HandleDeviceUpdatedTask(deviceUpdate);
            // Each key pairs a task with the state it returned, and the value is the next task or
            // null for none. Only the listed pairs appear: for example UpNodeToDateTask has Active
            // and Terminated keys but no Done key, and both listed states of
            // HandleDeviceUpdatedTask map to null, making it the last task in the chain.
            Transitions = new Dictionary<DeviceUpdateTaskTransition, IBaseDeviceUpdateTask>()
            {
                { new DeviceUpdateTaskTransition(null, DeivceUpdateState.Inactive), upNodeToDateTask },
                { new DeviceUpdateTaskTransition(upNodeToDateTask, DeivceUpdateState.Active), oriNodeNotFoundTask },
                { new DeviceUpdateTaskTransition(upNodeToDateTask, DeivceUpdateState.Terminated), null},
                { new DeviceUpdateTaskTransition(oriNodeNotFoundTask, DeivceUpdateState.Active), removeUnSupportedSubDevicesTask },
                { new DeviceUpdateTaskTransition(oriNodeNotFoundTask, DeivceUpdateState.Done), null },
                { new DeviceUpdateTaskTransition(oriNodeNotFoundTask, DeivceUpdateState.Terminated), null},
                { new DeviceUpdateTaskTransition(removeUnSupportedSubDevicesTask, DeivceUpdateState.Active), commandUpdateTask },
                { new DeviceUpdateTaskTransition(removeUnSupportedSubDevicesTask, DeivceUpdateState.Done), null },
                { new DeviceUpdateTaskTransition(removeUnSupportedSubDevicesTask, DeivceUpdateState.Terminated), null},
                { new DeviceUpdateTaskTransition(commandUpdateTask, DeivceUpdateState.Active), convertDeviceTask },
                { new DeviceUpdateTaskTransition(commandUpdateTask, DeivceUpdateState.Done), null},
                { new DeviceUpdateTaskTransition(commandUpdateTask, DeivceUpdateState.Terminated), null},
                { new DeviceUpdateTaskTransition(convertDeviceTask, DeivceUpdateState.Active), convertParamTask },
                { new DeviceUpdateTaskTransition(convertDeviceTask, DeivceUpdateState.Done), null},
                { new DeviceUpdateTaskTransition(convertDeviceTask, DeivceUpdateState.Terminated), null},
                { new DeviceUpdateTaskTransition(convertParamTask, DeivceUpdateState.Active), handleDeviceUpdatedTask },
                { new DeviceUpdateTaskTransition(convertParamTask, DeivceUpdateState.Done), null},
                { new DeviceUpdateTaskTransition(convertParamTask, DeivceUpdateState.Terminated), null},
                { new DeviceUpdateTaskTransition(handleDeviceUpdatedTask, DeivceUpdateState.Active), null },
                { new DeviceUpdateTaskTransition(handleDeviceUpdatedTask, DeivceUpdateState.Terminated), null },
            };
        }

    }
}
