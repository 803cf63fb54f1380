/*
 * Runs after ScanControl's parameter-tree edit handler for target instances. It ignores a null
 * event and any edit that ends while the Close button has focus. It then picks a validator from
 * the edited column's name, found through its index, and when one exists it validates the edit
 * against the scan control.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
 [DiaAutoHarmonyPatch(Constants.DEVICE_SCAN_PATCH_ID, //Project Guid
     "PELTELOR.ElreVia.DeviceScan.ScanControl",//Class
     "_parametersTree_AfterEdit")] //Method
    public static class ParametersTreeAfterEditPatch
    {
        public static void Postfix(object __instance, TreeTableViewEditEventArgs e)
        {
            if (!Utilities.IsScanEnhanceTargetDevice(__instance, out ScanControlEx scanControlEx) || e == null) return;
            
            if (scanControlEx.IsButtonCloseFocused()) return;
           
            if (TreeTableEditorValidatorFactory.TryCreateValidator(TreeTableHelper.GetColumnNameByIndex(scanControlEx._parametersTree, e.ColumnIndex), out var validator))
            {
                validator.Validate(scanControlEx, e);
            }
        }
    }
}
