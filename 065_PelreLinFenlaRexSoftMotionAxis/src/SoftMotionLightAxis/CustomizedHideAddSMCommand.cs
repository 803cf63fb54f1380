/*
 * Applies the same visibility rule as the SoftMotion Light variant, but wraps the CIA402
 * SoftMotion add command. Within the device-structure navigator, an empty selection hides the
 * command. A first selected device of any of the four listed drive kinds also hides it. Otherwise
 * visibility falls through to the wrapped command.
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
    [TypeGuid("{5F4E49EF-57AE-4ADE-B095-C389A39347EC}")]
    public class CustomizedHideAddSMCommand : CustomizedSoftMotionCommandBase
    {
        /// <summary>
        /// Ties this wrapper to the CIA402 SoftMotion add command it decides visibility for.
        /// </summary>
        public override Guid OriginalCommandGuid => TypeGuidConstants.GUID_ADD_SOFTMOTION_CIA402;
        public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            // Without a wrapped command the result is false.
            if (originalCommand == null)
            {
                return false;
            }
            foreach (var view in APEnvironment.Engine.Frame.GetViews())
            {
                if (view is INavigatorControl navigator && navigator.PersistenceGuid == TypeGuidConstants.GUID_DEV_STRUCT_VIEW_GUID)
                {
                    // An empty selection in that view returns false before any other view is
                    // checked.
                    if (!navigator.SelectedSVNodes.Any()) return false;
                    var selectedSvNode = navigator.SelectedSVNodes.FirstOrDefault();
                    var devObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(selectedSvNode.ObjectGuid);
                    // Only the device behind the first selected node is compared with the four
                    // drive kinds.
                    if (DeviceMatcher.Instance.IsASDDrive(devObject)
                        || DeviceMatcher.Instance.IsDMLDrive(devObject)
                        || DeviceMatcher.Instance.IsASDW3Drive(devObject)
                        || DeviceMatcher.Instance.IsAX5PUDMLDrive(devObject))
                    {
                        return false;
                    }
                }
            }
            // Used when no device-structure view returned false, including when none is open.
            return originalCommand.IsVisible(bContextMenu);
        }
    }
}
