/*
 * Patches the scan control's UpdateButtons with a Harmony prefix and postfix that set the enabled
 * state, image, tag and tooltip of its buttons. The prefix always lets the original run
 * afterwards; before that it sets the alias button and the Disable button from the login state and
 * the selected configured node. The postfix then overrides the copy, move, delete, change-to,
 * disable and assign-address buttons by the kind of selection: none, junction, fixed device, slot,
 * or ordinary device, with connector compatibility deciding copy-down. Private buttons are reached
 * by reflection through their field names. Image buttons are redrawn by AdjustButtonImageOpacity,
 * which must run after Enabled is set because it reads that state.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "UpdateButtons")]
    public static class UpdateButtonsPatch
    {
        /// <summary>
        /// Every path returns true, so the original UpdateButtons still runs after this and may
        /// change these buttons again before the postfix.
        /// </summary>
        private static bool Prefix(object __instance)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out ScanControlEx scanControlRef))
            {
                return true;
            }

            Button btnAliasAddress =
                Reflection.GetPrivateFieldValue(scanControlRef, "_btTurnOnAllAliasAddress") as Button;
            if (btnAliasAddress != null)
            {
                // The alias button is enabled only when at least one configured device exists.
                bool enableAliasBtn = scanControlRef.ConfigDevices.Any();
                btnAliasAddress.Enabled = enableAliasBtn;
            }

            // The starting state is a switched-off Disable button with tag Disabled; it stays so
            // unless the offline branch below replaces it.
            DisableButtonStatus buttonStatus =
                new DisableButtonStatus(Resource.DISABLEBUTTONTEXT, false, Result.Disabled.ToString(), Resource.Disable,
                    Resource.DISABLEBUTTONTEXT);

            // Only when not logged in can the Disable button be turned on; online it stays off and
            // gets the online-mode tooltip.
            if (!scanControlRef.AppLoggedIn)
            {
                TreeTableView configTreeRef = scanControlRef.TreeConfiguredDevices;
                if (configTreeRef.SelectedNodes != null && configTreeRef.SelectedNodes.Count > 0)
                {
                    ITreeTableNode selectedConfigNode = scanControlRef.ConfigSelectedNode as ITreeTableNode;

                    if (selectedConfigNode != null)
                    {
                        // Nodes whose iDeviceType equals 68, junction nodes and devices under a
                        // removed ancestor keep the switched-off default.
                        if (!IsUnsupportDisableNode(selectedConfigNode, 68))
                        {
                            buttonStatus.IsButtonEnable = true;
                            // The status is replaced by a freshly built one: an enabled Disable
                            // button, or Enable or switched off when the device already shows a
                            // disabled comparison result.
                            buttonStatus = DisableButtonStatus(selectedConfigNode);
                        }
                    }
                }
            }
            else
            {
                buttonStatus.ButtonToolTip = Resource.DISABLEINONLINEMODE;
            }

            // The computed status is applied to the private _btDisable field; Enabled is set
            // before the image is redrawn so the opacity matches.
            Button btnDisable = Reflection.GetPrivateFieldValue(scanControlRef, "_btDisable") as Button;
            if (btnDisable != null)
            {
                btnDisable.Enabled = buttonStatus.IsButtonEnable;
                AdjustButtonImageOpacity(btnDisable, buttonStatus.ButtonImage);
                btnDisable.BackgroundImageLayout = ImageLayout.Stretch;
                btnDisable.Tag = buttonStatus.ButtonTag;
                scanControlRef.Tooltip.SetToolTip(btnDisable, buttonStatus.ButtonToolTip);
            }

            return true;
        }

        /// <summary>
        /// Harmony postfix, run after the original UpdateButtons.
        /// </summary>
        public static void Postfix(object __instance)
        {
            // This runs for every scan control, before the scan-enhance check that ends the
            // postfix early for other targets.
            UpdateFixedSelectedParentNodeButton(__instance);

            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out ScanControlEx scanControlRef))
            {
                return;
            }

            ITreeTableNode selectedConfigNode = scanControlRef.GetSelectedNode();

            // A fixed device, taken from the node returned by GetSelectedNode, can have nothing
            // copied before or after it.
            if (selectedConfigNode != null
                && selectedConfigNode.GetItemData() != null
                && selectedConfigNode.GetItemData().IsFixedDevice())
            {
                scanControlRef.BtCopyAfter.Enabled = false;
                scanControlRef.BtCopyBefore.Enabled = false;
            }

            UpdateAssignAddressButton(scanControlRef);

            TreeTableView configTree = scanControlRef.TreeConfiguredDevices;

            // With nothing selected in the configured tree, move and Disable go off. Copy-before
            // also goes off when the first root node is a fixed device.
            if (configTree.SelectedNodes == null || configTree.SelectedNodes.Count <= 0)
            {
                UpdateButtonStatus(scanControlRef,
                    ButtonStatusUpdate.False,
                    ButtonStatusUpdate.False,
                    ButtonStatusUpdate.False);

                if (configTree.Nodes.Count > 0)
                {
                    TreeTableViewNode rootNode = scanControlRef.TreeConfiguredDevices.Nodes[0];
                    if (scanControlRef.TreeConfiguredDevices.GetModelNode(rootNode).GetItemData().FixedDevice)
                    {
                        scanControlRef.BtCopyBefore.Enabled = false;
                    }
                }

                return;
            }

            // Past this point the configured tree has at least one selected node, which
            // CheckInsertUnder relies on when it reads SelectedNodes[0].
            TreeTableViewNode selectedControlRefNode = scanControlRef.TreeConfiguredDevices.SelectedNodes[0];
            ITreeTableNode configSelectedNode = scanControlRef.TreeConfiguredDevices.GetModelNode(selectedControlRefNode);

            ScannedJunctionEx scannedJunction = configSelectedNode.GetItemData() as ScannedJunctionEx;

            if (scannedJunction != null)
            {
                // The junction branch gets two nodes: the node from GetSelectedNode as the
                // candidate to copy, and the junction from the configured tree's selection.
                UpdateIfJunctionSelected(scanControlRef, selectedConfigNode, scannedJunction);
            }
            else
            {
                UpdateByConfigSelectedNode(scanControlRef, configSelectedNode);
            }
        }

        /// <summary>
        /// For a root-level selected node (no parent), the device's properties are looked up in the
        /// device repository. Both copy buttons are disabled when the user may neither remove, add,
        /// copy-paste nor reconnect it.
        /// </summary>
        private static void UpdateFixedSelectedParentNodeButton(object instance)
        {
            if (instance == null)
            {
                return;
            }

            ScanControl scanControl = instance as ScanControl;
            ITreeTableNode node = scanControl.InvokeScanControlPrivateMethod("GetSelectedNode") as ITreeTableNode;

            if (node != null)
            {
                ScannedDevice scannedDevice = node.GetProperty("ItemData") as ScannedDevice;
                if (scannedDevice != null && node.Parent == null)
                {
                    IDeviceIdentification deviceIdentification = ScannedDeviceHelper.GetDeviceId(scannedDevice);
                    IDiaDeviceRepository deviceRepo = APEnvironment.DiaDeviceRepo;
                    IDiaDeviceProperty deviceProperty;
                    deviceRepo.GetDeviceProperty(deviceIdentification, out deviceProperty);
                    if (!deviceProperty.NodeInfo.CanRemoveByUser && !deviceProperty.NodeInfo.CanAddByUser
                        && !deviceProperty.NodeInfo.CanCopyPaste && !deviceProperty.NodeInfo.CanReConnect)
                    {
                        Button btnCopyDown = scanControl.GetScanControlPrivateFieldValue("_btCopyAfter") as Button;
                        Button btnCopyUp = scanControl.GetScanControlPrivateFieldValue("_btCopyBefore") as Button;
                        btnCopyDown.Enabled = false;
                        btnCopyUp.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the buttons for a non-junction configured selection in three cases: no node, a
        /// fixed device, or an ordinary device. It then applies a final rule for occupied slots.
        /// </summary>
        private static void UpdateByConfigSelectedNode(ScanControlEx scanControl, ITreeTableNode configSelectedNode)
        {
            if (configSelectedNode == null)
            {
                UpdateButtonStatus(scanControl,
                    ButtonStatusUpdate.False,
                    ButtonStatusUpdate.False,
                    ButtonStatusUpdate.False);
            }
            else if (configSelectedNode.GetItemData().FixedDevice)
            {
                // A fixed device disables move up and move down but leaves Disable as the prefix
                // set it.
                UpdateButtonStatus(scanControl,
                    ButtonStatusUpdate.False,
                    ButtonStatusUpdate.False,
                    ButtonStatusUpdate.Unchanged);

                scanControl.BtCopyBefore.Enabled = false;
                scanControl.BtDelete.Enabled = false;
                scanControl.BtChangeTo.Enabled = false;
            }
            else
            {
                bool btnUpMoveTrigger, btnDownMoveTrigger;
                // Move buttons follow the control's own CheckMoveButtonEnable result, mapped to
                // True or False.
                scanControl.CheckMoveButtonEnable(out btnUpMoveTrigger, out btnDownMoveTrigger);

                ButtonStatusUpdate moveUp = btnUpMoveTrigger ? ButtonStatusUpdate.True : ButtonStatusUpdate.False;

                ButtonStatusUpdate moveDown = btnDownMoveTrigger ? ButtonStatusUpdate.True : ButtonStatusUpdate.False;

                UpdateButtonStatus(scanControl, moveUp, moveDown, ButtonStatusUpdate.Unchanged);
                CopyDownBtnChecked(scanControl, configSelectedNode.GetItemData());

                // An empty slot cannot be deleted, changed or disabled; the Disable button is also
                // redrawn dimmed with the Disable image.
                if (Utilities.IsEmptySlot(configSelectedNode.GetItemData(), false))
                {
                    scanControl.BtDelete.Enabled = false;
                    scanControl.BtChangeTo.Enabled = false;
                    Button btnDisable = Reflection.GetPrivateFieldValue(scanControl, "_btDisable") as Button;
                    btnDisable.Enabled = false;
                    DisableButtonStatus buttonStatus =
                        new DisableButtonStatus(Resource.DISABLEBUTTONTEXT, false, Result.Disabled.ToString(), Resource.Disable,
                            Resource.DISABLEBUTTONTEXT);
                    AdjustButtonImageOpacity(btnDisable, buttonStatus.ButtonImage);
                }
            }

            // This runs after every branch above, so a device sitting in a slot loses both copy
            // buttons even if CopyDownBtnChecked left copy-after on.
            if (configSelectedNode != null
                && configSelectedNode.GetItemData().IsInSlot()
                && !Utilities.IsEmptySlot(configSelectedNode.GetItemData(), false))
            {
                scanControl.BtCopyAfter.Enabled = false;
                scanControl.BtCopyBefore.Enabled = false;
            }
        }

        /// <summary>
        /// Junctions cannot be moved, disabled, deleted or copied before. Copy-after is enabled
        /// only when the candidate device fits under the junction's connector and is not already in
        /// the configuration.
        /// </summary>
        private static void UpdateIfJunctionSelected(ScanControlEx scanControl, ITreeTableNode selectedNode,
            ScannedJunctionEx scannedJunction)
        {
            UpdateButtonStatus(scanControl,
                ButtonStatusUpdate.False,
                ButtonStatusUpdate.False,
                ButtonStatusUpdate.False);

            scanControl.BtDelete.Enabled = false;
            scanControl.BtCopyBefore.Enabled = false;
            if (selectedNode != null && selectedNode.GetItemData() != null)
            {
                scanControl.BtCopyAfter.Enabled =
                    IsCopyDownJunctionEnabled(selectedNode.GetItemData(), scannedJunction)
                        && !scanControl.CheckDeviceInConfig(scanControl.ConfigDevices, selectedNode.GetItemData());
            }
        }

        /// <summary>
        /// Enables the assign-address button, a private field of ScanFactory, when any filtered
        /// device needs an alias written. The method returns quietly when the control, the factory
        /// or the button is missing.
        /// </summary>
        public static void UpdateAssignAddressButton(ScanControlEx scanControl)
        {
            if (scanControl == null || scanControl.ScanFactory == null)
            {
                return;
            }

            Button btnAssignAddress =
                scanControl.ScanFactory.GetPrivateFieldValue("_btAssignAddress") as Button;
            if (btnAssignAddress == null)
            {
                return;
            }

            bool enableAssignBtn = HaveChangedNewAlias(scanControl.FilteredDevices);
            btnAssignAddress.Enabled = enableAssignBtn;
        }

        /// <summary>
        /// Searches depth-first through the devices and their subDevices and stops at the first
        /// device that needs an alias write; a null list counts as no change.
        /// </summary>
        public static bool HaveChangedNewAlias(LList<ScannedDevice> devices)
        {
            if (devices == null)
            {
                return false;
            }

            foreach (ScannedDevice scannedDevice in devices)
            {
                if (scannedDevice.IfNeedWriteAlias())
                {
                    return true;
                }

                if (HaveChangedNewAlias(scannedDevice.subDevices))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tri-state instruction for UpdateButtonStatus: True enables, False disables, and
        /// Unchanged leaves the button's state and image untouched.
        /// </summary>
        public enum ButtonStatusUpdate
        {
            False,
            True,
            Unchanged
        }

        // Update Button Enable or Disable.
        public static void UpdateButtonStatus(ScanControlEx scanControl,
            ButtonStatusUpdate moveUp, ButtonStatusUpdate moveDown, ButtonStatusUpdate disabled)
        {
            if (scanControl == null)
            {
                return;
            }

            // Each button is looked up by private field name. A missing field skips that button,
            // and each changed button gets its image redrawn at full or dimmed opacity.
            Button btnMoveUp = Reflection.GetPrivateFieldValue(scanControl, "_btMoveUp") as Button;
            if (btnMoveUp != null && moveUp != ButtonStatusUpdate.Unchanged)
            {
                btnMoveUp.Enabled = moveUp == ButtonStatusUpdate.True;
                AdjustButtonImageOpacity(btnMoveUp, Resource.Move_up);
            }

            Button btnMoveDown = Reflection.GetPrivateFieldValue(scanControl, "_btMoveDown") as Button;
            if (btnMoveDown != null && moveDown != ButtonStatusUpdate.Unchanged)
            {
                btnMoveDown.Enabled = moveDown == ButtonStatusUpdate.True;
                AdjustButtonImageOpacity(btnMoveDown, Resource.Move_down);
            }

            Button btnDisable = Reflection.GetPrivateFieldValue(scanControl, "_btDisable") as Button;
            if (btnDisable != null && disabled != ButtonStatusUpdate.Unchanged)
            {
                btnDisable.Enabled = disabled == ButtonStatusUpdate.True;
                // The Disable button's image follows its new state: the Enable image when enabled,
                // the Disable image otherwise.
                AdjustButtonImageOpacity(btnDisable, btnDisable.Enabled ? Resource.Enable : Resource.Disable);
            }
        }

        /// <summary>
        /// Finds the connector on the junction's parent whose ConnectorId matches the junction's
        /// ConnectorID, then asks whether the candidate device has a connector that fits under it.
        /// A missing parent or device description gives false.
        /// </summary>
        private static bool IsCopyDownJunctionEnabled(ScannedDevice selectDevice, ScannedJunctionEx scannedJunction)
        {
            if (selectDevice == null || scannedJunction == null)
            {
                return false;
            }

            ScannedDevice parentDevice = scannedJunction.ParentScannedDevice;
            if (parentDevice == null || parentDevice.devsdesc == null || selectDevice.devsdesc == null)
            {
                return false;
            }

            foreach (IConnector connector in parentDevice.devsdesc.Connectors)
            {
                if (connector.ConnectorId == scannedJunction.ConnectorID)
                {
                    if (connector.ConnectorRole == ConnectorRole.Child)
                    {
                        // Slot device can't ChildToChild so check the same connector role is child
                        return false;
                    }

                    // If this connector does not fit, the loop goes on to any further connectors
                    // with the same ID before returning false.
                    if (CheckAddUnderConnector(selectDevice.devsdesc.Connectors, connector))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true for the first connector of the candidate that has the Child role and the
        /// same Interface, or that is compatible through additional interfaces.
        /// </summary>
        private static bool CheckAddUnderConnector(IConnectorCollection connectors, IConnector connector)
        {
            if (connectors == null || connector == null)
            {
                return false;
            }

            foreach (IConnector sonConnector in connectors)
            {
                if (ConnectorRole.Child == sonConnector.ConnectorRole
                    && sonConnector.Interface == connector.Interface)
                {
                    return true;
                }

                if (IsCompatibleConnector(sonConnector, connector))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The child connector must have the Child role. It matches when the parent's additional
        /// interfaces contain the child's interface, or when one of the child's additional
        /// interfaces equals the parent's interface or one of the parent's additional interfaces.
        /// For example, parent interface A with additional {B} and child interface C with
        /// additional {B} match through B.
        /// </summary>
        private static bool IsCompatibleConnector(IConnector childConnector, IConnector parentConnector)
        {
            if (childConnector == null || parentConnector == null)
            {
                return false;
            }

            if ((parentConnector as IConnector7).AdditionalInterfaces.Contains(childConnector.Interface)
                && ConnectorRole.Child == childConnector.ConnectorRole)
            {
                return true;
            }

            foreach (string addInterface in (childConnector as IConnector7).AdditionalInterfaces)
            {
                if (addInterface == parentConnector.Interface
                    || (parentConnector as IConnector7).AdditionalInterfaces.Contains(addInterface))
                {
                    if (ConnectorRole.Child == childConnector.ConnectorRole)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Leaves copy-after as it is when any insertion rule holds and disables it otherwise. The
        /// rules compare the device from GetSelectedNode with the selected configured device, then
        /// with the configured device's last sub-device or tree parent, then with its
        /// ParentScannedDevice.
        /// </summary>
        private static void CopyDownBtnChecked(ScanControlEx scanControl, ScannedDeviceEx selectedConfig)
        {
            if (scanControl == null || scanControl.GetSelectedNode() == null || selectedConfig == null)
            {
                return;
            }

            ScannedDeviceEx selectedDevice = scanControl.GetSelectedNode().GetItemData();

            if (selectedDevice == null)
            {
                return;
            }

            // Child Slot VS Parent Device
            if (scanControl.CheckInsert(selectedDevice, selectedConfig, ConnectorRole.Child) ||
                scanControl.CheckInsert(selectedDevice, selectedConfig, ConnectorRole.Parent))
            {
                // A parent-role fit still disables copy-after when the configured device has
                // slots.
                if (scanControl.CheckInsert(selectedDevice, selectedConfig, ConnectorRole.Parent) &&
                    selectedConfig.HasSlot())
                {
                    scanControl.BtCopyAfter.Enabled = false;
                }

                return;
            }

            if (CheckInsertUnder(scanControl, selectedDevice, selectedConfig))
            {
                return;
            }

            // Child Device VS brother and parent Device devices
            if (selectedConfig.ParentScannedDevice != null && scanControl.CheckInsert(selectedDevice,
                    selectedConfig.ParentScannedDevice, ConnectorRole.Parent))
            {
                return;
            }

            // nothing is satisfied
            scanControl.BtCopyAfter.Enabled = false;
        }

        /// <summary>
        /// Applies only when the configured device has sub-devices. It tests the candidate as a
        /// child after the last sub-device, as a child of the configured device, or as a child of
        /// the selected tree node's parent.
        /// </summary>
        private static bool CheckInsertUnder(ScanControlEx scanControl, ScannedDeviceEx selectedDevice,
            ScannedDeviceEx selectedConfig)
        {
            if (scanControl == null || selectedDevice == null || selectedConfig == null)
            {
                return false;
            }

            int subDevicesCount = selectedConfig.subDevices.Count;
            if (subDevicesCount > 0)
            {
                ScannedDevice lastSubDevice = selectedConfig.subDevices[subDevicesCount - 1];
                if (scanControl.CheckInsert(selectedDevice, lastSubDevice, ConnectorRole.Child) ||
                    scanControl.CheckInsert(selectedDevice, selectedConfig, ConnectorRole.Parent))
                {
                    return true;
                }

                // Child Device VS brother and parent Slot devices
                ITreeTableNode configSelectedNode =
                    scanControl.TreeConfiguredDevices.SelectedNodes[0].Parent as ITreeTableNode;
                if (configSelectedNode != null && scanControl.CheckInsert(selectedDevice,
                        configSelectedNode.GetItemData(), ConnectorRole.Parent))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the Disable button status for a node. The default is an enabled Disable button. A
        /// device whose additional parameters contain the disabled comparison text instead gets an
        /// Enable button with tag None, or a switched-off Disable button when an ancestor is itself
        /// disabled.
        /// </summary>
        private static DisableButtonStatus DisableButtonStatus(ITreeTableNode treeTableNode)
        {
            //default
            DisableButtonStatus disableableStatus =
                new DisableButtonStatus(Resource.DISABLEBUTTONTEXT, true, Result.Disabled.ToString(), Resource.Disable,
                    Resource.DISABLEBUTTONTEXT);

            ScannedDeviceEx scannedDevice = treeTableNode.GetItemData();

            if (scannedDevice == null)
            {
                return disableableStatus;
            }

            if (scannedDevice.AdditionalParams != null)
            {
                //Exist disabled device
                if (scannedDevice.AdditionalParams.Exists(x => x.stValue.Contains(Resource.COMPARE_RESULT_DISABLED)))
                {
                    // check parent is disabled
                    if (IsParentDisabledDevice(scannedDevice))
                    {
                        disableableStatus.ButtonText = Resource.DISABLEBUTTONTEXT;
                        disableableStatus.ButtonImage = Resource.Disable;
                        disableableStatus.IsButtonEnable = false;
                        disableableStatus.ButtonTag = Result.Disabled.ToString();
                        disableableStatus.ButtonToolTip = Resource.DISABLEBUTTONTEXT;
                        return disableableStatus;
                    }

                    disableableStatus.ButtonText = Resource.ENABLEBUTTONTEXT;
                    disableableStatus.ButtonImage = Resource.Enable;
                    disableableStatus.IsButtonEnable = true;
                    disableableStatus.ButtonTag = Result.None.ToString();
                    disableableStatus.ButtonToolTip = Resource.ENABLEBUTTONTEXT;
                    return disableableStatus;
                }
            }

            return disableableStatus;
        }

        /// <summary>
        /// Walks every ancestor through ParentScannedDevice and returns true if any carries the
        /// Disabled flag; the device's own flag is not checked.
        /// </summary>
        private static bool IsParentDisabledDevice(ScannedDeviceEx scannedDevice)
        {
            return scannedDevice.ParentScannedDevice != null
                   && (scannedDevice.ParentScannedDevice.ComparisonResult.HasFlag(Result.Disabled)
                       || IsParentDisabledDevice(scannedDevice.ParentScannedDevice));
        }

        /// <summary>
        /// Same ancestor walk as IsParentDisabledDevice, but it tests the Removed flag.
        /// </summary>
        private static bool IsParentRemovedDevice(ScannedDeviceEx scannedDevice)
        {
            return scannedDevice.ParentScannedDevice != null
                   && (scannedDevice.ParentScannedDevice.ComparisonResult.HasFlag(Result.Removed)
                       || IsParentRemovedDevice(scannedDevice.ParentScannedDevice));
        }

        /// <summary>
        /// Null item data counts as supported, so the prefix goes on to DisableButtonStatus, which
        /// returns its enabled default for such a node.
        /// </summary>
        private static bool IsUnsupportDisableNode(ITreeTableNode treeTableNode, int unsupportDeviceTypeNum)
        {
            // unsupported disable nodes: matching device type, junction, or a parent that was removed
            ScannedDeviceEx scannedDevice = treeTableNode.GetItemData();
            return scannedDevice != null && (scannedDevice.iDeviceType.Equals(unsupportDeviceTypeNum)
                                             || scannedDevice is ScannedJunctionEx
                                             || IsParentRemovedDevice(scannedDevice));
        }

        /// <summary>
        /// Searches depth-first using Equals and returns the parent argument of the level where the
        /// child is found. A top-level match therefore returns whatever parent was passed in, which
        /// may be null just like the not-found result.
        /// </summary>
        private static ScannedDevice GetParentDevice(LList<ScannedDevice> devices,
            ScannedDevice child, ScannedDevice parent)
        {
            if (devices == null || child == null)
            {
                return null;
            }

            foreach (ScannedDevice device in devices)
            {
                if (device.Equals(child))
                {
                    return parent;
                }

                ScannedDevice result = GetParentDevice(device.subDevices, child, device);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Draws the image onto a new bitmap, with Matrix33 of the colour matrix scaling alpha: 1.0
        /// keeps full opacity and 0.6 dims to 60% when the button is disabled. Because it reads
        /// button.Enabled, it must be called after the enabled state is set.
        /// </summary>
        private static void AdjustButtonImageOpacity(Button button, Image image)
        {
            if (button == null || image == null)
            {
                return;
            }

            Bitmap opacityImage = new Bitmap(image.Width, image.Height);
            using (Graphics imageGraphics = Graphics.FromImage(opacityImage))
            {
                ColorMatrix colorMatrix = new ColorMatrix();
                colorMatrix.Matrix33 = button.Enabled ? 1.0f : 0.6f;
                ImageAttributes imageAttributes = new ImageAttributes();
                imageAttributes.SetColorMatrix(colorMatrix);
                Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);
                imageGraphics.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel,
                    imageAttributes);
            }

            button.BackgroundImage = opacityImage;
            button.BackgroundImageLayout = ImageLayout.Stretch;
        }
    }

    /// <summary>
    /// Mutable holder for the Disable button's text, image, enabled flag, tooltip and tag; the tag
    /// carries a Result value's name such as Disabled or None.
    /// </summary>
    public class DisableButtonStatus
    {
        public DisableButtonStatus(string buttonText, bool isButtonEnable, string buttonTag, Image image, string toolTip)
        {
            ButtonText = buttonText;
            IsButtonEnable = isButtonEnable;
            ButtonTag = buttonTag;
            ButtonImage = image;
            ButtonToolTip = toolTip;
        }

        public string ButtonText { get; set; }
        public Image ButtonImage { get; set; }
        public bool IsButtonEnable { get; set; }
        public string ButtonTag { get; set; }
        public string ButtonToolTip { get; set; }
    }
}
