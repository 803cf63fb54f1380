/*
 * Skips signal pane refills while the pane handles a left mouse-button release. The mouse-up
 * prefix sets the shared IsMouseUp flag, the original handler runs, and the postfix clears the
 * flag; any Refill call in between is skipped.
 */
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
  [PelreLin.FenlaRex.HarmonyHub.Itf.DiaAutoHarmonyPatch(Constants.TRACE_SIGNAL_PATCH_ID, "PELTELOR.ElreVia.Trace.SignalPane.SignalPane", "Refill")]
  static class TraceSignalPaneRefillPatch
  {
    static bool Prefix()
    {
      if (TraceSignalPaneMouseUpPatch.IsMouseUp)
        return false;

      return true;
    }
  }

  [PelreLin.FenlaRex.HarmonyHub.Itf.DiaAutoHarmonyPatch(Constants.TRACE_SIGNAL_PATCH_ID, "PELTELOR.ElreVia.Trace.SignalPane.SignalPane", "OnTreeTableViewMouseUp")]
  static class TraceSignalPaneMouseUpPatch
  {
    #region Variables

    /// <summary>
    /// Set only for the left button, so releases of other buttons never block Refill.
    /// </summary>
    static public bool IsMouseUp = false;

    #endregion
    static bool Prefix(MouseEventArgs e)
    {
      if (MouseButtons.Left == e.Button)
      {
        IsMouseUp = true;
      }

      return true;
    }

    public static void Postfix(MouseEventArgs e)
    {
      if (MouseButtons.Left == e.Button)
      {
        IsMouseUp = false;
      }
    }
  }
}
