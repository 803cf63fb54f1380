/*
 * Transpiler for CAMTappetControl.UpdateObject that deletes the first call whose operand mentions
 * Select() along with the instruction just before it, leaving the rest of the method unchanged;
 * UiReadyPatcher is exported to MEF and tied to the UI-ready event.
 */
using System.Collections.Generic;
using System.Reflection.Emit;
using HarmonyLib;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PelreLin.FenlaRex.CommonUtilities;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.CAMTappetControlUpdateObjectPatch
{
    [DiaAutoHarmonyPatch("{7FD4113D-7617-45A2-96EE-F8987271E1B4}", "PELTELOR.ElreVia.CAMEditor.CAMTappetControl", "UpdateObject")]
    public static class UpdateObjectPatch
    {
        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            // Copied into a list so that entries can be removed by index.
            List<CodeInstruction> instList = new List<CodeInstruction>(instructions);

            for (var i = 0; i < instList.Count; i++)
            {
                if (instList[i].operand != null)
                {
                    string opstr = instList[i].operand.ToString();
                    if (instList[i].opcode == OpCodes.Call && opstr.Contains("Select()"))
                    {
                        // After both removals, index i-1 holds the instruction that followed the
                        // call, so the removed instruction's labels move there and branches to it
                        // still land on valid code.
                        List<Label> refer = instList[i - 1].labels;
                        instList.RemoveAt(i);
                        instList.RemoveAt(i - 1);
                        instList[i - 1].labels.AddRange(refer);
                        // Only the first match is patched.
                        break;
                    }
                }
            }

            return instList;
        }
    }
    
    [Export(typeof(IDIAPatcher))]
	[DiaPatcher("{8F5D07B3-7DA8-4B55-BE8D-032172639147}")]
	public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
	{	public UiReadyPatcher() : base(EventId.UIReady) { }
	}    
}
