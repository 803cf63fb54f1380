/*
 * Offers a firmware-update command for batch use and menus, opening a modal FirmwareUpdateWindow
 * when run. IsVisible stores whether the query came from a context menu in FilterApplied. Enabled
 * then reads that flag, and ExecuteBatch passes it to the window. So IsVisible has to run before
 * Enabled or ExecuteBatch for the flag to match the current menu.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Windows.Interop;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;
using PelreLin.FenlaRex.RetainSetting;

namespace PelreLin.FwPkg.Update
{
    /// <summary>
    /// Dedicated class for more commands register in PLC browser
    /// </summary>
    [TypeGuid("{75B24300-4280-436D-B106-3960882778C9}")]
    class FirmwareUpdateCommand : IStandardCommand
    {
        #region Const Fields

        /// <summary>
        /// Firmware update command name for batch execution.
        /// </summary>
        private readonly static string[] BATCH_COMMAND = new[] { "firmwareupdater" };
        #endregion

        #region IStandardCommand members

        public string[] BatchCommand => BATCH_COMMAND;

        public Guid Category => TypeGuidConstants.GUID_DEVICECMDCATEGORY;

        public string Description => Resources.Cmd_FirmwareUpdate_Desc;

        /// <summary>
        /// Returns false on one path only: a context-menu filter is applied, the selected node maps
        /// to a device, that device is not a hardware product, its root controller is found and
        /// matched as a Device by FoETaskValidator, and Validate fails. Every other path returns
        /// true.
        /// </summary>
        public bool Enabled
        {
            get
            {
                // 若沒有右鍵, 不需要進行 filter
                if (!FilterApplied)
                {
                    return true;
                }
                // From here on, a missing node, device or root controller leaves the command
                // enabled rather than blocking it.
                ISVNode selected = APEnvironment.PSHelper.GetSelectedNode();
                if (selected == null)
                {
                    return true;
                }
                IDeviceObject5 selectedDevice = APEnvironment.DeviceObjectHelper.GetDeviceObject(selected.ObjectGuid) as IDeviceObject5;
                if (selectedDevice == null)
                {
                    return true;
                }

                // 若正在連線到硬體 ev_LinkToSimulationDisabled
                if (APEnvironment.DiaDeviceRepo.GetDeviceProperty(selectedDevice.DeviceIdentificationNoSimulation, out var _pro1) && _pro1.Id.ProductType == ProductType.HardWare)
                {
                    // Hardware products skip the task validation below, so a real device is always
                    // enabled here.
                    return true;
                }

                // 從頭節點裡找出 IDeviceObject5, 去檢查 Task 內是否有被 disable
                IDeviceObject5 root = APEnvironment.PSHelper.GetRootController(selectedDevice.MetaObject.ObjectGuid, selectedDevice.MetaObject.ProjectHandle) as IDeviceObject5;
                if (root == null)
                    return true;

                var validator = new FoETaskValidator();
                // Only roots that the validator matches as MatchCode.Device are validated; other
                // matches stay enabled.
                if (validator.GetMatch(root.DeviceIdentificationNoSimulation).Equals(MatchCode.Device))
                {
                    return validator.Validate(root);
                }
                else
                    return true;
            }
        }

        public Icon LargeIcon => SmallIcon;

        public string Name => Resources.Cmd_FirmwareUpdate_Name;

        public Icon SmallIcon => Resources.FirmwareUpdateIcon;

        public string ToolTipText => Resources.Cmd_ToolTipText;

        public void AddedToUI() { }

        public string[] CreateBatchArguments()
        {
            // This command needs no batch arguments, so the array is empty.
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            System.Windows.Window winForm = new FirmwareUpdateWindow(FilterApplied);
            // Setting the frame form as owner keeps the WPF dialog tied to the main frame while it
            // runs modally.
            new WindowInteropHelper(winForm).Owner = SystemInstances.FrameForm.Handle;
            winForm.ShowDialog();
        }

        /// <summary>
        /// Holds the value from the most recent IsVisible call. It is not reset afterwards.
        /// </summary>
        private bool FilterApplied { get; set; }

        /// <summary>
        /// Gets a value indicating whether the firmware update menu item should be visible
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            // Stored before the early returns, so the flag is updated on every call, including
            // non-context-menu calls.
            FilterApplied = bContextMenu;
            if (!bContextMenu)
            {
                return true;
            }
            if (SystemInstances.Engine.Frame.ActiveView == null)
            {
                return false;
            }

            var selectedNode = APEnvironment.PSHelper.GetSelectedNode();
            // Shown in a context menu only if a node is selected, the active view is the device
            // navigation view, and the device passes IsSupportedDevice.
            return selectedNode != null
                && APEnvironment.EditorHelper.IsDeviceNaviView(SystemInstances.Engine.Frame.ActiveView)
                && IsSupportedDevice(APEnvironment.DeviceObjectHelper.GetDeviceObject(selectedNode.ObjectGuid));
        }

        public void RemovedFromUI() { }

        private static bool IsSupportedDevice(IDeviceObject device)
        {
            if (device == null || device.DeviceIdentification == null)
            {
                return false;
            }

            return ConfigData.Instance.IsMatchedDevice(device);
        }
        #endregion
    }
}
