/*
 * Provides a checkbox-style editor for the device-scan tree table that toggles the cell instead of
 * opening an input field. BeginEdit flips the boolean string stored in the node's additional
 * parameter. It hands the new value back through the Tag of an invisible TextBox, and AcceptEdit
 * returns that Tag to the view. Toggling also makes the alias-address cell editable or read-only
 * to match the new value.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using System.Drawing;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    class DeltaCheckBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        protected ScanControlEx ScanControl { get; set; }

        public DeltaCheckBoxTreeTableViewEditor(ScanControlEx _scanControl)
        {
            ScanControl = _scanControl;
        }

        /// <summary>
        /// Builds a zero-size TextBox so nothing visible appears. A null model node gives a null
        /// control, and no edit takes place.
        /// </summary>
        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            ITreeTableNode modelNode = ScanControl._treeConfiguredDevices.GetModelNode(node);
            if (modelNode == null)
            {
                return null;
            }

            // The flag is set before the parameter is checked, so it becomes true even when the
            // value is missing or does not parse.
            ScanControl.AliasAddressChanged = true;
            var textBox = new TextBox();
            textBox.Bounds = Rectangle.Empty;

            DeviceScanAdditionalParameters param = DeviceScanNodeEx.GetDeviceScanAdditionalParamByColIndex(modelNode, nColumnIndex);
            bool result;
            if (param != null)
            {
                if (bool.TryParse(param.stValue, out result))
                {
                    // Writes the inverted value both into the parameter and into Tag. For example,
                    // "True" becomes "False", and bEditComplete tells the view the edit is already
                    // finished.
                    textBox.Tag = param.stValue = (!result).ToString();
                    bEditComplete = true;

                    var aliasParam = DeviceScanNodeEx.GetDeviceScanAdditionalParamByColName(modelNode, Resource.ALIASADDRESS) as DeviceScanAdditionalParametersEx;
                    if (aliasParam != null)
                    {
                        // The alias cell becomes editable exactly when the toggled value is true.
                        aliasParam.bEditable = !result;
                    }
                }
            }
            return (Control)textBox;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control.Tag is string)
            {
                return control.Tag;
            }
            return null;
        }

        /// <summary>
        /// Returning true lets a single click start BeginEdit, so one click toggles the box.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }
    }
}
