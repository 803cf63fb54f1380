/*
 * Rewrites the IL of the device editor's DoOnlineControls so that, when argument 1 is a
 * NumericUpDown, control jumps to the same target as the existing ContainerControl type test.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Windows.Forms;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
  [DiaAutoHarmonyPatch("{3BFB0CFA-A5E9-45C3-96C5-9D63B52F46D3}", "PELTELOR.ElreVia.DeviceEditor.DeviceEditor", "DoOnlineControls")]
  public static class DoOnlineControlsPatch
  {
    private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
    {
      var codes = new List<CodeInstruction>(instructions);

      for (int i = 0; i < codes.Count; i++)
      {
        if (codes[i].operand != null && codes[i].opcode == OpCodes.Isinst)
        {
          if (codes[i].operand is Type type && type == typeof(ContainerControl))
          {
            // The new code goes after the instruction that follows the first isinst
            // ContainerControl, and that instruction's operand is reused as the label, so it must
            // be a branch. Later matches are ignored, and with no match the IL is returned
            // unchanged.
            int index = i + 2;
            var label = codes[i + 1].operand;
            codes.Insert(index++, new CodeInstruction(OpCodes.Ldarg_1));
            codes.Insert(index++, new CodeInstruction(OpCodes.Isinst, typeof(NumericUpDown)));
            codes.Insert(index, new CodeInstruction(OpCodes.Brtrue_S, label));
            break;
          }
        }
      }

      return codes;
    }
  }
}
