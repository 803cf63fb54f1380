/*
 * Rebuilds the device scan form's layout before its Shown handler runs, when
 * Utilities.IsScanEnhanceTargetDevice matches the form. The designer controls are cleared and a
 * ScanControlEx takes the place of scanControl1. The buttons are laid out again along the bottom
 * with an added auto-resolve button, an optional scan-blocking warning is shown, and a saved
 * layout is restored. Postfix runs after the original Shown logic to enable close and to set up
 * the auto-resolve and write-alias buttons. Static fields carry the form and its controls from
 * Prefix to the click, resize and closing handlers, so they refer to the last form set up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.DeviceEditorEthercat;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /* Harmony scan (1)New Install (2)Update with Ether CAT V1.9 */
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.DeviceScanForm", "DeviceScanForm_Shown")]
    public static class DeviceScanFormPatch
    {
        /// <summary>
        /// Key under which DialogHelper stores the form's window state on close and restores it on
        /// open.
        /// </summary>
        private static readonly Guid STATE_GUID = new Guid("{EEE26190-25D2-4503-BFF0-DB4025611C1C}");
        /// <summary>
        /// Static state shared by the event handlers, referring to the form most recently set up by
        /// Prefix. The label, scan button and icon fields are filled only when the update-IO
        /// warning is shown.
        /// </summary>
        private static ScanControlEx _scanControlEx;
        private static DeviceScanForm _deviceScanForm;
        private static Label _textScanBlockMessage;
        private static Button _btScan;
        private static PictureBox _textScanBlockMessageIcon;
        /// <summary>
        /// Storage key for the screen working-area size saved on close; RestoreFormState compares
        /// it to the current screen before restoring anything.
        /// </summary>
        private const string _lastScreenSizeKey = "_lastScreenSize";
        public static bool Prefix(object __instance)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out DeviceScanForm inst))
            {
                // Harmony patch only works with DeviceScanForm, original implement have to be override.
                // The form closed method must be executed even it's non-EtherCAT.
                Button btClose = Reflection.GetPrivateFieldValue(inst, "_btClose") as Button;
                if (btClose != null)
                {
                    btClose.Click += OnBtCloseClick4NonEtherCAT;
                }
                return true;
            }

            try
            {
                inst.SuspendLayout();
                // Removes the designer-built controls. The buttons are fetched from the form's
                // private fields below and re-added by reference, so they keep the handlers
                // already attached to them.
                inst.Controls.Clear();
                inst.Height = 560;
                inst.MinimumSize = new Size(width: 800, height: 0);

                _deviceScanForm = inst;

                _scanControlEx = new ScanControlEx()
                {
                    MultiSelect = true,
                    Name = "scanControl1",
                    RootDevice = null,
                    ViewModel = new ScanDialogModel()
                };
                // Points the form's private scanControl1 field at the new control, so
                // UpdateCopyButton and the other patches that read that field through reflection
                // work on it.
                Reflection.SetPrivateFieldValue(inst, "scanControl1", _scanControlEx);

                // Handle paint event of the tree device list.
                MethodInfo paintMethod = inst.GetPrivateMethodInfo("_treeConfiguredDevices_Paint");
                // Binds the form's private paint handler to this form instance and attaches it to
                // the new control's configured-device tree.
                _scanControlEx._treeConfiguredDevices.Paint += (PaintEventHandler)paintMethod.CreateDelegate(typeof(PaintEventHandler), inst);

                ComponentResourceManager resources = new ComponentResourceManager(typeof(DeviceScanForm));
                ComponentResourceManager resc = resources;
                // Applies the designer resources stored under the name scanControl1 to the new
                // control, which is then made 30 pixels taller.
                resc.ApplyResources(_scanControlEx, "scanControl1");
                _scanControlEx.Height += 30;
                inst.Controls.Add(_scanControlEx);

                Button btScan = Reflection.GetPrivateFieldValue(inst, "_btScan") as Button;
                btScan.Location = new Point(22, 488);

                Button btClose = Reflection.GetPrivateFieldValue(inst, "_btClose") as Button;
                btClose.Location = new Point(btClose.Location.X, btScan.Location.Y);
                // Kept disabled until Postfix runs after the original Shown logic; clicking it
                // closes the form.
                btClose.Enabled = false;
                btClose.Click += OnBtCloseClick;
                inst.Controls.Add(btClose);
                btScan.Width = btClose.Width;
                inst.Controls.Add(btScan);
                Button btInstall = Reflection.GetPrivateFieldValue(inst, "_btInstall") as Button;
                // Install sits 3 pixels right of the scan button, whose width now equals the close
                // button's. With a close width of 100 that gives X = 22 + 100 + 3 = 125.
                btInstall.Location = new Point(btScan.Location.X + btScan.Size.Width + 3, btClose.Location.Y);
                inst.Controls.Add(btInstall);
                Button btCopyProject = Reflection.GetPrivateFieldValue(inst, "_btCopyProject") as Button;
                // Copy-project sits one close-button width plus 3 pixels left of close; close at X
                // 700 with width 100 gives X 597.
                btCopyProject.Location = new Point(btClose.Location.X - 3 - btClose.Width, btClose.Location.Y);
                btCopyProject.Width = btClose.Width;
                inst.Controls.Add(btCopyProject);
                btCopyProject.Click += OnBtCopyProjectClicked;

                // Created left of the copy-project button and kept disabled until Postfix asks the
                // scan control whether auto resolve is possible. ScanControlEx holds it so
                // ScanPatch can toggle it.
                Button btnAutoResolve = CreateAutoResolveBtn(btCopyProject.Location, btCopyProject.Size);
                btnAutoResolve.Click += BtAutoResolveClick;
                inst.Controls.Add(btnAutoResolve);
                btnAutoResolve.Enabled = false;
                _scanControlEx.AutoResolveBtn = btnAutoResolve;

                // The warning icon and text, and the resize handler that keeps them above the scan
                // button, are added only when Utilities.IsUpdateIOsInStopChecked returns true.
                if (Utilities.IsUpdateIOsInStopChecked())
                {
                    var textScanBlockMessageIcon = CreateScanBlockWarningImage(btScan.Location);
                    var textScanBlockMessage = CreateScanBlockMessage(btScan.Location, inst.Width);
                    _textScanBlockMessageIcon = textScanBlockMessageIcon;
                    _textScanBlockMessage = textScanBlockMessage;
                    _btScan = btScan;
                    inst.Resize += DeviceScanForm_Resize;
                    inst.Controls.Add(textScanBlockMessageIcon);
                    inst.Controls.Add(textScanBlockMessage);
                }

                Reflection.InvokePrivateMethod(inst, "UpdateCopyButton");
                inst.FormClosing += DeviceScanForm_FormClosing;
                inst.MinimizeBox = false;
                // Must run after all controls are added, since it sets each control's size and
                // location from values stored under that control's name.
                RestoreFormState();
                inst.ResumeLayout(false);
            }
            catch
            {
                // Any failure during setup makes the prefix return false, which skips the original
                // Shown logic.
                return false;
            }

            // Returning true lets the original Shown logic run after this setup.
            return true;
        }

        // Modify UI after DeviceScanForm_Shown is executed
        public static void Postfix(object __instance)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out DeviceScanForm inst))
            {
                return;
            }
            Button btClose = Reflection.GetPrivateFieldValue(inst, "_btClose") as Button;
            btClose.Enabled = true;
            // The as-cast yields null when scanControl1 is not a ScanControlEx, and the method
            // ends there.
            ScanControlEx scanControl = Reflection.GetPrivateFieldValue(inst, "scanControl1") as ScanControlEx;
            if (scanControl == null)
            {
                return;
            }

            scanControl.AutoResolveBtn.Enabled = scanControl.CanAutoResolve();

            // The write-alias button belongs to the form's ScanFactory, not the form itself. It is
            // widened, its text and state are set to WriteAlias, and BtWriteAliasClick is
            // attached.
            Button btnWriteAlias = Reflection.GetPrivateFieldValue(inst.ScanFactory, "_btAssignAddress") as Button;
            if (btnWriteAlias != null)
            {
                btnWriteAlias.Width = 200;
                scanControl.UpdateWriteAliasButtonStatus(btnWriteAlias, WriteAliasBtnStatus.WriteAlias);
                btnWriteAlias.Click += BtWriteAliasClick;
            }
        }

        /// <summary>
        /// Toggles the auto-resolve button, whose Tag holds the current status and is passed to
        /// OnAutoResolveClicked. When the returned flags include AutoResolve, the button switches
        /// to Reset and the configuration is marked changed; otherwise it goes back to AutoResolve
        /// and the mark is cleared.
        /// </summary>
        private static void BtAutoResolveClick(object sender, EventArgs e)
        {
            // 呼叫方法以獲得下一個自動資源狀態
            if (sender is Button btn)
            {
                var status = _scanControlEx.OnAutoResolveClicked(btn.Tag);
                if ((status & AutoResolveBtnStatus.AutoResolve) == AutoResolveBtnStatus.AutoResolve)
                {
                    UpdateAutoResolveButtonStatus(btn, AutoResolveBtnStatus.Reset);
                    _scanControlEx.ConfigStructChanged = true;
                }
                else
                {
                    UpdateAutoResolveButtonStatus(btn, AutoResolveBtnStatus.AutoResolve);
                    _scanControlEx.ConfigStructChanged = false;
                }
            }
        }

        /// <summary>
        /// While the returned status includes WriteAlias, every top-level form control is disabled
        /// and only this button is enabled again. Any other status re-enables the form.
        /// </summary>
        private static void BtWriteAliasClick(object sender, EventArgs e)
        {
            if (sender is Button btn)
            {
                var status = _scanControlEx.OnWriteAliaslicked(_deviceScanForm, btn);
                if ((status & WriteAliasBtnStatus.WriteAlias) == WriteAliasBtnStatus.WriteAlias)
                {
                    DisableAllControl();
                    btn.Enabled = true;
                }
                else
                {
                    RestoreAllControl(_deviceScanForm);
                }
            }
        }

        private static void DisableAllControl()
        {

            foreach (var c in _deviceScanForm.Controls)
            {
                ((Control)c).Enabled = false;
            }
        }

        /// <summary>
        /// Re-enables every top-level control of the given form, then runs its private
        /// UpdateCopyButton so the copy button's state comes from the form's own logic rather than
        /// staying enabled. A null form does nothing.
        /// </summary>
        public static void RestoreAllControl(DeviceScanForm scanForm)
        {
            if (scanForm == null)
            {
                return;
            }
            foreach (var c in scanForm.Controls)
            {
                ((Control)c).Enabled = true;
            }
            Reflection.InvokePrivateMethod(scanForm, "UpdateCopyButton");
        }

        /// <summary>
        /// Sizes the new button like the given one and places it 3 pixels to its left; location X
        /// 597 with width 100 gives X 494. Bottom-right anchoring keeps it with the other buttons
        /// when the form resizes.
        /// </summary>
        private static Button CreateAutoResolveBtn(Point location, Size size)
        {
            Button btn = new Button();
            btn.Name = "_btAutoResolve";
            btn.UseVisualStyleBackColor = true;
            btn.Size = size;
            btn.Location = new Point(location.X - btn.Size.Width - 3, location.Y);
            btn.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            UpdateAutoResolveButtonStatus(btn, AutoResolveBtnStatus.AutoResolve);
            return btn;
        }

        /// <summary>
        /// Tag keeps the status for the next click, and the text is the enum's description.
        /// </summary>
        private static void UpdateAutoResolveButtonStatus(Control btn, AutoResolveBtnStatus status)
        {
            btn.Tag = status;
            btn.Text = EnumHelper.GetEnumDescription(status);
        }

        private static void OnBtCopyProjectClicked(object sender, EventArgs e)
        {
            _scanControlEx.OnBtCopyProjectClicked();
        }

        /// <summary>
        /// Places the warning icon 30 pixels above the scan button and the message 25 pixels right
        /// of it. The message is limited to the form width minus 50 so the auto-sized label wraps;
        /// a height of 0 in MaximumSize leaves the height unlimited.
        /// </summary>
        private static void DeviceScanForm_Resize(object sender, EventArgs e)
        {
            if (_textScanBlockMessage == null || _btScan == null)
            {
                return;
            }

            _textScanBlockMessageIcon.Location = new Point(
                x: _btScan.Location.X,
                y: _btScan.Location.Y - 30);
            _textScanBlockMessageIcon.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);

            _textScanBlockMessage.MaximumSize = new Size(
                width: _deviceScanForm.Width - 50,
                height: 0);
            _textScanBlockMessage.Location = new Point(
                x: _btScan.Location.X + 25,
                y: _btScan.Location.Y - 30);
            _textScanBlockMessage.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
        }

        private static PictureBox CreateScanBlockWarningImage(Point location)
        {
            return new PictureBox()
            {
                Image = Resource.StatusWarning,
                SizeMode = PictureBoxSizeMode.StretchImage,
                Size = new Size(width: 16, height: 16),
                Location = new Point(
                    x: location.X,
                    y: location.Y - 30),
                Anchor = (AnchorStyles.Bottom | AnchorStyles.Left),
                Name = "StatusWarning"
            };
        }

        /// <summary>
        /// Builds the red italic warning label; a form 800 wide lets the text wrap at 750 pixels.
        /// </summary>
        private static Label CreateScanBlockMessage(Point location, int width)
        {
            Label textScanBlockMessage = new Label()
            {
                Text = Resource.UPDATEIOCHECKWARNING,
                AutoSize = true,
                MaximumSize = new Size(
                    width: width - 50,
                    height: 0),
                Location = new Point(
                    x: location.X + 25,
                    y: location.Y - 30),
                Name = "UPDATEIOCHECKWARNING"
            };
            Font font = new Font(textScanBlockMessage.Font, FontStyle.Italic);
            textScanBlockMessage.Font = font;
            textScanBlockMessage.ForeColor = Color.Red;
            textScanBlockMessage.TextAlign = ContentAlignment.BottomLeft;
            textScanBlockMessage.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);

            return textScanBlockMessage;
        }

        /// <summary>
        /// Close handler for matched forms; it acts only when the clicked button's parent is a
        /// DeviceScanForm.
        /// </summary>
        private static void OnBtCloseClick(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null)
            {
                return;
            }
            if (btn.Parent is DeviceScanForm deviceScanForm)
            {
                deviceScanForm.Close();
            }
        }

        /// <summary>
        /// For unmatched forms, the close button disables the form and calls its private
        /// DeviceScanForm_FormClosed with a null sender and null arguments.
        /// </summary>
        private static void OnBtCloseClick4NonEtherCAT(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null)
            {
                return;
            }
            if (btn.Parent is DeviceScanForm deviceScanForm)
            {
                deviceScanForm.Enabled = false;
                Reflection.InvokePrivateMethod(deviceScanForm, "DeviceScanForm_FormClosed", new object[] { null, null }); //Closing
            }
        }

        /// <summary>
        /// Resets Utilities.IgnoreUnknownDevices, disables the form and saves the layout when it
        /// fits. It then detaches and disposes the edit control of the configured-device list view,
        /// stopping quietly if a field is missing or of another type.
        /// </summary>
        private static void DeviceScanForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Utilities.IgnoreUnknownDevices = false;
            if (_deviceScanForm != null)
            {
                _deviceScanForm.Enabled = false;
                // Saving happens only when every top-level control lies strictly inside the client
                // area. The saved values are the window state, the screen working-area size, the
                // form's client size and desktop location, and each control's size and location
                // under its name.
                if (ValidateSubControlPosition(_deviceScanForm.ClientSize))
                {
                    DialogHelper.StoreState(_deviceScanForm, STATE_GUID);
                    Screen screen = Screen.FromControl(_deviceScanForm);
                    ScanColWidthOptionsHelper.SetControlSizeWithPosition(
                        _lastScreenSizeKey,
                        screen.WorkingArea.Size,
                        new Point(0, 0));

                    // Window Size and Position
                    ScanColWidthOptionsHelper.SetControlSizeWithPosition(
                        _deviceScanForm.Name,
                        _deviceScanForm.ClientSize,
                        _deviceScanForm.DesktopLocation);

                    // Sub Windows Size and Position
                    foreach (Control c in _deviceScanForm.Controls)
                    {
                        ScanColWidthOptionsHelper.SetControlSizeWithPosition(
                            c.Name,
                            c.Size,
                            c.Location);
                    }
                }
            }
            object listViewField;
            if ((listViewField = _scanControlEx.TreeConfiguredDevices.GetPrivateFieldValue("_listView")) == null)
            {
                return;
            }
            if (!(listViewField is ListView listView))
            {
                return;
            }
            object editControlField;
            if ((editControlField = listView.GetPrivateFieldValue("_editControl")) == null)
            {
                return;
            }
            if (!(editControlField is Control editControl))
            {
                return;
            }
            listView.Controls.Remove(editControl);
            // Calls the list view's RegisterChildControlsToEvents with false for the edit
            // control's children before the field is cleared and the control disposed.
            listView.InvokePrivateMethod("RegisterChildControlsToEvents", new object[]
            {
                editControl.Controls, false
            });
            listView.SetPrivateFieldValue("_editControl", null);
            editControl.Dispose();
        }

        /// <summary>
        /// Restores the saved layout only when a stored screen size exists and equals the current
        /// working area, so a stored 1920×1040 against a current 1280×680 restores nothing. Every
        /// stored control rectangle must also fit the stored form size. Controls with no entry, a
        /// zero width or height, or a blank name are left as built.
        /// </summary>
        private static void RestoreFormState()
        {
            ScanColWidthOptionsHelper.SizePoint lastScreenSize = ScanColWidthOptionsHelper.GetControlSizeWithPosition(_lastScreenSizeKey);
            if (lastScreenSize == null)
            {
                return;
            }

            Screen screen = Screen.FromControl(_deviceScanForm);

            if (screen.WorkingArea.Size.Width != (lastScreenSize.Width) ||
                screen.WorkingArea.Size.Height != (lastScreenSize.Height)
                )
            {
                return;
            }

            ScanColWidthOptionsHelper.SizePoint formSizePoint = ScanColWidthOptionsHelper.GetControlSizeWithPosition(_deviceScanForm.Name);
            if (!ValidateStoredControlPosition(new Size(formSizePoint.Width, formSizePoint.Height)))
            {
                return;
            }
            DialogHelper.RestoreStateWithPosition(_deviceScanForm, STATE_GUID); // Restore Window Size and Position
            foreach (Control c in _deviceScanForm.Controls)
            {
                // Sub Windows Size and Position
                ScanColWidthOptionsHelper.SizePoint subControlSizePoint =
                    ScanColWidthOptionsHelper.GetControlSizeWithPosition(c.Name);
                if (subControlSizePoint == null)
                {
                    continue;
                }
                if (subControlSizePoint.Width == 0 || subControlSizePoint.Height == 0 || string.IsNullOrWhiteSpace(c.Name))
                {
                    continue;
                }
                c.Size = new Size(subControlSizePoint.Width, subControlSizePoint.Height);
                c.Location = new Point(subControlSizePoint.X, subControlSizePoint.Y);
            }
        }

        /// <summary>
        /// Checks stored rectangles against the given size, skipping names with no entry or a zero
        /// dimension; the first one outside the size fails the check.
        /// </summary>
        private static bool ValidateStoredControlPosition(Size targetSize)
        {
            foreach (Control c in _deviceScanForm.Controls)
            {
                ScanColWidthOptionsHelper.SizePoint subControlSizePoint = ScanColWidthOptionsHelper.GetControlSizeWithPosition(c.Name);
                if (subControlSizePoint == null)
                {
                    continue;
                }
                if (subControlSizePoint.Width == 0 || subControlSizePoint.Height == 0 || string.IsNullOrWhiteSpace(c.Name))
                {
                    continue;
                }
                Size sourceSize = new Size(subControlSizePoint.Width, subControlSizePoint.Height);
                Point location = new Point(subControlSizePoint.X, subControlSizePoint.Y);
                if (!WithinForm(sourceSize, location, targetSize))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the controls' current rectangles against the given client size; one control
        /// outside it is enough to fail.
        /// </summary>
        private static bool ValidateSubControlPosition(Size targetSize)
        {
            foreach (Control c in _deviceScanForm.Controls)
            {
                if (!WithinForm(c.Size, c.Location, targetSize))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only when the rectangle lies strictly inside: X and Y must be above 0, and the
        /// right and bottom edges must be below the target size. Target 800×560 with location
        /// (22,488) and size 100×30 gives 122 &lt; 800 and 518 &lt; 560, so it passes; a control at
        /// X 0 fails.
        /// </summary>
        private static bool WithinForm(Size sourceSize, Point location, Size targetSize)
        {
            return (location.X + sourceSize.Width) < (targetSize.Width) &&
                   location.X > 0 &&
                   (location.Y + sourceSize.Height) < (targetSize.Height) &&
                   location.Y > 0;
        }
    }
}
