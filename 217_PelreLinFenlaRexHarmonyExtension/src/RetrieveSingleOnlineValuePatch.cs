/*
 * When enabled, rewrites RecipeDefinitionOnlineAccess.RetrieveSingleOnlineValue so that
 * GetExpressionTypeClass computes the type class of the online variable's expression and keeps it
 * in a new local. The transpiler stores that value just before the first call to
 * get_RecipeUtilities. It then replaces a five-instruction sequence that starts with ldarg.2,
 * get_OnlineVarRef, get_Expression with a load of that local. GetExpressionTypeClass falls back to
 * the base type's class when the expression type's own class is V_INVALID.
 */
using HarmonyLib;
using System;
using System.Reflection.Emit;
using System.Collections.Generic;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.RecipeSaveValuesPatch
{
    [DiaManualHarmonyPatch("{4515578C-2A44-4BC2-A3EC-5858208A711F}")]
    public static class RetrieveSingleOnlineValuePatch
    {
        public static void DoPatching()
        {
            if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(RetrieveSingleOnlineValuePatch)))
            {
                return;
            }

            var m_harmony = new Harmony("RetrieveSingleOnlineValuePatch");

            // No parameter types are given, so the method is found by name alone.
            var changeRetrieveSingleOnlineValue = AccessTools.Method(AccessTools.TypeByName("PELTELOR.ElreVia.RecipeManObject.RecipeDefinitionOnlineAccess"), "RetrieveSingleOnlineValue");
            m_harmony.Patch(changeRetrieveSingleOnlineValue, null, null, new HarmonyMethod(typeof(RetrieveSingleOnlineValuePatch), nameof(RetrieveSingleOnlineValueTranspiler)));
        }

        private static IEnumerable<CodeInstruction> RetrieveSingleOnlineValueTranspiler(IEnumerable<CodeInstruction> instructions, ILGenerator generator)
        {
            var codes = new List<CodeInstruction>(instructions);
            bool isInsert = false;
            var localExpressionTypeClass = generator.DeclareLocal(typeof(TypeClass));

            for (int i = 0; i < codes.Count; i++)
            {
                bool hasRefExpression = codes[i].opcode == OpCodes.Ldarg_2;
                bool hasOnlineVarRef = codes[i + 1].operand != null && codes[i + 1].operand.ToString().Contains("get_OnlineVarRef");
                bool hasExpression = codes[i + 2].operand != null && codes[i + 2].operand.ToString().Contains("get_Expression");
                if (hasRefExpression && hasOnlineVarRef && hasExpression) // The RecipeVar Online with PT_REF type
                {
                    codes.RemoveRange(i, 5); // Remove the entire if condition
                    // The loaded value stands in for the removed sequence's result. The scan ends
                    // here, so later instructions stay as they were.
                    codes.Insert(i, new CodeInstruction(OpCodes.Ldloc_S, localExpressionTypeClass.LocalIndex));
                    break;
                }

                bool hasRecipeUtilities = codes[i].opcode == OpCodes.Call && codes[i].operand.ToString().Contains("get_RecipeUtilities");
                if (hasRecipeUtilities && !isInsert)
                {
                    var labelsCall = codes[i].labels;
                    // Argument 2 is pushed as the IRecipeOnlineVariable for
                    // GetExpressionTypeClass. The call's labels move to this new first
                    // instruction, so jumps to the call now run the inserted code too.
                    codes.Insert(i, new CodeInstruction(OpCodes.Ldarg_2));
                    codes[i].labels.AddRange(labelsCall);

                    // The original call, now at i + 1, loses its labels so each label stays on a
                    // single instruction.
                    codes[i + 1].labels.Clear();
                    codes.Insert(i + 1, new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(RetrieveSingleOnlineValuePatch), nameof(GetExpressionTypeClass))));
                    codes.Insert(i + 2, new CodeInstruction(OpCodes.Stloc_S, localExpressionTypeClass.LocalIndex));
                    isInsert = true; // We only patch the first time, to optimize performance
                }
            }

            return codes;
        }

        private static TypeClass GetExpressionTypeClass(IRecipeOnlineVariable recipeOnline)
        {
            var typeClass = recipeOnline.OnlineVarRef.Expression.Type.Class;
            if (typeClass == TypeClass.V_INVALID)
            {
                typeClass = recipeOnline.OnlineVarRef.Expression.Type.BaseType.Class;
            }

            return typeClass;
        }
    }
}
