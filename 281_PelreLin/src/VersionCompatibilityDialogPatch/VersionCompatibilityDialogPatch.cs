/*
 * Harmony postfix on the version selection control's InitProfiles that reads the private profile
 * list by reflection, removes duplicate entries and writes the list back, swallowing any
 * exception.
 */
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System;
using System.Linq;

namespace VersionCompatibilityDialogPatch
{
    [DiaAutoHarmonyPatch("{B70504B8-4C0C-48BA-AA26-556529CAD909}", "PELTELOR.ElreVia.VisualElemRepository.VersionSelectionControl", "InitProfiles")]
    public static class VersionCompatibilityDialogPatch
    {
        private const string AVAILABLE_PROFILE_LIST_FIELD = "_availableProfileList";

        /// <summary>
        /// Harmony fills __instance with the control that InitProfiles ran on.
        /// </summary>
        private static void Postfix(object __instance)
        {
            try
            {
                var availableVisProfiles = (System.Collections.Generic.List<IVisualizationProfile>)Traverse.Create(__instance).Field(AVAILABLE_PROFILE_LIST_FIELD).GetValue();
                if (availableVisProfiles != null)
                {
                    // remove any duplicate profiles
                    availableVisProfiles = availableVisProfiles.Distinct().ToList();
                }
                // ToList makes a new list, so it must be stored back into the field; a null list
                // is written back unchanged.
                Traverse.Create(__instance).Field(AVAILABLE_PROFILE_LIST_FIELD).SetValue(availableVisProfiles);
            }
            catch (Exception)
            {
            }
        }
    }
}
