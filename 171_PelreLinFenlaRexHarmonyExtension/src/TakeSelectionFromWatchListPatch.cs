/*
 * Harmony prefix for IECTextEditor.TakeSelectionFromWatchList that reads the editor's private
 * watch list view by reflection and skips the original method when no expression is selected.
 */
using System;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.WatchList;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.Reflection;

namespace PelreLin.FenlaRex.HarmonyExtension.IECTextEditorPatch
{
    [DiaAutoHarmonyPatchAttribute("{DD2D480A-FB50-4625-80E9-49F098F583F7}", "PELTELOR.ElreVia.IECTextEditor.IECTextEditor", "TakeSelectionFromWatchList")]
    public static class TakeSelectionFromWatchListPatch
    {
        static bool Prefix(object __instance)
        {
            var editor = __instance as IIECTextEditor;
            if (editor == null)
                return true;
            // The null-conditional yields null if the field is missing, letting the original run.
            var watchListView = __instance.GetType().GetField("_watchListView", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(__instance);
            var watchlistview4 = watchListView as IWatchListView4;
            if (watchlistview4 == null)
                return true;
            bool flag;
            string text = watchlistview4.GetSelectedExpression(true, out flag);
            // Returning false skips the original only for an empty or null selected expression.
            if (String.IsNullOrEmpty(text))
                return false;
            return true;

        }
    }
}
