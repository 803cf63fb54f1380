/*
 * Adjusts how ScanControl.AddConfigDeviceToTable records configured devices when the control
 * belongs to a scan-enhance target. The prefix sorts the incoming list. It stores the sorted copy
 * either as the control's top-level ConfigDevices or as the subDevices of the given tree node's
 * item data, then lets the original method run. The postfix runs after the table has been filled.
 * It redraws the header of every checkbox-rendered column in both the configured-devices tree and
 * the parameters tree. It can do this only once InitializeComponentPatch has swapped in the
 * checkbox tree view.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;

using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.DeviceBuilder;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch;
using PelreLin.FenlaRex.HarmonyHub.Itf;

using System.Linq;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanControl", "AddConfigDeviceToTable")]
    public static class AddConfigDeviceToTablePatch
    {
        /// <summary>
        /// Returns void, so the original method always runs after it. A null parentnode means the
        /// top level of the configuration.
        /// </summary>
        internal static void Prefix(object __instance, LList<ScannedDevice> devices, ITreeTableNode parentnode, ref bool bFirstDiff)
        {
            if (Utilities.IsScanEnhanceTargetDevice(__instance, out ScanControlEx scanControl))
            {
                devices = SortDevices(devices);
                if (parentnode == null)
                {
                    scanControl.ConfigDevices.Clear();
                    scanControl.ConfigDevices.AddRange(devices);
                }
                else
                {
                    var devicesData = DeviceScanNodeEx.GetItemData(parentnode);
                    devicesData.subDevices.Clear();
                    devicesData.subDevices.AddRange(devices);
                }
            }
        }

        private static LList<ScannedDevice> SortDevices(LList<ScannedDevice> devices)
        {
            // Taken when at least one device is a ScannedDeviceEx. Sorting on the negated junction
            // test puts junctions first, because false orders before true, and iIndex breaks ties:
            // a junction with iIndex 5 comes before a plain device with iIndex 1.
            if (!devices.All((ScannedDevice d) => !(d is ScannedDeviceEx)))
            {
                return (from ScannedDevice s in devices
                        orderby !(s is ScannedJunctionEx), s.iIndex
                        select s).ToLList();
            }

            return (from ScannedDevice s in devices
                    orderby s.iIndex
                    select s).ToLList();
        }

        private static void Postfix(object __instance)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out ScanControlEx scanControl))
            {
                return;
            }

            if (!(scanControl._treeConfiguredDevices is DIATreeTableView<DeltaCheckBoxTreeTableViewRenderer, DeltaCheckBoxTreeTableViewEditor> treeConfigDevicesCheckBox))
            {
                return;
            }

            // There is nothing to redraw when the tree's sentinel has no children.
            if (scanControl._treeConfiguredDevices.Model.Sentinel.ChildCount < 1)
            {
                return;
            }

            for (int i = 0; i < scanControl._treeConfiguredDevices.Model.ColumnCount; i++)
            {
                if (scanControl._treeConfiguredDevices.Model.GetColumnRenderer(i) is DeltaCheckBoxTreeTableViewRenderer)
                {
                    treeConfigDevicesCheckBox.RaiseDrawColumnHeader(scanControl._treeConfiguredDevices.Model, i);
                }
            }

            // The parameters tree's headers are also raised through the configured-devices view,
            // which is passed the parameters model.
            for (int i = 0; i < scanControl._parametersTree.Model.ColumnCount; i++)
            {
                if (scanControl._parametersTree.Model.GetColumnRenderer(i) is DeltaCheckBoxTreeTableViewRenderer)
                {
                    treeConfigDevicesCheckBox.RaiseDrawColumnHeader(scanControl._parametersTree.Model, i);
                }
            }
        }
    }

}
