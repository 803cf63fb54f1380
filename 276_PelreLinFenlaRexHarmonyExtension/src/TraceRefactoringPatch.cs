/*
 * Speeds up TraceRefactoring.Perform. The loop body is changed to enumerate a HashSet copy of the
 * cross references in argument 3 instead of the original collection. DoPatching applies the
 * transpiler by hand, and only when the helper reports this patch type enabled. The Transpiler
 * looks for the first ldarg.3 followed directly by a callvirt whose operand text contains
 * GetEnumerator. It inserts a call to CopyCrossReferenceNodes between them, so GetEnumerator then
 * runs on the copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using HarmonyLib;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.TraceRefactorPatch
{
    [DiaManualHarmonyPatch(Constants.TRACE_REFACTORING_PATCH_ID)]
    public static class TraceRefactoringPatch
    {
        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions, ILGenerator generator)
        {
            List<CodeInstruction> l_instructions = new List<CodeInstruction>(instructions);

            //The loop over the cross references is executed for each cross reference. There’s something slow in it that we don’t want.

            //We replace them with a disctintCrossReferences copy outside the loop.

            //find the for loop signature
            for (int i = 0; i < l_instructions.Count - 1; i++)
            {
                bool bArg3 = l_instructions[i].opcode == OpCodes.Ldarg_3;

                // The operand is matched by its string form, so any callvirt whose method text
                // contains GetEnumerator qualifies.
                var a = l_instructions[i + 1].opcode == OpCodes.Callvirt && l_instructions[i + 1].operand != null && l_instructions[i + 1].operand.ToString().Contains("GetEnumerator");


                // Inserting at i + 1 makes CopyCrossReferenceNodes consume the loaded argument and
                // leave the HashSet for the original callvirt.
                if (bArg3 && a)
                {
                    //Insert the call to to copy of the references
                    l_instructions.Insert(i + 1, new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(TraceRefactoringPatch), nameof(TraceRefactoringPatch.CopyCrossReferenceNodes))));
                    // Only the first match is rewritten.
                    break;
                }
            }

            return l_instructions;
        }

        /// <summary>
        /// The cast requires the collection to implement IEnumerable&lt;ICrossReferenceNode&gt;.
        /// Nodes that the HashSet considers equal are kept only once in the copy.
        /// </summary>
        static HashSet<ICrossReferenceNode> CopyCrossReferenceNodes(ICrossRefCollection crossReferences)
        {
            HashSet<ICrossReferenceNode> crossReferenceNodes = new HashSet<ICrossReferenceNode>();

            foreach (ICrossReferenceNode crossReference in (IEnumerable<ICrossReferenceNode>)crossReferences)
            {
                crossReferenceNodes.Add(crossReference);
            }

            return crossReferenceNodes;
        }

        /// <summary>
        /// Returns true only after harmony.Patch completes. It returns false when the patch is
        /// disabled, when the type or Perform cannot be found, or when any exception is thrown.
        /// </summary>
        public static bool DoPatching()
        {
            try
            {
                if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(TraceRefactoringPatch)))
                    return false;

                // The Harmony instance is identified by the string "TraceRefactoringPatch".
                var harmony = new Harmony("TraceRefactoringPatch");
                var type = AccessTools.TypeByName("PELTELOR.ElreVia.TraceObject.Refactoring.TraceRefactoring");

                if (type == null)
                    return false;

                var targetMethod = AccessTools.Method(type, "Perform");

                if (targetMethod == null)
                    return false;

                harmony.Patch(targetMethod,
                              transpiler: new HarmonyMethod(typeof(TraceRefactoringPatch), nameof(TraceRefactoringPatch.Transpiler)));
            }
            catch (Exception)
            {
                // Exceptions from lookup or patching are swallowed and reported only through the
                // false result.
                return false;
            }

            return true;
        }
    }
}
