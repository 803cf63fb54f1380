/*
 * On a right mouse-button release in the trace editor, makes that editor the frame's active view
 * before the original handler runs.
 */
using System.Windows.Forms;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
  [DiaAutoHarmonyPatch(Constants.TRACE_EDITOR_PATCH_ID, "PELTELOR.ElreVia.Trace.TraceEditor", "Trace_MouseUp")]
  internal static class TraceEditorMouseUpPatch
  {
    #region Private Methods

    private static bool Prefix(object __instance, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        if (__instance is IView view)
        {
          // The reference check keeps an already active view from being set again.
          if (!ReferenceEquals(SystemInstances.Engine.Frame.ActiveView, view))
          {
            SystemInstances.Engine.Frame.ActiveView = view;
          }
        }
      }

      return true;
    }

    #endregion Private Methods
  }
}
