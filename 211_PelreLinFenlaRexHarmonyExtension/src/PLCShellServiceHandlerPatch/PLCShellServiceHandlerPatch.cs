/*
 * Makes the named handler's EndExecuteShellCommand wait on its handle for at most ten seconds. The
 * transpiler copies the instructions, rewrites the first callvirt whose operand text contains
 * WaitOne into a WaitOne(int, bool) call, and returns the list, unchanged if nothing matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.Threading;
using HarmonyLib;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.PLCShellServiceHandlerPatch
{
    [DiaAutoHarmonyPatch("{D4814E0D-9171-481F-85FB-5BD45246D2B4}", "PELTELOR.ElreVia.OnlineManager.PLCShellServiceHandler", "EndExecuteShellCommand")]
    public static class PlcShellServiceHandlerPatch
    {
        private const int millisecondsTimeout = 10000;

        // Transpiler: replace WaitHandle.WaitOne() with WaitHandle.WaitOne(timeout, false)
        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            var codeList = new List<CodeInstruction>(instructions);
            for (int i = 0; i < codeList.Count; i++)
            {
                if (codeList[i].operand != null)
                {
                    string callMethodInfo = codeList[i].operand.ToString();
                    if (codeList[i].opcode == OpCodes.Callvirt && callMethodInfo.Contains("WaitOne"))
                    {
                        var j = i;
                        // Overwriting the call slot leaves the handle already on the stack as the
                        // receiver, followed by 10000 and false for exitContext.
                        codeList[j++] = new CodeInstruction(OpCodes.Ldc_I4, millisecondsTimeout);
                        codeList.Insert(j++, new CodeInstruction(OpCodes.Ldc_I4_0));
                        codeList.Insert(j, new CodeInstruction(OpCodes.Callvirt, AccessTools.Method(typeof(System.Threading.WaitHandle), nameof(WaitHandle.WaitOne), new Type[] { typeof(int), typeof(bool) })));
                        // Stops after one rewrite, because the inserted call also names WaitOne
                        // and would otherwise match again.
                        break;
                    }
                }
            }
            return codeList.AsEnumerable();
        }
    }
}
