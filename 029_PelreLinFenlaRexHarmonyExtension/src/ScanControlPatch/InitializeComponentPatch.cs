/*
 * After ScanControl.InitializeComponent, and only while the selected device is a scan-enhance
 * target, the designer-built configured-devices and parameters trees are swapped for
 * DIATreeTableView instances with checkbox rendering. InitTreeConfiguredDevices puts the new view
 * where the old one sat in its parent. It applies fixed display settings plus the old view's
 * anchor, location, size and tab index, copies the old view's event handler fields by reflection
 * and disposes the old view. AddConfigDeviceToTablePatch's postfix depends on
 * _treeConfiguredDevices having this replaced type.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceScan;

using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch;
using PelreLin.FenlaRex.HarmonyHub.Itf;

using System;
using System.Reflection;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "InitializeComponent")]
    public static class InitializeComponentPatch
    {
        /// <summary>
        /// Names of private instance fields on TreeTableView whose handler values are carried over
        /// to the replacement view.
        /// </summary>
        private static readonly string[] EventNames =
        { "SelectionChanged", "AfterEdit", "AfterEditAccepted", "LostFocus",
                 };
        private const int DEFAULT_INDENT = 20;

        private static void Postfix(object __instance)
        {
            ScanControl scanControl;
            if (Utilities.IsSelectedScanEnhanceTargetDevice() && (scanControl = __instance as ScanControl) != null)
            {
                scanControl._treeConfiguredDevices = InitTreeConfiguredDevices(
                    new DIATreeTableView<DeltaCheckBoxTreeTableViewRenderer, DeltaCheckBoxTreeTableViewEditor>(),
                    scanControl._treeConfiguredDevices, "_treeConfiguredDevices");
                // The parameters tree uses EnableWriteAliasTreeTableViewEditor in place of the
                // checkbox editor.
                scanControl._parametersTree = InitTreeConfiguredDevices(
                    new DIATreeTableView<DeltaCheckBoxTreeTableViewRenderer, EnableWriteAliasTreeTableViewEditor>(),
                    scanControl._parametersTree, "_parametersTree");
            }
        }

        /// <summary>
        /// The old control must have a parent, or the lookup below fails. The old control is
        /// removed and the appended new view is moved to the saved index, which keeps the sibling
        /// order, so docking and z-order stay as designed.
        /// </summary>
        private static TreeTableView InitTreeConfiguredDevices(TreeTableView newTreeConfigDevices, Control oldTreeConfigDevices, string treeName = "")
        {
            Control parent = oldTreeConfigDevices.Parent;
            int childIndex = parent.Controls.GetChildIndex(oldTreeConfigDevices);
            parent.Controls.RemoveAt(childIndex);
            parent.Controls.Add(newTreeConfigDevices);
            parent.Controls.SetChildIndex(newTreeConfigDevices, childIndex);

            newTreeConfigDevices.AllowColumnReorder = false;
            newTreeConfigDevices.AutoRestoreSelection = false;
            newTreeConfigDevices.BackColor = System.Drawing.SystemColors.Window;
            newTreeConfigDevices.BorderStyle = BorderStyle.Fixed3D;
            newTreeConfigDevices.DoNotShrinkColumnsAutomatically = false;
            newTreeConfigDevices.ForceFocusOnClick = false;
            newTreeConfigDevices.GridLines = true;
            newTreeConfigDevices.HeaderStyle = ColumnHeaderStyle.Clickable;
            newTreeConfigDevices.HideSelection = false;
            newTreeConfigDevices.ImmediateEdit = true;
            newTreeConfigDevices.Indent = DEFAULT_INDENT;
            newTreeConfigDevices.KeepColumnWidthsAdjusted = false;
            newTreeConfigDevices.Model = null;
            newTreeConfigDevices.MultiSelect = false;
            newTreeConfigDevices.Name = treeName;
            newTreeConfigDevices.NoSearchStrings = false;
            newTreeConfigDevices.OnlyWhenFocused = false;
            newTreeConfigDevices.OpenEditOnDblClk = true;
            newTreeConfigDevices.ReadOnly = false;
            newTreeConfigDevices.Scrollable = true;
            newTreeConfigDevices.ShowLines = true;
            newTreeConfigDevices.ShowPlusMinus = true;
            newTreeConfigDevices.ShowRootLines = true;
            newTreeConfigDevices.SmallImageList = null;
            newTreeConfigDevices.ToggleOnDblClk = false;
            // Layout is taken from the old control so the new view fills the same place.
            newTreeConfigDevices.Anchor = oldTreeConfigDevices.Anchor;
            newTreeConfigDevices.Location = oldTreeConfigDevices.Location;
            newTreeConfigDevices.Size = oldTreeConfigDevices.Size;
            newTreeConfigDevices.TabIndex = oldTreeConfigDevices.TabIndex;

            try
            {
                foreach (var eventName in EventNames)
                {
                    // The field is looked up on TreeTableView itself, and a name with no matching
                    // field is skipped. Assigning the old delegate value makes handlers wired by
                    // the designer to the old view fire on the new one.
                    FieldInfo eventInfo = typeof(TreeTableView).GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic);
                    if (eventInfo != null)
                    {
                        var originalHandlers = eventInfo.GetValue(oldTreeConfigDevices);
                        eventInfo.SetValue(newTreeConfigDevices, originalHandlers);
                    }
                }
            }
            catch (Exception ex)
            {
                // A reflection failure is only logged; the new view is still returned, possibly
                // without some handlers.
                APEnvironment.LogWrapper.ErrorFormat("InitializeComponentPatch", ex.Message);
            }
            finally
            {
                // The old view, already removed from its parent, is disposed whether or not the
                // copying succeeded.
                oldTreeConfigDevices.Dispose();
            }

            return newTreeConfigDevices;
        }
    }
}
