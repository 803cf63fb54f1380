using System.ComponentModel.Composition;
using PELTELOR.ElreVia.RecipeManObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.SourcePositionToolPatch
{
    /// <summary>
    /// Patch that converts all pure FindVariableById methods to the extended one.
    /// Calls the IRecipeVariableList interface parameter instead of the pure internal implementation.
    /// </summary>
    [DiaAutoHarmonyPatch("{124ED4D2-087E-4300-8A9E-595B281B876D}", "PELTELOR.ElreVia.RecipeManObject.SourcePositionTool", "FindVariableById")]
    public static class SourcePositionToolPatch
    {
        /// <summary>
        /// Harmony prefix that runs before the original FindVariableById. Returning false skips the
        /// original search and keeps __result.
        /// </summary>
        public static bool Prefix(IRecipeVariableList variables, int iId, ref IRecipeVariable __result)
        {
            __result = null;
            // Only lists that implement IRecipeVariableList3 take the extended lookup. Any other
            // list, including null, falls through to the original search.
            var hubVariables = variables as IRecipeVariableList3;
            if (hubVariables != null)
            {
                __result = hubVariables.GetVariableById(iId);
                return false;
            }
            // Here __result is still null, and the original search overwrites it.
            return true;
        }
    }
}
