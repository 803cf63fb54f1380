/*
 * Removes a device node whose target device is unsupported, provided the update has no original
 * object and its old identity is not a module identification. ConvertDeviceTask adds its delete to
 * the undo manager with AddAction, but this task hands the delete to DeferAction. It then reports
 * Done, which ends the chain. When Check fails, Active passes the update on to CommandUpdateTask.
 */
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Services.Undo;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateTasks
{
    internal class RemoveUnSupportedSubDevicesTask : BaseDeviceUpdateTask
    {
        public RemoveUnSupportedSubDevicesTask(IDeviceUpdate deviceUpdate) : base(deviceUpdate)
        {
        }

        public override DeivceUpdateState CheckFalseState => DeivceUpdateState.Active;

        public override bool Check()
        {
            return DeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.UnsupportedTargetDevice) &&
                !DeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.HasOriginalObject) &&
                    !(DeviceUpdate.OldDeviceId is IModuleIdentification);
        }

        public override DeivceUpdateState Execute()
        {
            var undoDeleteAction = new DeleteObjectAction(DeviceUpdate.ObjectGuid);
            APEnvironment.UndoMgr.DeferAction(undoDeleteAction);
            APEnvironment.LogWrapper.Info(this.ToTypeFullName(), $"The node {DeviceUpdate.ObjectName}({DeviceUpdate.ObjectGuid.ToString()}) was deleted");
            return DeivceUpdateState.Done;
        }
    }
}
