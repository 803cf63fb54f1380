/*
 * Reports whether a view is floating: true only when the frame implements IFrame11 and returns a
 * non-empty floating rectangle for that view.
 */
using System.Reflection.Emit;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
  public static class Utilities
  {
    public static bool IsFloatingView(IView view)
    {
      return APEnvironment.Engine.Frame is IFrame11 frame11 && frame11.GetFloatingRectangle(view, true)!= System.Drawing.Rectangle.Empty;
    }
  }
}
