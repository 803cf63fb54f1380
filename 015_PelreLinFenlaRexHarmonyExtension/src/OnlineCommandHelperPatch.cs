/*
 * In persistent GVL new mode, wraps OnlineCommandHelper.LoginWithParameters so that the language
 * model is brought up to date before the method's own IsUpToDate check. Prefix and Postfix raise
 * and clear IsOnLogin around the call, and DetailedIsUpToDateStrategyPatch reads that flag.
 * Transpiler inserts a call to UpdatePersistentObjectLM, which compiles when needed and updates
 * the language model unless the login can use the existing code.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using PELTELOR.ElreVia.GVLObject;

namespace PelreLin.FenlaRex.HarmonyExtension.Compiler35180Patch
{
    [DiaAutoHarmonyPatch("{5C7569FC-F227-4727-9D66-342F658E50FE}", "PELTELOR.ElreVia.OnlineCommands.OnlineCommandHelper", "LoginWithParameters")]
    internal static class OnlineCommandHelperPatch
    {
        public static bool IsOnLogin = false;
        private static bool Prefix()
        {
            IsOnLogin = true;
            return true;
        }
        private static void Postfix()
        {
            IsOnLogin = false;
        }

        private static IEnumerable<CodeInstruction> Transpiler( IEnumerable<CodeInstruction> instructions )
        {
            List<CodeInstruction> codes = new List<CodeInstruction>(instructions);
            int indexToInsert = -1;
            int isUpToCheckIndex = -1;
            // Remembers the last IsUpToDate call taking an address argument, then stops at the
            // first set_InternalCodeState call given a constant 0. The insert point is two
            // instructions before that IsUpToDate call; with no earlier match the index stays
            // negative and nothing is inserted.
            for (int i = 1; i < codes.Count - 1; i++)
            {
                if(codes[i].opcode == OpCodes.Call)
                {
                    string calledFunc = ((MethodInfo)codes[i].operand).Name;
                    if(codes[i - 1].opcode == OpCodes.Ldc_I4_0 && String.Equals( calledFunc, "set_InternalCodeState", StringComparison.Ordinal))
                    {
                        indexToInsert = isUpToCheckIndex-2;
                        break;
                    }
                    else if (string.Equals(calledFunc, "IsUpToDate", StringComparison.Ordinal) && codes[i - 1].opcode == OpCodes.Ldloca_S)
                    {
                        isUpToCheckIndex = i;
                    }
                }
            }

            if(indexToInsert>0)
            {
                // The labels move to the new first instruction so that jumps to this spot also run
                // the inserted call. AddRange must come before Clear, because existingLabels is
                // the very list that gets cleared.
                var existingLabels = codes[indexToInsert].labels;
                codes.Insert(indexToInsert, new CodeInstruction(OpCodes.Ldloc_2));
                codes[indexToInsert++].labels.AddRange(existingLabels);
                codes[indexToInsert].labels.Clear();

                // Arguments are pushed in order: local 2 as the application, locals 19 and 20 as
                // the code and data ids, and argument 0 as the application object Guid. The callee
                // returns void, so the stack is left as it was.
                codes.Insert(indexToInsert++, new CodeInstruction(OpCodes.Ldloc_S, 19));
                codes.Insert(indexToInsert++, new CodeInstruction(OpCodes.Ldloc_S, 20));
                codes.Insert(indexToInsert++, new CodeInstruction(OpCodes.Ldarg_0));
                codes.Insert(indexToInsert, new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(OnlineCommandHelperPatch), nameof(UpdatePersistentObjectLM))));
            }

            return codes;
        }

        static private bool CanLoginDirectly(IOnlineApplication onlineApplication, Guid codeId, Guid dataId, bool isUpToDate)
        {
            return isUpToDate &&
                !codeId.Equals(Guid.Empty) && !dataId.Equals(Guid.Empty) &&
                codeId.Equals(onlineApplication.CodeId) &&
                dataId.Equals(onlineApplication.DataId);
        }

        /// <summary>
        /// Calls the public static IsUpToDate(Guid, out bool) by reflection; the out value is read
        /// back from param[1] after Invoke.
        /// </summary>
        private static bool IsUpToDate(Guid appObjectGuid, out bool bOnlineChangePossible)
        {
            Type typeOnlineCommand = AccessTools.TypeByName("PELTELOR.ElreVia.OnlineCommands.OnlineCommandHelper");
            Type[] types = { typeof(Guid), typeof(bool).MakeByRefType() };
            MethodInfo IsUpToDateInfo = typeOnlineCommand.GetMethod("IsUpToDate", BindingFlags.Static | BindingFlags.Public, null, types, null);
            object[] param = { appObjectGuid, null };
            bool isUpToDateCheck = (bool)IsUpToDateInfo.Invoke(null, param);
            bOnlineChangePossible = (bool)param[1];
            return isUpToDateCheck;
        }

        private static void UpdatePersistentObjectLM(IOnlineApplication onlineApplication, Guid codeId, Guid dataId, Guid appObjectGuid)
        {
            var persistenGvlService = APEnvironment.PersistentGVLService;
            if(!persistenGvlService.IsNewMode())
            {
                return;
            }
            bool isUpToDate = IsUpToDate(appObjectGuid, out bool bOnlineChangePossible);
            // isUpToDate is not refreshed after a successful compile, so in that case
            // CanLoginDirectly is false and TryUpdateLanguageModel runs.
            if (!isUpToDate && !APEnvironment.LanguageModelMgr.Compile(appObjectGuid))
            {
                throw new GenerateCodeFailedException(APEnvironment.Engine.ResourceManager.GetString(AccessTools.TypeByName("PELTELOR.ElreVia.OnlineCommands.Strings"), "GenerateCodeFailed"));
            }
            if (!CanLoginDirectly(onlineApplication, codeId,  dataId, isUpToDate))
            {
                persistenGvlService.TryUpdateLanguageModel(appObjectGuid);
            }
        }

    }
}
