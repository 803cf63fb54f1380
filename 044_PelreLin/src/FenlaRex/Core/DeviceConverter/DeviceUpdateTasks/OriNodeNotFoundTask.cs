/*
 * Handles an update whose own node was not found in the project but which has a parent update. If
 * the parent was already converted, the child is matched by name among the parent node's children
 * and adopted as converted. If instead the update is an unsupported device with an original
 * object, the nearest selected ancestor with a node is searched for a child matching the new
 * device identity. On success the update takes that node and its parameters, and the chain ends
 * with Done. Any other outcome reports Active, and the chain continues to
 * RemoveUnSupportedSubDevicesTask.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateTasks
{
    internal class OriNodeNotFoundTask : BaseDeviceUpdateTask
    {
        public OriNodeNotFoundTask(IDeviceUpdate deviceUpdate) : base(deviceUpdate)
        {
        }

        public override DeivceUpdateState CheckFalseState
        {
            // Active is given as CheckFalseState, and in DoDeviceUpdateProcess Active after this
            // task maps to RemoveUnSupportedSubDevicesTask.
            get { return DeivceUpdateState.Active; }
        }

        public override bool Check()
        {
            return DeviceUpdate.Node == null && DeviceUpdate.ParentDeviceUpdate != null;
        }

        public override DeivceUpdateState Execute()
        {
            if (DeviceUpdate.ParentDeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.DeviceConverted))
            {
                UpdateToNewDevice(DeviceUpdate);
            }
            else if (DeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.UnsupportedDevice) &&
                DeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.HasOriginalObject))
            {
                if (ConvertModuleDevice(DeviceUpdate))
                {
                    return DeivceUpdateState.Done;
                }
            }

            return DeivceUpdateState.Active;
        }

        private void UpdateToNewDevice(IDeviceUpdate deviceUpdate)
        {
            var parentDeviceUpdate = deviceUpdate.ParentDeviceUpdate;
            // Names are compared with OrdinalIgnoreCase, so a child named Module1 matches an
            // update named MODULE1, and the first match in sorted order wins.
            var foundChildNode = ProjectStructureHelper.Instance.GetSortedChildren(parentDeviceUpdate.Node).FirstOrDefault(childNode =>
                string.Equals(childNode.GetName(false), deviceUpdate.ObjectName, StringComparison.OrdinalIgnoreCase));

            // With no match the update is left unchanged and is not flagged as converted.
            if (foundChildNode == null)
            {
                return;
            }
            DeviceUpdateHelper.SetNodeProperties(deviceUpdate, foundChildNode);
            deviceUpdate.SetUpdateFlags(DeviceUpdateFlags.DeviceConverted);

            // Under an AdapterUpdate parent, the new device identity is also read from the found
            // node, as a SlaveDevice.
            if(parentDeviceUpdate is AdapterUpdate)
            {
                deviceUpdate.SetNewDeviceId(foundChildNode, Devices.Interface.DeviceCategory.SlaveDevice);
            }
        }

        private bool ConvertModuleDevice(IDeviceUpdate deviceUpdate)
        {
            var parentDeviceUpdate = deviceUpdate.ParentDeviceUpdate;
            // The search starts at the direct parent, so a selected parent that has a node is used
            // before any higher ancestor.
            parentDeviceUpdate = FindSelectedParentDeviceUpdate(parentDeviceUpdate);
            if (parentDeviceUpdate != null)
            {
                var childNode = APEnvironment.PSHelper.FindChildNode(-1, parentDeviceUpdate.ObjectGuid,
                    deviceUpdate.NewDeviceId, true, false);
                if (childNode != null)
                {
                    DeviceUpdateHelper.SetNodeProperties(deviceUpdate, childNode);
                    DeviceUpdateHelper.UpdateDeviceParams(deviceUpdate);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks up ParentDeviceUpdate links and returns the first update that is both IsSelected
        /// and has a Node. For example, with an unselected parent and a selected grandparent that
        /// has a node, the grandparent is returned. If none qualifies, the loop runs past the root
        /// and returns null.
        /// </summary>
        private IDeviceUpdate FindSelectedParentDeviceUpdate(IDeviceUpdate parentDeviceUpdate)
        {
            while (parentDeviceUpdate != null)
            {
                if (parentDeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.IsSelected) && parentDeviceUpdate.Node != null)
                {
                    return parentDeviceUpdate;
                }
                parentDeviceUpdate = parentDeviceUpdate.ParentDeviceUpdate;
            }
            return parentDeviceUpdate;
        }
    }
}
