/*
 * Applies three manual patches that relax the trace feature's ASCII-only rules for variables.
 * ToASCII is replaced by a UTF-8 round trip. Transpilers add a check after the IsASCII test in
 * ValidateVariable and after the GetFlag call in IsTraceVariable. When the Unicode identifiers
 * compile option is on, that check takes the same branch target as the existing test. DoPatching
 * returns false if the patch is disabled, if any target type or method is missing, or on an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection.Emit;
using System.Reflection;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
  [DiaManualHarmonyPatch("{D207A082-9C56-4075-B687-06C854A4B66D}")]
  public static class TraceVariablePatch
  {
    /// <summary>
    /// Patch關閉時須先DISABLE
    /// </summary>
    public static bool DoPatching()
    {
      try
      {
        if (APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(TraceVariablePatch)) == false)
        {
          return false;
        }

        var harmony = new Harmony("TraceVariablePatch");

        var traceVariableType = AccessTools.TypeByName("PELTELOR.ElreVia.TraceObject.TraceVariable");

        if (traceVariableType == null)
        {
          return false;
        }

        var toASCIIMethod = AccessTools.Method(traceVariableType, "ToASCII");

        if (toASCIIMethod == null)
        {
          return false;
        }

        var prefix = new HarmonyMethod(typeof(TraceVariablePatch), nameof(TracePrefix));

        // This patch is applied before the remaining lookups run, so a false return from a later
        // step still leaves it in place.
        harmony.Patch(toASCIIMethod, prefix);


        var variableSettingsControlControllerType = AccessTools.TypeByName("PELTELOR.ElreVia.Trace.Configuration.Variable.VariableSettingsControlController");

        if (variableSettingsControlControllerType == null)
        {
          return false;
        }

        MethodInfo validateVariableMethod = AccessTools.Method(variableSettingsControlControllerType,  "ValidateVariable");

        if (validateVariableMethod == null)
        {
          return false;
        }

        var transpiler = new HarmonyMethod(typeof(TraceVariablePatch), nameof(CreateValidateVariableTranspiler));

        harmony.Patch(validateVariableMethod, transpiler: transpiler);


        var abstractTraceConfigControllerType = AccessTools.TypeByName("PELTELOR.ElreVia.Trace.Configuration.Common.AbstractTraceConfigController");

        if (abstractTraceConfigControllerType == null)
        {
          return false;
        }

        var isTraceVariableMethod = AccessTools.Method(abstractTraceConfigControllerType,  "IsTraceVariable");

        if (isTraceVariableMethod == null)
        {
          return false;
        }

        var transpiler1 = new HarmonyMethod(typeof(TraceVariablePatch), nameof(CreateIsTraceVariableTranspiler));

        harmony.Patch(isTraceVariableMethod, transpiler: transpiler1);
      }
      catch (Exception)
      {
        return false;
      }

      return true;
    }

    private static bool TracePrefix(string st, ref string __result)
    {
      // Non-ASCII text passes through unchanged instead of being converted. Only unpaired
      // surrogates change, because UTF-8 encoding replaces them with U+FFFD.
      __result = Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(st));
      return false;
    }

    /// <summary>
    /// 如果開啟unicode，雖然還是有istype限制，但是有unicode選項就可以使用
    /// </summary>
    private static IEnumerable<CodeInstruction> CreateValidateVariableTranspiler(IEnumerable<CodeInstruction> instructions)
    {
      var codes = new List<CodeInstruction>(instructions);

      for (int i = 0; i < codes.Count; i++)
      {
        if (codes[i].opcode == OpCodes.Call)
        {
          if (codes[i].operand is MethodInfo mi && mi.Name == "IsASCII")
          {
            // The new code goes after the instruction that follows the first IsASCII call, and
            // that instruction's operand is reused as the label, so it must be a branch. When
            // IsUncheckUniCode returns false, meaning Unicode identifiers are on, the added
            // brfalse jumps to that label. Otherwise the original fall-through path continues.
            codes.InsertRange(i + 2, new[]
            {
              new CodeInstruction(OpCodes.Call,AccessTools.Method(typeof(TraceVariablePatch), nameof(TraceVariablePatch.IsUncheckUniCode))),
              new CodeInstruction(OpCodes.Brfalse_S, codes[i + 1].operand),
            });
            break;
          }
        }
      }
      return codes;
    }

    /// <summary>
    /// 如果開啟unicode，雖然還是有istype限制，但是有unicode選項就可以使用
    /// </summary>
    private static IEnumerable<CodeInstruction> CreateIsTraceVariableTranspiler(IEnumerable<CodeInstruction> instructions)
    {
      var codes = new List<CodeInstruction>(instructions);

      for (int i = 0; i < codes.Count; i++)
      {
        if (codes[i].opcode == OpCodes.Callvirt)
        {
          if (codes[i].operand is MethodInfo mi && mi.Name == "GetFlag")
          {
            // Same insertion after the first GetFlag callvirt and the branch that follows it; with
            // no match, the IL is returned unchanged.
            codes.InsertRange(i + 2, new[]
            {
              new CodeInstruction(OpCodes.Call,AccessTools.Method(typeof(TraceVariablePatch), nameof(TraceVariablePatch.IsUncheckUniCode))),
              new CodeInstruction(OpCodes.Brfalse_S, codes[i + 1].operand),
            });
            break;
          }
        }
      }
      return codes;
    }

    private static bool IsUncheckUniCode()
    {
      // True when the UnicodeIdentifiers compile option is off, which lets the original checks go
      // ahead.
      return !APEnvironment.LMServiceProvider.ConfigurationService.CompileOptions.UnicodeIdentifiers;
    }
  }
}
