/*
 * Adds a step before the scanner editor page's Save. A WPF scanner control, hosted in an
 * ElementHost named "customized scanner control", saves its settings into the page's connector.
 * The prefix always returns true, so the original Save still runs, and any lookup that fails just
 * skips the extra save.
 */
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.DeviceObject;
using CommonUtilities = PelreLin.FenlaRex.CommonUtilities;
using Forms = System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch.EIPScanner
{
  [DiaAutoHarmonyPatch("{304010CF-0084-4EA1-AEFA-D0291FFD81E7}", "PELTELOR.ElreVia.DeviceEditorCIP.ScannerEditorPage", "Save")]
  public static class EIPScannerPagePatch
  {
    #region Private Methods

    private static bool Prefix(object __instance, bool bCommit)
    {
      if (!(__instance is Forms.UserControl userControl))
      {
        return true;
      }

      // Passing true makes the search include nested child controls; only the first match is used.
      var ctrls= userControl.Controls.Find("customized scanner control", true);

      if (ctrls.Length == 0)
      {
        return true;
      }

      if (!(ctrls[0] is ElementHost elementHost))
      {
        return true;
      }

      // The connector ID and the editor frame are read through reflection, because the page type
      // is referenced only by name.
      int connectorId = (int)CommonUtilities.Reflection.GetProperty(__instance, "ConnectorId");

      if (!(CommonUtilities.Reflection.GetProperty(__instance, "ConnectorEditorFrame") is PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame connectorEditorFrame))
      {
        return true;
      }

      IConnector connector = connectorEditorFrame.GetConnector(connectorId, true);

      if(elementHost.Child is PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher.IEIPScannerControl ctrl)
      {
        ctrl.Save(connector);
      }

      return true;
    }

    #endregion Private Methods
  }
}
