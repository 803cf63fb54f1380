using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.DiaException;
using static PelreLin.FenlaRex.AXDeviceConfig.APEnvironment;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
    /// Per-process singleton, created lazily. Its pending state lives only between BeginAddDevices
    /// and the end of the surrounding compound undo action.
    /// </summary>
    internal class UniformDeviceNameHandler
    {
        private static UniformDeviceNameHandler _instance;

        public static UniformDeviceNameHandler Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UniformDeviceNameHandler();
                }

                return _instance;
            }
        }

        // Remember whether TaskConfig has been added at the AddDevice stage.
        private readonly IDictionary<Guid, int> _invalidTaskPouObjects = new Dictionary<Guid, int>();
        // Remember the name of the TaskConfig that needs to be renamed.
        private readonly IDictionary<Guid, string> _renameObjects = new Dictionary<Guid, string>();
        // Remember the devices that are changing their name
        private readonly IDictionary<string, string> _pendingDevices = new Dictionary<string, string>();

        public void Process(int projectHandle, IDeviceObject deviceObject, IPastedObject pastedObject = null)
        {
            // With the ELREVIA naming rule enabled, names are never touched. Other exception types
            // from the helpers propagate to the caller; only SeltaNixException is logged.
            if (OptionsHelper.EnableCDSNamingRule || deviceObject == null || deviceObject.MetaObject == null)
            {
                return;
            }

            try
            {
                if (pastedObject == null)
                {
                    RenameAddedDevice(projectHandle, deviceObject, true);
                    return;
                }

                var oldDeviceObject = DeviceObjectHelper.GetDeviceObject(pastedObject.OldObjectGuid);
                if (oldDeviceObject == null)
                {
                    return;
                }

                // A paste that resolves to a different device type or id is treated like a fresh
                // add. Its name is kept only when it matches the pasted name and was not flagged
                // as changed.
                if (oldDeviceObject.DeviceIdentification.Type != deviceObject.DeviceIdentification.Type ||
                    oldDeviceObject.DeviceIdentification.Id != deviceObject.DeviceIdentification.Id)
                {
                    if (deviceObject.MetaObject.Name.Equals(pastedObject.Name, StringComparison.Ordinal) &&
                        !CheckNameChanged(deviceObject, pastedObject))
                    {
                        return;
                    }

                    RenameAddedDevice(projectHandle, deviceObject, false);
                }
                else
                {
                    RenamePastedDevice(projectHandle, deviceObject, pastedObject);
                }
            }
            catch (Exception ex) when (ex is SeltaNixException)
            {
                LogWrapper.Error(this.ToTypeFullName(), ex.Message);
            }
        }

        /// <summary>
        /// checkIsUserDefinedName is true only for a plain add. On the paste path a name that looks
        /// user-defined is still replaced.
        /// </summary>
        private void RenameAddedDevice(int projectHandle, IDeviceObject deviceObject, bool checkIsUserDefinedName)
        {
            string newName;

            // Use the manually modified name, skip the rename
            var curName = deviceObject.MetaObject.Name;
            if (checkIsUserDefinedName && DeviceUnifiedNameHelper.CheckIsUserDefinedName(curName, deviceObject.DeviceIdentification))
            {
                return;
            }

            if (DeviceUnifiedNameHelper.GetName(deviceObject, out string baseName))
            {
                // The baseName of an existing device
                // Only valid unique ID errors are handled, do not handle other incorrect Name formats
                var parentPath = PSHelper.GetRootControllerGuid(deviceObject.MetaObject.ObjectGuid, projectHandle);
                // When the device is itself the root controller, Guid.Empty is passed so
                // uniqueness is not scoped to its own subtree.
                newName = DeviceNameHelper.GetUniqueName(baseName, parentPath.Equals(deviceObject.MetaObject.ObjectGuid) ? Guid.Empty : parentPath, deviceObject.MetaObject.ObjectGuid);
                if (newName.Equals(deviceObject.MetaObject.Name, StringComparison.Ordinal))
                {
                    return;
                }
            }
            else
            {
                // Get the name of the device (i.e. the name of the device) and convert it to an IEC naming format
                DeviceUnifiedNameHelper.TryParsingBaseName(deviceObject.MetaObject.Name, out string curBaseName);

                // If the description file does not exist, please set the parameter manually.
                // def file not exists, the _BASENAME_ is empty
                // Old version addDevice name has the _BASENAME_ format
                if (!string.IsNullOrEmpty(curBaseName) || deviceObject.DeviceIdentification.Type == 0)
                {
                    // A parsable base name, or a device Type of 0, leaves the current name as it
                    // is.
                    return;
                }

                // Get the device type name and convert it to the naming format for IEC
                string deviceName;
                // DefaultInstanceName wins over DeviceInfo.Name, but only when the info exposes
                // IDeviceInfo2 and the value is non-empty.
                if (deviceObject.DeviceInfo is IDeviceInfo2 deviceInfo && !string.IsNullOrEmpty(deviceInfo.DefaultInstanceName))
                {
                    deviceName = deviceInfo.DefaultInstanceName;
                }
                else
                {
                    deviceName = deviceObject.DeviceInfo.Name;
                }

                // Convert to green element naming format
                newName = DeviceUnifiedNameHelper.BuildIECIdentifier(deviceName);
            }

            // Must run before the rename. It reads the current name as the old-name key, and the
            // ObjectAdded filter has to be subscribed before the rename creates task call objects.
            BeginAddDevices(deviceObject, projectHandle, newName);
            RenameNodeNewRule(projectHandle, deviceObject, newName);
        }

        private void RenamePastedDevice(int projectHandle, IDeviceObject deviceObject, IPastedObject pastedObject)
        {
            if (GetPastedObjectAddedName(projectHandle, deviceObject, pastedObject, out var newName))
            {
                if (newName.Equals(deviceObject.MetaObject.Name, StringComparison.Ordinal))
                {
                    return;
                }

                BeginAddDevices(deviceObject, projectHandle, newName, true);
                RenameNodeNewRule(projectHandle, deviceObject, newName);
            }
        }

        /// <summary>
        /// Runs once the grouped undo step closes. It detaches every handler first so the renames
        /// and removals below are not recorded again by the filters.
        /// </summary>
        private void EndingAddDevices(object sender, EventArgs e)
        {
            _pendingDevices.Clear();
            ObjectMgr.ObjectAdded -= PasteDeviceObjectAddFilter;
            ObjectMgr.ObjectAdded -= AddDeviceObjectAddFilter;
            if (sender is IUndoManager6 undoManager6)
            {
                undoManager6.AfterEndCompoundAction -= EndingAddDevices;
            }

            // Entries with a recorded new name are renamed. All others are removed, which is
            // always the case for plain adds because AddTaskPou records names only for pastes.
            foreach (var taskPou in _invalidTaskPouObjects)
            {
                if (_renameObjects.ContainsKey(taskPou.Key))
                {
                    ObjectMgr.RenameObject(taskPou.Value, taskPou.Key, _renameObjects[taskPou.Key]);
                }
                else
                {
                    ObjectMgr.RemoveObject(taskPou.Value, taskPou.Key);
                }
            }

            _invalidTaskPouObjects.Clear();
            _renameObjects.Clear();
        }

        /// <summary>
        /// Nothing is tracked outside a compound undo action, because cleanup is triggered only by
        /// AfterEndCompoundAction.
        /// </summary>
        private void BeginAddDevices(IDeviceObject deviceObject, int projectHandle, string newName, bool isPasted = false)
        {
            // Determine if operations such as AddDevice, Insert, Paste, etc. are in an undo level
            if (!(ObjectMgr.GetUndoManager(projectHandle) is IUndoManager6 currentUndoMgr && currentUndoMgr.InCompoundAction))
            {
                return;
            }

            // To avoid renaming the TaskPOU when right-clicking to change the device name, edit the _BASENAME_, and patch the device, determine if this is the case.
            var needRenaming = false;
            var curName = deviceObject.MetaObject?.Name;
            // A device whose old name is already pending, or whose name would not change, adds no
            // subscription. This keeps renames and patches from re-triggering task handling.
            if (!string.IsNullOrEmpty(curName) && deviceObject.DeviceIdentification != null && newName != curName && !_pendingDevices.ContainsKey(curName))
            {
                _pendingDevices.Add(curName, newName);
                needRenaming = true;
            }

            if (needRenaming)
            {
                currentUndoMgr.AfterEndCompoundAction += EndingAddDevices;
                if (!isPasted)
                {
                    ObjectMgr.ObjectAdded += AddDeviceObjectAddFilter;
                }
                else
                {
                    ObjectMgr.ObjectAdded += PasteDeviceObjectAddFilter;
                }
            }
        }

        private void AddDeviceObjectAddFilter(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub mos;
            try
            {
                mos = ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            }
            catch (InvalidObjectGuidException)
            {
                return;
            }

            if (mos == null)
            {
                return;
            }

            if (typeof(ITaskPOUCallObject).IsAssignableFrom(mos.ObjectType))
            {
                HandleInValidTaskPOU(mos, e.ObjectGuid, e.ProjectHandle);
            }
        }

        private void PasteDeviceObjectAddFilter(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub mos;
            try
            {
                mos = ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            }
            catch (InvalidObjectGuidException)
            {
                return;
            }

            if (mos == null)
            {
                return;
            }

            if (typeof(ITaskPOUCallObject).IsAssignableFrom(mos.ObjectType))
            {
                HandleInValidTaskPOU(mos, e.ObjectGuid, e.ProjectHandle, true);
            }
        }

        /// <summary>
        /// Task call object names are matched by substring against every pending old name. For
        /// example, old "DIO_1" and new "DIO" turn "DIO_1_Task" into "DIO_Task".
        /// </summary>
        public void HandleInValidTaskPOU(IMetaObjectStub mos, Guid guid, int handle, bool isPasted = false)
        {
            if (mos == null || string.IsNullOrEmpty(mos.Name))
                return;
            foreach (var device in _pendingDevices)
            {
                var oldName = device.Key;
                var newName = device.Value;
                // When the new name is a substring of the old one, the second check below would
                // reject the object, so this case is recorded here first.
                if (oldName.Contains(newName) && mos.Name.Contains(oldName))
                {
                    AddTaskPou(isPasted, guid, handle, mos.Name.Replace(oldName, newName));
                    continue;
                }

                // Only devices with channels exist as tasks
                // Devices with channels will have _oldName and _oldName + _ch___
                // If a different channel is contained in the Task name when DS changes the _BASENAME_, such as: PLC_PRG_CHANNEL_Channel_1
                // The _BASENAME_ name value is predicted based on Channel_1. If the predicted value is the same as a previously existing channel name, the task name will be incorrectly prefixed.
                if (!mos.Name.Contains(oldName) || mos.Name.Contains(newName) || _invalidTaskPouObjects.ContainsKey(guid))
                    continue;
                AddTaskPou(isPasted, guid, handle, mos.Name.Replace(oldName, newName));
            }
        }

        private void AddTaskPou(bool isPasted, Guid guid, int handle, string objectName)
        {
            if (!_invalidTaskPouObjects.ContainsKey(guid))
                _invalidTaskPouObjects.Add(guid, handle);
            // The non-short-circuit & still gives the same result. A rename target is kept only
            // for pastes, and the first recorded name wins.
            if (!_renameObjects.ContainsKey(guid) & isPasted)
                _renameObjects.Add(guid, objectName);
        }

        /// <summary>
        /// Returns false and an empty name when no pasted base name exists, when the name is not
        /// flagged as changed, or when the source device no longer exists.
        /// </summary>
        private bool GetPastedObjectAddedName(int projectHandle, IDeviceObject deviceObject, IPastedObject pastedObject, out string pastedName)
        {
            // Get the base name of the device name
            if (!DeviceUnifiedNameHelper.GetPastedBaseName(deviceObject, out string newBaseName))
            {
                pastedName = string.Empty;
                return false;
            }

            // Rename judgment only due to GUID changes, name has no effect on naming
            if (!CheckNameChanged(deviceObject, pastedObject))
            {
                pastedName = string.Empty;
                return false;
            }

            // Copy existing Device names, paste to the original position will cause duplicate names, will reproduce parse_basename duplicate addition, parse_basename cannot handle this situation
            var oldDeviceObject = DeviceObjectHelper.GetDeviceObject(pastedObject.OldObjectGuid);
            if (oldDeviceObject == null)
            {
                pastedName = string.Empty;
                return false;
            }

            var curName = oldDeviceObject.MetaObject.Name;
            var parentPath = PSHelper.GetRootControllerGuid(deviceObject.MetaObject.ObjectGuid, projectHandle);

            // When pasting the original position, incremental parsing is required, because the parsebasename base name may already exist
            if (pastedObject.ObjectGuid.Equals(pastedObject.OldObjectGuid) && pastedObject.ParentSVNodeGuid.Equals(pastedObject.OldParentSVNodeGuid)
                && curName.Equals(pastedObject.Name, StringComparison.Ordinal))
            {
                // Pasting back onto the same object, parent and name reuses the parsed base name,
                // but only if it is unique under the root controller.
                DeviceUnifiedNameHelper.TryParsingBaseName(curName, out var newBasename);
                if (DeviceNameHelper.CheckUniqueIdentifierRecursive(newBasename, deviceObject.MetaObject.ObjectGuid, parentPath))
                {
                    pastedName = newBasename;
                    return true;
                }
            }

            // Peels nested base names repeatedly so that repeated pastes do not stack suffixes.
            while (DeviceUnifiedNameHelper.TryParsingBaseName(curName, out newBaseName))
            {
                curName = newBaseName;
            }

            // With no parent node, uniqueness is checked without a parent scope.
            var blockByParentPath = pastedObject.ParentSVNodeGuid.Equals(Guid.Empty);

            pastedName = DeviceNameHelper.GetUniqueName(newBaseName, blockByParentPath ? Guid.Empty : parentPath, deviceObject.MetaObject.ObjectGuid);
            return true;
        }

        private bool CheckNameChanged(IObject deviceObject, IPastedObject pastedObject)
        {
            // NameChanged is read by reflection. When the property is missing or null, it counts
            // as false, so only an equal pasted name decides.
            var nameChanged = FenlaRex.CommonUtilities.Reflection.GetProperty((object)pastedObject, "NameChanged");
            var nameFlag = nameChanged != null && Convert.ToBoolean((object)nameChanged,
                (IFormatProvider)CultureInfo.InvariantCulture);
            if (deviceObject.MetaObject.Name.Equals(pastedObject.Name, StringComparison.Ordinal) && !nameFlag)
            {
                return false;
            }

            return true;
        }

        private void RenameNodeNewRule(int projectHandle, IObject deviceObj, string newName)
        {
            ObjectMgr.RenameObject(projectHandle, deviceObj.MetaObject.ObjectGuid, newName);
        }
    }
}
