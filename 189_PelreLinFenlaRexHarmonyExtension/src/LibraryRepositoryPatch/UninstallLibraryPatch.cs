/*
 * Makes the library-object lookup return an empty list, skipping the original method, when its
 * project handle is -1; any other handle runs the original unchanged.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.LibManObject;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.LibraryRepositoryPatch
{
    [DiaAutoHarmonyPatch("{1A393BD0-20A7-4FA1-A5A3-D7AA63D0C51A}", "PELTELOR.ElreVia.LibManObject.MetaObjectSearchingService",
        "GetAllLibManObjects")]
    public static class UninstallLibraryPatch
    {
        /// <summary>
        /// Harmony fills nProjectHandle by parameter name, and the value set in __result reaches
        /// the caller only when returning false skips the original.
        /// </summary>
        private static bool Prefix(int nProjectHandle, ref IList<Guid> __result) {
            if (nProjectHandle == -1) {
                __result = new List<Guid>();
                // skip the method
                return false;
            }

            return true;
        }
    }
}
