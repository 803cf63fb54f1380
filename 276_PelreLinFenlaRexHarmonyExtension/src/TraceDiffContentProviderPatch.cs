/*
 * A Harmony transpiler for TraceDiffContentProvider.Finish that finds where the result of
 * GetLeftToModify is stored into local 0 and inserts IL right after that store. The inserted code
 * casts the stored value to ITraceObject6, reads its Record, casts that to ITraceRecord6 and calls
 * AssureDiagramConfiguration on it. If either cast gives null, control jumps to the instruction
 * that originally followed the store, and the method continues as before. If the pattern is not
 * found, the instructions are returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using PELTELOR.ElreVia.TraceObject;

namespace PelreLin.FenlaRex.HarmonyExtension.TraceRefactorPatch
{
    [DiaAutoHarmonyPatch(Constants.TRACE_DIFFCONTENT_PROVIDER_PATCH_ID, "PELTELOR.ElreVia.Trace.TraceDiffContentProvider", "Finish")]
    internal static class TraceDiffContentProviderPatch
    {
        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions, ILGenerator generator)
        {
            var l_instructions = new List<CodeInstruction>(instructions);
            int nInsertionIndex = -1;
            // The bound stops one short of the end so that i1 + 1 is always a valid index.
            for (int i1 = 0; i1 < l_instructions.Count - 1; i1++)
            {
                if (l_instructions[i1].opcode == OpCodes.Call)
                {
                    string strMethodName = ((MethodInfo)l_instructions[i1].operand).Name;

                    if (l_instructions[i1 + 1].opcode == OpCodes.Stloc_0 && string.Equals(strMethodName, "GetLeftToModify", StringComparison.Ordinal))
                    {
                        // Insert after the stloc.0. For example, a call at 10 and a store at 11
                        // give an insertion point of 12.
                        nInsertionIndex = i1 + 2;
                        break;
                    }
                }
            }
            // The index must point at an existing instruction, because that instruction carries
            // the return label.
            if (nInsertionIndex > 0 && nInsertionIndex < l_instructions.Count)
            {
                //Get the diagram record and call AssureDiagramConfiguration before returning.
                Label labelReturn = generator.DefineLabel();
                // The label stays on the original instruction, which is pushed forward by every
                // insert before it. Both branches therefore skip exactly the inserted block.
                l_instructions[nInsertionIndex].labels.Add(labelReturn);


                l_instructions.Insert(nInsertionIndex++, new CodeInstruction(OpCodes.Ldloc_0));//Load local->content.ReleftToModify
                    
                LocalBuilder traceObject = generator.DeclareLocal(typeof(ITraceObject6));//Load local->to hold the diagram trace object
                // isinst leaves null on the stack when the value is not an ITraceObject6, and the
                // brfalse below catches that case.
                l_instructions.Insert(nInsertionIndex++, new CodeInstruction(OpCodes.Isinst, typeof(ITraceObject6)));
                l_instructions.Insert(nInsertionIndex++, new CodeInstruction(OpCodes.Stloc, traceObject.LocalIndex));
                l_instructions.Insert(nInsertionIndex++, new CodeInstruction(OpCodes.Ldloc, traceObject.LocalIndex));

                // brfalse pops the tested value, so the stack is empty on both paths, as the
                // original code expects.
                l_instructions.Insert(nInsertionIndex++, new CodeInstruction(OpCodes.Brfalse_S, labelReturn));

                l_instructions.Insert(nInsertionIndex++, new CodeInstruction(OpCodes.Ldloc, traceObject.LocalIndex));
                // get_Record is the getter of the Record property.
                l_instructions.Insert(nInsertionIndex++, new CodeInstruction(OpCodes.Callvirt, AccessTools.Method(typeof(ITraceObject6), "get_Record")));

                LocalBuilder traceObjectRecord = generator.DeclareLocal(typeof(ITraceRecord6));//Load local->to hold the record
                l_instructions.Insert(nInsertionIndex++, new CodeInstruction(OpCodes.Isinst, typeof(ITraceRecord6)));
                l_instructions.Insert(nInsertionIndex++, new CodeInstruction(OpCodes.Stloc, traceObjectRecord.LocalIndex));
                l_instructions.Insert(nInsertionIndex++, new CodeInstruction(OpCodes.Ldloc, traceObjectRecord.LocalIndex));

                l_instructions.Insert(nInsertionIndex++, new CodeInstruction(OpCodes.Brfalse_S, labelReturn));

                l_instructions.Insert(nInsertionIndex++, new CodeInstruction(OpCodes.Ldloc, traceObjectRecord.LocalIndex));
                // The final Pop is inserted without incrementing the index because it is the last
                // instruction added.
                l_instructions.Insert(nInsertionIndex++, new CodeInstruction(OpCodes.Callvirt, AccessTools.Method(typeof(ITraceRecord6), "AssureDiagramConfiguration")));


                //discard the result
                l_instructions.Insert(nInsertionIndex, new CodeInstruction(OpCodes.Pop));
            }

            return l_instructions;
        }
    }
}
