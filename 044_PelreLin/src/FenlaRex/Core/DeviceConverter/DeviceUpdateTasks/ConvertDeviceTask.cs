/*
 * Replaces a device node in the project with a node for the new device identity, using undoable
 * actions. When the update is not yet marked DeviceConverted, the old node is deleted and a new
 * device object is added under the parent update's object with the same GUID and name. Its
 * properties are then copied from the update and DeviceConverted is set. Execute always reports
 * Active, which the process table maps to ConvertParamTask.
 */
using System.Windows;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Services.Undo;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateTasks
{
    internal class ConvertDeviceTask : BaseDeviceUpdateTask
    {
        public ConvertDeviceTask(IDeviceUpdate deviceUpdate) : base(deviceUpdate)
        {
        }

        /// <summary>
        /// Done is given as CheckFalseState. In DoDeviceUpdateProcess, Done after this task maps to
        /// no further task, while Active moves on to ConvertParamTask.
        /// </summary>
        public override DeivceUpdateState CheckFalseState => DeivceUpdateState.Done;

        public override bool Check()
        {
            return DeviceUpdate.CanConvert;
        }

        public override DeivceUpdateState Execute()
        {
            // A second run on an already converted update skips both deletion and addition.
            if (DeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.DeviceConverted))
            {
                return DeivceUpdateState.Active;
            }

            // The delete action is added before the add action, and the new node reuses
            // deviceUpdate.ObjectGuid. If NodeInAction is null, DeviceConverted stays unset and no
            // node properties are copied.
            DeleteNode(DeviceUpdate);
            var newNode = AddDeviceNode(DeviceUpdate);
            if (newNode != null)
            {
                DeviceUpdateHelper.SetNodeProperties(DeviceUpdate, newNode);
                DeviceUpdate.SetUpdateFlags(DeviceUpdateFlags.DeviceConverted);
            }

            return DeivceUpdateState.Active;
        }

        private void DeleteNode(IDeviceUpdate deviceUpdate)
        {
            if (deviceUpdate.Node == null)
            {
                return;
            }
            var undoDeleteAction = new DeleteObjectAction(deviceUpdate.ObjectGuid);
            APEnvironment.UndoMgr.AddAction(undoDeleteAction);
            APEnvironment.LogWrapper.Info(this.ToTypeFullName(), $"The node {deviceUpdate.ObjectName} was deleted");
        }

        /// <summary>
        /// Needs a non-null ParentDeviceUpdate, whose ObjectGuid becomes the parent of the new
        /// object. The new object keeps the old ObjectGuid and ObjectName.
        /// </summary>
        private IPSNode AddDeviceNode(IDeviceUpdate deviceUpdate)
        {
            var undoAddAction = new AddDeviceObjectAction(deviceUpdate.NewDeviceId,
                 deviceUpdate.ObjectGuid, deviceUpdate.ParentDeviceUpdate.ObjectGuid, deviceUpdate.ObjectName, -1, false);
            APEnvironment.UndoMgr.AddAction(undoAddAction);
            APEnvironment.LogWrapper.Info(this.ToTypeFullName(), $"The node {deviceUpdate.ObjectName} was added");
            return undoAddAction.NodeInAction;
        }
    }
}
