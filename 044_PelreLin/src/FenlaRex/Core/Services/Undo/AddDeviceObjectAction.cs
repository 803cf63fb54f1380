// Written for this build: the family's undoable "add device object" action (not shipped), with only what its callers use.
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.Services.Undo
{
    /// <summary>
    /// Adds a device object of the given device id under a parent, with the given object guid, name
    /// and position (-1: at the end); NodeInAction is the new node. Undo removes it again.
    /// </summary>
    public class AddDeviceObjectAction : EditorConfigAction
    {
        private readonly IDeviceIdentification _deviceId;
        private readonly Guid _objectGuid;
        private readonly Guid _parentGuid;
        private readonly string _name;
        private readonly int _index;
        private readonly bool _useDefaultName;

        /// <param name="useDefaultName">true: the device's default instance name is used instead of <paramref name="name"/>.</param>
        public AddDeviceObjectAction(IDeviceIdentification deviceId, Guid objectGuid, Guid parentGuid, string name, int index, bool useDefaultName)
        {
            _deviceId = deviceId;
            _objectGuid = objectGuid;
            _parentGuid = parentGuid;
            _name = name;
            _index = index;
            _useDefaultName = useDefaultName;
            _ActionType = EditActionType.ObjectAdd;
        }

        public override bool CanExecute()
        {
            return _deviceId != null;
        }

        public override bool Execute()
        {
            string moduleId = (_deviceId as IModuleIdentification)?.ModuleId;
            Guid guid = DeviceObjectHelper.Instance.AddDeviceObject(_deviceId.Type, _deviceId.Id, _deviceId.Version, moduleId,
                _parentGuid, _objectGuid, _useDefaultName ? string.Empty : _name, _index);
            _currentNode = guid == Guid.Empty ? null : ProjectStructureHelper.Instance.FindNode(guid);
            return _currentNode != null;
        }

        public override void Undo()
        {
            Guid guid = _currentNode != null ? _currentNode.ObjectGuid : _objectGuid;
            ProjectStructureHelper.Instance.RemoveNode(guid);
            _currentNode = null;
            base.Undo();
        }
    }
}
