/*
 * After TreeTableView.HookChar declines a character, the postfix handles it itself when immediate
 * editing is on. It reads the list view's edit control, the focused node and the focused column
 * through private fields. If a cell is focused and the character is a letter, digit, punctuation,
 * separator or symbol, it appends the character to the edit control's text and reports it as
 * handled.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.TabularEditorSelectPatch
{
    [HarmonyPatch("PELTELOR.ElreVia.Controls.Controls.TreeTableView", "HookChar")]
    public static class TreeTableViewHookCharPatch
    {
        private static void Postfix(object __instance, char c, ref bool __result) {
            // A character the original already handled is left alone.
            if(__result) {
                return;
            }

            // Space is left unhandled here, even though IsSeparator would accept it.
            if(c == ' ') {
                return;
            }
            Control editControl = null;

            object _listView = Traverse.Create(__instance).Field("_listView").GetValue();
            if(_listView == null) return;
            if(_listView != null) {
                editControl = (Control)Traverse.Create(_listView).Field("_editControl").GetValue();
                if(editControl == null) return;
            }

            // ((TreeTableView)__instance)._bImmediateEdit
            bool _bImmediateEdit = (bool)Traverse.Create(__instance).Field("_bImmediateEdit").GetValue();
            if(!_bImmediateEdit) return;

            // ((TreeTableView)__instance)._focusedNode
            object _focusedNode = Traverse.Create(__instance).Field("_focusedNode").GetValue();

            // ((TreeTableView)__instance)._nFocusedModelColumnIndex
            int _nFocusedModelColumnIndex = (int)Traverse.Create(__instance).Field("_nFocusedModelColumnIndex").GetValue();

            if(_focusedNode != null && _nFocusedModelColumnIndex >= 0) {
                if(Char.IsLetterOrDigit(c) || Char.IsPunctuation(c) || Char.IsSeparator(c) || Char.IsSymbol(c)) {
                    __result = true;
                    // Example: edit text "12" and a typed '3' give "123", and HookChar now returns
                    // true.
                    editControl.Text += c.ToString();  // im ImmediedateEditMode wird der aktuelle Wert mit dem neuem Wert als String weitergereicht  :(
                    return;
                }
            }
        }
    }
}
