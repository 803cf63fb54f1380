/*
 * Before the device editor control's Dispose runs, removes its private Application_Idle handler
 * from the static Application.Idle event, so that application-wide event stops holding the editor.
 * The original Dispose always runs afterwards.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    [DiaAutoHarmonyPatch("{97F2E616-A4D9-4AA6-96FD-4AA9362E1F66}", "PELTELOR.ElreVia.DeviceEditor.DeviceEditor", "Dispose")]
    public static class DeviceEditorPatch
    {
        static bool Prefix(object __instance, bool disposing)
        {
            var instance = __instance as UserControl;

            if (instance == null)
                return true;

            var provider = Reflection.GetPrivateMethodInfo(instance, "Application_Idle");

            // The freshly created delegate equals the subscribed one because target and method
            // match, which is what lets -= find and remove it.
            if (disposing && !instance.IsDisposed)
            {
                Application.Idle -= (EventHandler)provider.CreateDelegate(typeof(EventHandler), instance);
            }

            return true;
        }
    }
}
