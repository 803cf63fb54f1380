// Written for this build: the device converter's own missing request process (not shipped), built from its callers.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface;
using PelreLin.FenlaRex.Core.DeviceConverter.Tasks;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.Process
{
    /// <summary>
    /// Builds the updates of one node and its subtree: the root device's update is created, its
    /// flags are set, and the tree below it is walked to create the sub devices' updates (each step
    /// runs the best-matching handler the component model finds). When all steps succeed, the new
    /// entries are marked for the update run and the list is replaced by the one built; when a step
    /// fails, the list stays as it was.
    /// </summary>
    internal class DeviceUpdateRequestProcess
    {
        private readonly IDeviceConverter _deviceConverter;
        private readonly IPSNode _node;
        private readonly IDeviceIdentification _newDeviceId;

        public DeviceUpdateRequestProcess(IDeviceConverter deviceConverter, IPSNode currentNode, IDeviceIdentification newDeviceId)
        {
            _deviceConverter = deviceConverter;
            _node = currentNode;
            _newDeviceId = newDeviceId;
        }

        /// <summary>The state the last step reported.</summary>
        public State CurrentState { get; private set; } = State.Inactive;

        public void Execute(ref List<IDeviceUpdate> deviceUpdateList)
        {
            if (_node == null)
            {
                return;
            }

            var services = new CommonServiceProvider(_deviceConverter);
            var parameter = new DeviceUpdateRequestParameter(services, new DeviceUpdateFactory(services), _node, _newDeviceId, deviceUpdateList);
            int firstNewEntry = parameter.DeviceUpdateList.Count;

            var rootTask = new RootDeviceUpdateCreateTask(parameter);
            var rootFlagTask = new RootDeviceUpdateFlagTask(parameter);
            var subDevicesTask = new SubDeviceUpdateCreateTask(parameter);
            var transitions = new Dictionary<(IBaseDeviceUpdateRequestTask, State), IBaseDeviceUpdateRequestTask>
            {
                { (null, State.Inactive), rootTask },
                { (rootTask, State.CreatedRoot), rootFlagTask },
                { (rootFlagTask, State.SetRootFlag), subDevicesTask },
            };

            CurrentState = State.Inactive;
            IBaseDeviceUpdateRequestTask task;
            transitions.TryGetValue((null, CurrentState), out task);
            while (task != null)
            {
                // A step whose check fails ends the request.
                CurrentState = task.Check() ? task.Execute() : State.Terminated;
                if (!transitions.TryGetValue((task, CurrentState), out task))
                {
                    task = null;
                }
            }

            if (CurrentState != State.Done)
            {
                return;
            }

            MarkForUpdate(parameter, firstNewEntry);
            deviceUpdateList = parameter.DeviceUpdateList;
        }

        /// <summary>
        /// Every new entry is selected and taken into the update run (IgnoreMainDevice: the run
        /// updates the entry itself, not only through its main device); a caller such as an update
        /// dialog may clear these flags again. The root entry is the alias of the node the request
        /// was made for, so it stays in the run when the caller asks to update that device alone.
        /// A sub device whose new id is another device than its old one is to be converted: its
        /// node is replaced by one of the new device.
        /// </summary>
        private static void MarkForUpdate(IDeviceUpdateRequestParameter parameter, int firstNewEntry)
        {
            var typeHelper = parameter.CommonServiceProvider.DeviceTypeHelperInstance;
            foreach (var deviceUpdate in parameter.DeviceUpdateList.Skip(firstNewEntry).Where(update => update != null))
            {
                deviceUpdate.SetUpdateFlags(DeviceUpdateFlags.IsSelected | DeviceUpdateFlags.IgnoreMainDevice);
                if (deviceUpdate == parameter.RootDeviceUpdate)
                {
                    deviceUpdate.SetUpdateFlags(DeviceUpdateFlags.AliasDevice);
                }
                else if (deviceUpdate.OldDeviceId != null && deviceUpdate.NewDeviceId != null &&
                         !typeHelper.IsSameDevice(deviceUpdate.OldDeviceId, deviceUpdate.NewDeviceId))
                {
                    deviceUpdate.SetUpdateFlags(DeviceUpdateFlags.Convertable | DeviceUpdateFlags.ConvertDevice);
                }
            }
        }
    }
}
