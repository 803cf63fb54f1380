/*
 * Intercepts the OnlineApplication and OnlineDevice methods that add, remove and refresh
 * monitoring expressions, and their Dispose, and sends each call to the OnlineWatch that
 * OnlineWatchFactory keeps for the instance. The add and remove prefixes return false, so the
 * original method is skipped and the expression lives only in the watch's dictionary. The
 * UpdateWatchList prefixes then rebuild the instance's private watch list from that dictionary.
 * The Dispose prefixes drop the instance's watch and return true, so the original Dispose still
 * runs.
 */
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.HarmonyExtension.UpdateWatchListPatch
{
    [DiaAutoHarmonyPatch(Constants.UPDATE_WATCH_LIST_PATCH_ID,
                       "PELTELOR.ElreVia.OnlineManager.OnlineApplication",
                       "Dispose")]
    internal static class OnlineApplicationDisposePatch
    {
        /// <summary>
        /// Discards this instance's watch before the original Dispose runs, so the factory's list
        /// keeps no entry for a disposed object.
        /// </summary>
        private static bool Prefix(object __instance)
        {
            OnlineWatchFactory.RemoveOnlineWatch(__instance);
            return true;
        }
    }

    [DiaAutoHarmonyPatch(Constants.UPDATE_WATCH_LIST_PATCH_ID,
                   "PELTELOR.ElreVia.OnlineManager.OnlineApplication",
                   "AddMonitoringExpression")]
    internal static class OnlineApplicationAddMonitoringExprPatch
    {
        /// <summary>
        /// Returning false skips the original AddMonitoringExpression, so the expression reaches
        /// the instance only when UpdateWatchList rebuilds the list.
        /// </summary>
        private static bool Prefix(object __instance, IMonitoringExpression monexp)
        {
            SetMonitoringExpressionForced(__instance, monexp);
            return false;
        }

        /// <summary>
        /// Used by both the application and device add patches. It stores the expression in the
        /// instance's watch, then reads _monitoringHelper and its _forceList by reflection and asks
        /// for a force item at the expression's address.
        /// </summary>
        public static void SetMonitoringExpressionForced(object __instance, IMonitoringExpression monexp)
        {
            OnlineWatchFactory.GetOnlineWatch(__instance).AddMonitoringExpression(monexp);
            if (Reflection.InvokeMethod(
                                Reflection.GetPrivateFieldValue(
                                    Reflection.GetPrivateFieldValue(__instance, "_monitoringHelper"),
                                    "_forceList"), "GetForceItem", monexp.VarRef.AddressInfo) is not null)
            {
                // This only ever sets Forced to true; an expression without a force item keeps the
                // Forced value it arrived with.
                monexp.Forced = true;
            }
        }

    }

    [DiaAutoHarmonyPatch(Constants.UPDATE_WATCH_LIST_PATCH_ID,
                       "PELTELOR.ElreVia.OnlineManager.OnlineApplication",
                       "RemoveMonitoringExpression")]
    internal static class OnlineApplicationRemoveMonitoringExprPatch
    {
        private static bool Prefix(object __instance, IMonitoringExpression monexp)
        {
            // The watch removes by VarRef key, so whichever expression is stored for that variable
            // is dropped, even if it is not this monexp object.
            OnlineWatchFactory.GetOnlineWatch(__instance).RemoveMonitoringExpression(monexp.VarRef);
            return false;
        }
    }

    [DiaAutoHarmonyPatch(Constants.UPDATE_WATCH_LIST_PATCH_ID,
                       "PELTELOR.ElreVia.OnlineManager.OnlineApplication",
                       "UpdateWatchList")]
    internal static class OnlineApplicationUpdateWatchListPatch
    {
        /// <summary>
        /// The watch's result goes into __result: true only when it rebuilt the list, false when
        /// the helper is null or nothing changed.
        /// </summary>
        private static bool Prefix(object __instance, ref bool __result)
        {
            __result = OnlineWatchFactory.GetOnlineWatch(__instance).UpdateWatchList(
                                        Reflection.GetPrivateFieldValue(__instance, "_monitoringHelper"));
            return false;
        }
    }

    [DiaAutoHarmonyPatch(Constants.UPDATE_WATCH_LIST_PATCH_ID,"PELTELOR.ElreVia.OnlineManager.OnlineDevice","Dispose")]
    internal static class OnlineDeviceDisposePatch
    {
        private static bool Prefix(object __instance)
        {
            OnlineWatchFactory.RemoveOnlineWatch(__instance);
            return true;
        }
    }

    [DiaAutoHarmonyPatch( Constants.UPDATE_WATCH_LIST_PATCH_ID,"PELTELOR.ElreVia.OnlineManager.OnlineDevice", "AddMonitoringExpression")]
    internal static class OnlineDeviceAddMonitoringExprPatch
    {
        private static bool Prefix(object __instance, IMonitoringExpression monexp)
        {
            OnlineApplicationAddMonitoringExprPatch.SetMonitoringExpressionForced(__instance, monexp);
            return false;
        }
    }

    [DiaAutoHarmonyPatch(Constants.UPDATE_WATCH_LIST_PATCH_ID,"PELTELOR.ElreVia.OnlineManager.OnlineDevice","RemoveMonitoringExpression")]
    internal static class OnlineDeviceRemoveMonitoringExprPatch
    {
        private static bool Prefix(object __instance, IMonitoringExpression monexp)
        {
            OnlineWatchFactory.GetOnlineWatch(__instance).RemoveMonitoringExpression(monexp.VarRef);
            return false;
        }
    }

    [DiaAutoHarmonyPatch(Constants.UPDATE_WATCH_LIST_PATCH_ID,"PELTELOR.ElreVia.OnlineManager.OnlineDevice","UpdateWatchList")]
    internal static class OnlineDeviceUpdateWatchListPatch
    {
        private static bool Prefix(object __instance)
        {
            // Here the watch's return value is discarded. Returning false still skips the original
            // UpdateWatchList.
            OnlineWatchFactory.GetOnlineWatch(__instance).UpdateWatchList(
                        Reflection.GetPrivateFieldValue(__instance, "_monitoringHelper"));
            return false;
        }
    }

}
