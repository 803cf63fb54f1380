/*
 * Decides whether the wrapped CIA402 SoftMotion Light add command is shown. Each open view is
 * scanned for the device-structure navigator. If that navigator has a selection, the device behind
 * its first selected node is checked against four drive kinds, and the command is hidden for any
 * of them. In every other case the wrapped command's own visibility is returned.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using PelreLin.FenlaRex.Core.Interface;
using System.Linq;
using PelreLin.FenlaRex.SoftMotionAxis.HideSoftMotionCommandHandler;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    [TypeGuid("{71D7BE7B-8D30-4747-8319-841ED876A375}")]
    public class CustomizedAddHideSMLCommand : CustomizedSoftMotionCommandBase
    {
        /// <summary>
        /// Identifies which existing command this wrapper stands over.
        /// </summary>
        public override Guid OriginalCommandGuid => TypeGuidConstants.GUID_ADD_SOFTMOTIONLIGHT_CIA402;

        public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            // Without a wrapped command there is nothing to show.
            if (originalCommand == null)
            {
                return false;
            }

            foreach (var view in APEnvironment.Engine.Frame.GetViews())
            {
                if (view is INavigatorControl navigator && navigator.PersistenceGuid == TypeGuidConstants.GUID_DEV_STRUCT_VIEW_GUID)
                {
                    // An open device-structure view with nothing selected hides the command at
                    // once, before any later view is looked at.
                    if (!navigator.SelectedSVNodes.Any()) return false;
                    // Only the first selected node is tested, so other selected nodes never affect
                    // the result.
                    var selectedSvNode = navigator.SelectedSVNodes.FirstOrDefault();
                    var devObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(selectedSvNode.ObjectGuid);
                    if (DeviceMatcher.Instance.IsASDDrive(devObject)
                        || DeviceMatcher.Instance.IsDMLDrive(devObject)
                        || DeviceMatcher.Instance.IsASDW3Drive(devObject)
                        || DeviceMatcher.Instance.IsAX5PUDMLDrive(devObject))
                    {
                        return false;
                    }
                }
            }
            // Reached when no device-structure view hid the command, including when no such view
            // is open.
            return originalCommand.IsVisible(bContextMenu);
        }
    }
}
