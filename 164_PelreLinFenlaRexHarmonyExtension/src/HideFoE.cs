/*
 * Rewrites the exception handling of a timer tick method in a log page service with a Harmony
 * transpiler so that its catch clauses catch System.Exception, and exports a patcher bound to the
 * UI-ready event. Harmony reads the patched method's IL into instructions, the transpiler swaps
 * the catch-start marker on each Pop instruction, and the edited list becomes the new method body.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection.Emit;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.HideFoETaskPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{9D175D75-F205-4630-9DCF-06230DFE7E72}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        public UiReadyPatcher()
            : base(EventId.UIReady)
        {
        }
    }
}

namespace GetLogEntriesPatch
{
    /// <summary>
    /// The target type and method are given as strings, so they are resolved by name when the patch
    /// is applied.
    /// </summary>
    [DiaAutoHarmonyPatch("{5C03E101-1265-4520-91C9-48CE466406AD}", "PELTELOR.ElreVia.DeviceCommunicationEditor.LogPageService",
       "_timer_Tick")]
    public static class GetLogEntriesPatch
    {
        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            // Get the list of instructions
            List<CodeInstruction> instructionList = new List<CodeInstruction>(instructions);

            Type targetCatchType = typeof(Exception);

            try
            {

                // Iterate through the instructions
                for (int i = 0; i < instructionList.Count; i++)
                {
                    // Look for the Pop Opcode
                    if (instructionList[i].opcode == OpCodes.Pop)
                    {
                        // Create a new Catch clause catching all Exceptions, then replace the old one with it
                        ExceptionBlock eBlock = new ExceptionBlock(ExceptionBlockType.BeginCatchBlock, targetCatchType);
                        // The instruction starting a catch handler is usually a Pop of the
                        // exception object, so its first block is taken to be the catch marker. If
                        // a Pop has no blocks, RemoveAt throws, the empty catch ends the loop, and
                        // the changes made up to that point are returned.
                        instructionList[i].blocks.RemoveAt(0);
                        instructionList[i].blocks.Add(eBlock);
                    }
                }
            }
            catch
            {
            }

            return instructionList;
        }


    }
}
