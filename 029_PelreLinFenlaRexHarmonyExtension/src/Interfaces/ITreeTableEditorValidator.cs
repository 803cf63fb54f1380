/*
 * Checks an edit made in the scan tree table against the scan control it belongs to.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceScan;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces
{
    public interface ITreeTableEditorValidator
    {
        void Validate(ScanControlEx scanControl, TreeTableViewEditEventArgs e);
    }
}
