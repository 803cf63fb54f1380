/*
 * Harmony postfix that runs after the frame's menu handler rebuilds its menu. It reads the private
 * _menuBar strip and appends a right-aligned separator and a LoginButton bound to the user
 * management model.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AddonManagement.UserManagerAddon
{
    [DiaAutoHarmonyPatch("{4D963178-6EE4-439B-BED4-34B07D7DCBA4}", "PELTELOR.ElreVia.Frame.MenuHandler", "Rebuild")]
    public static class AddMenuPatch
    {
        static void Postfix(object __instance)
        {
            var menu = Reflection.GetPrivateFieldValue(__instance, "_menuBar") as MenuStrip;
            ToolStripSeparator separator = new ToolStripSeparator { Alignment = ToolStripItemAlignment.Right };
            menu.Items.Add(separator);
            LoginButton loginBtn = new LoginButton(APEnvironment.UserManagement);
            menu.Items.Add(loginBtn);
        }
    }
}
