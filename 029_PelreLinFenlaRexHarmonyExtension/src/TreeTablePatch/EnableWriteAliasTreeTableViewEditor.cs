/*
 * Handles the enable-write-alias check box cell by toggling its stored value in place instead of
 * opening a real editor. BeginEdit returns a zero-sized TextBox whose Tag carries the resulting
 * value as "True" or "False". It also makes the new alias address column editable exactly when the
 * box becomes checked.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    class EnableWriteAliasTreeTableViewEditor : DeltaCheckBoxTreeTableViewEditor
    {
        public EnableWriteAliasTreeTableViewEditor(ScanControlEx _scanControl) : base(_scanControl)
        {
        }
        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            var iTreeTableViewNode = ScanControl._parametersTree.GetModelNode(node);
            if (iTreeTableViewNode == null)
            {
                return null;
            }

            // The alias-changed flag is raised before the device checks, so fixed devices and
            // devices without a description still set it.
            ScanControl.AliasAddressChanged = true;
            TextBox edit = new TextBox
            {
                Bounds = Rectangle.Empty
            };
            edit.Tag = false.ToString(CultureInfo.InvariantCulture);

            var item = DeviceScanNodeEx.GetItemData(iTreeTableViewNode);
            if (item == null || item.FixedDevice == true || item.devsdesc == null)
            {
                return edit;
            }

            if (DeviceScanNodeEx.GetDeviceScanAdditionalParamByColIndex(iTreeTableViewNode, nColumnIndex) is DeviceScanAdditionalParametersEx dapCurrent)
            {
                // An empty or unparsable stored value reads as false, so the first toggle stores
                // "True".
                bool.TryParse(dapCurrent.stValue, out bool preValue);
                bool curValue = !preValue;
                dapCurrent.stValue = curValue.ToString(CultureInfo.InvariantCulture);
                edit.Tag = dapCurrent.stValue;
                // Marking the edit complete ends editing right after the toggle.
                bEditComplete = true;
                DeviceScanAdditionalParametersEx dapTgt = DeviceScanNodeEx.GetDeviceScanAdditionalParamByColName(iTreeTableViewNode, Resource.ALIASADDRESS_NEW);
                if (dapTgt != null)
                {
                    dapTgt.bEditable = curValue;
                } 
            }
            return edit;
        }
    }
}
