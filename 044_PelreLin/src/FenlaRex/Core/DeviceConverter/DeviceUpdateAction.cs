/*
 * Undoable action that switches a device to the new identification held by an IDeviceUpdate, and
 * back to its old identification on undo.
 */
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Services.Undo;


namespace PelreLin.FenlaRex.Core.DeviceConverter
{
    class DeviceUpdateAction : EditorConfigAction
    { 
        private IDeviceUpdate _deviceUpdate;

        public DeviceUpdateAction(IDeviceUpdate deviceUpdate)
        {
            _deviceUpdate = deviceUpdate;
            _currentNode = deviceUpdate.Node;
            _ActionType = EditActionType.DirectAction;
        }

        public override bool Execute()
        {
            // Does nothing without a device or a new id, yet still reports success.
            if (_deviceUpdate.Device != null && _deviceUpdate.NewDeviceId != null)
            {
                APEnvironment.DeviceMgr.UpdateDevice(_deviceUpdate.Device, _deviceUpdate.NewDeviceId);
            }
            return true;
        }

        public override void Redo()
        {
            Execute();
        }

        public override void Undo()
        {
            // Restores the old id before base.Undo runs.
            if (_deviceUpdate.Device != null)
            {
                APEnvironment.DeviceMgr.UpdateDevice(_deviceUpdate.Device, _deviceUpdate.OldDeviceId);
            }
            base.Undo();
        }
    }
}
