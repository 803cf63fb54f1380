/*
 * Validator for columns whose edits are accepted unconditionally: it clears Cancel for every
 * value, so no range check or warning applies.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    internal class AlwaysAllowValidator : ITreeTableEditorValidator
    {
        public void Validate(ScanControlEx scanControl, TreeTableViewEditEventArgs e)
        {
            e.Cancel = false;
        }
    }
}
