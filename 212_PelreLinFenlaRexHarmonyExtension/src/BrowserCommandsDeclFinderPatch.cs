/*
 * Replaces the finder's visit for index access expressions: the prefix hands only the indexed
 * variable to the visitor, and only when it is a component access, and it always skips the
 * original method.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using static PelreLin.FenlaRex.HarmonyExtension.PouEditorPatch.Constants;

namespace PelreLin.FenlaRex.HarmonyExtension.PouEditorPatch
{
    [DiaAutoHarmonyPatch(BROWSER_COMMANDS_PATCH_ID, "PELTELOR.ElreVia.BrowserCommands.RightMostDeclaringSignatureFinder", "visit")]
    [DiaAutoHarmonyPatch(BROWSER_COMMANDS_PATCH_ID, new[] { typeof(IIndexAccessExpression) }, new[] { ArgumentType.Normal })]
    internal static class BrowserCommandsDeclFinderPatch
    {
        private static bool Prefix(object __instance, IIndexAccessExpression indexaccess)
        {
            if (__instance is IExprVisitor exprVisitor)
            {
                var accessExpression = indexaccess.Var as ICompoAccessExpression;
                // Any other kind of indexed variable is not visited at all, and the original visit
                // still does not run.
                if (accessExpression is not null)
                    exprVisitor.visit(accessExpression);
            }
            return false;
        }
    }
}
