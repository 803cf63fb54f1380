/*
 * Two Harmony patches on AddVariableHelper stop WalkType from walking the same variable name twice
 * while GetUpdateStructuredVariablesInformation runs. The outer method's prefix installs a fresh
 * shared list and its postfix sets it back to null. WalkType's prefix records each name and skips
 * the original for repeats.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;


namespace PelreLin.FenlaRex.HarmonyExtension.UpdateStructVariablePatch
{
    [DiaAutoHarmonyPatchAttribute("{2C2D54D6-01BD-4DE8-8405-2D673FEA6224}", "PELTELOR.ElreVia.RecipeManEditor.AddVariableHelper", "WalkType")]
    public static class WalkTypePatch
    {
        private const string targetCallerName = "GetUpdateStructuredVariablesInformation";

        public static IList<string> WalkTypeCache { get; set; }

        public static bool Prefix(
            object __instance,
            string sVariable)
        {
            // Frame 0 is this prefix and frame 1 the patched WalkType, so frame 2 is expected to
            // be its caller. Any missing frame or method gives null, and then the original runs.
            var callerName = (new StackTrace())?.GetFrame(2)?.GetMethod()?.Name;
            if (null == callerName || !callerName.Contains(targetCallerName))
            {
                return true;
            }

            var getUpdateStructuredVariablesInformation = Reflection.GetPrivateFieldValue(__instance, "_bGetUpdateStructuredVariablesInformation");
            var updateStructuredVariablesSecondStep = Reflection.GetPrivateFieldValue(__instance, "_bUpdateStructuredVariablesSecondStep");
            // The cache applies only when the information flag is true and the second-step flag is
            // false. Missing or differently set flags let WalkType run normally.
            if (null == getUpdateStructuredVariablesInformation || null == updateStructuredVariablesSecondStep || !(bool)getUpdateStructuredVariablesInformation || (bool)updateStructuredVariablesSecondStep)
            {
                return true;
            }

            // This relies on the outer prefix having created the list. A name seen before skips
            // WalkType; a new name is added and walked.
            if (WalkTypeCache.Contains(sVariable)) return false;

            WalkTypeCache.Add(sVariable);
            return true;
        }
    }

    [DiaAutoHarmonyPatchAttribute("{2C2D54D6-01BD-4DE8-8405-2D673FEA6224}", "PELTELOR.ElreVia.RecipeManEditor.AddVariableHelper", "GetUpdateStructuredVariablesInformation")]
    public static class GetUpdateStructuredVariablesInformationPatch
    {
        public static void Prefix()
        {
            // A new list per call keeps names from earlier calls from suppressing walks.
            WalkTypePatch.WalkTypeCache = new List<string>();
        }

        public static void Postfix()
        {
            WalkTypePatch.WalkTypeCache = null;
        }
    }
}
