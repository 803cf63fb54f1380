/*
 * Rewrites an IME character message into a plain character message before the internal list view's
 * WndProc runs; returning true lets the original then handle it.
 */
using System.Windows.Forms;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.TabularEditorSelectPatch
{
    [HarmonyPatch("PELTELOR.ElreVia.Controls.Controls.TreeTableView+InternalListView", "WndProc")]
    public static class InternalListViewWndProcPatch
    {
        private const int WmImeChar = 0x286;  // 646
        private const int WmChar = 258;

        static bool Prefix(ref Message m) {
            if(m.Msg == WmImeChar) {
                m.Msg = WmChar;
            }
            return true;
        }
    }
}
