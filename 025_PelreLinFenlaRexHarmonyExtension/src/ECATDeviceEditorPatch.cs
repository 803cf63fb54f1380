/*
 * Rewrites the IL of three ETCNotification methods in the EtherCAT editor plugin, and only when
 * the patch is enabled and that plugin's assembly is exactly version 4.9.0.0. EndActions is
 * transpiled first. It captures an 18-instruction block into unsubscribeEventCodes; the block
 * begins by building a delegate over one of the instance's own methods and passing it to a virtual
 * call on a field. EndActions then guards that block with a null check on _undoMgr. The undo and
 * redo handler transpilers put the same captured block, also behind a _undoMgr null check, at the
 * start of their methods. The patch order in DoPatching matters: the later two transpilers return
 * the IL unchanged when nothing was captured.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CommonUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    internal static class ECATDeviceEditorPatch
    {
        const string patchId = "{cc468efd-358b-411f-8927-82f8fa52b821}";

        /// <summary>
        /// Set in DoPatching before any Patch call, because all three transpilers resolve the
        /// _undoMgr field on this type.
        /// </summary>
        private static Type ETCNotificationType = null;
        /// <summary>
        /// Filled by EndActions_Transpiler and left null if its pattern is not found. The undo and
        /// redo transpilers insert clones of these instructions, not the objects themselves.
        /// </summary>
        private static CodeInstruction[] unsubscribeEventCodes;

        internal static void DoPatching()
        {
            if (!APEnvironment.HarmonyPatchHelper.IsEnabled(ECATDeviceEditorPatch.patchId))
                return;

            ETCNotificationType = APEnvironment.HarmonyService.GetTargetClass("deviceeditorethercat.plugin", "PELTELOR.ElreVia.Ethercat.ETCNotification");

            if (ETCNotificationType == null)
                return;

            AssemblyName deviceEditorEthercatAssemblyName = ETCNotificationType.Assembly.GetName();

            if (deviceEditorEthercatAssemblyName == null)
                return;

            if (deviceEditorEthercatAssemblyName.Version.CompareTo(new Version(4, 9, 0, 0)) != 0)
                return;

            // If any of the three method names fails to resolve, the method returns before a
            // Harmony instance exists, so a partial set of patches is never installed.
            MethodInfo undoUndoneProvider = APEnvironment.HarmonyService.GetTargetMethod(ETCNotificationType, "_undoMgr_ActionUndone");
            if (undoUndoneProvider == null)
                return;

            MethodInfo undoRedoneInfo = APEnvironment.HarmonyService.GetTargetMethod(ETCNotificationType, "_undoMgr_ActionRedone");
            if (undoRedoneInfo == null)
                return;

            MethodInfo endActionsInfo = APEnvironment.HarmonyService.GetTargetMethod(ETCNotificationType, "EndActions");
            if (endActionsInfo == null)
                return;

            var harmony = new Harmony("ECATDeviceEditorPatch");

            // Harmony runs a transpiler while Patch executes, so patching EndActions first fills
            // unsubscribeEventCodes before the other two transpilers read it.
            harmony.Patch(endActionsInfo, transpiler: new HarmonyMethod(typeof(ECATDeviceEditorPatch), nameof(EndActions_Transpiler)));

            harmony.Patch(undoUndoneProvider, transpiler: new HarmonyMethod(typeof(ECATDeviceEditorPatch), nameof(undoMgr_ActionUndone_Transpiler)));

            harmony.Patch(undoRedoneInfo, transpiler: new HarmonyMethod(typeof(ECATDeviceEditorPatch), nameof(undoMgr_ActionRedone_Transpiler)));
        }


        /// <summary>
        /// Puts "if (this._undoMgr != null) { captured block }" at the start of the redo handler.
        /// The label sits on the original first instruction, so when the field is null, brfalse
        /// jumps past the copied block into the unchanged body.
        /// </summary>
        private static IEnumerable<CodeInstruction> undoMgr_ActionRedone_Transpiler(ILGenerator generator, IEnumerable<CodeInstruction> instructions)
        {
            if (unsubscribeEventCodes == null)
                return instructions;
            
            var instSet = new List<CodeInstruction>(instructions);

            Label label = generator.DefineLabel();

            // The label is attached before anything is inserted, so it stays on the original first
            // instruction once the new code is placed in front of it.
            instSet[0].labels.Add(label);

            int current = 0;

            instSet.Insert(current++, new CodeInstruction(OpCodes.Ldarg_0));

            var undoMgrField = AccessTools.DeclaredField(ETCNotificationType, "_undoMgr");

            instSet.Insert(current++, new CodeInstruction(OpCodes.Ldfld, undoMgrField));

            instSet.Insert(current++, new CodeInstruction(OpCodes.Brfalse, label));

            // Each instruction is cloned so that this method body does not share CodeInstruction
            // objects with EndActions or the undo handler.
            foreach (var code in unsubscribeEventCodes)
                instSet.Insert(current++, code.Clone());

            return instSet;
        }

        /// <summary>
        /// The same rewrite as the redo transpiler, applied to the undo handler.
        /// </summary>
        private static IEnumerable<CodeInstruction> undoMgr_ActionUndone_Transpiler(ILGenerator generator, IEnumerable<CodeInstruction> instructions)
        {
            if (unsubscribeEventCodes == null)
                return instructions;
            
            var instSet = new List<CodeInstruction>(instructions);

            Label label = generator.DefineLabel();

            instSet[0].labels.Add(label);

            int current = 0;

            instSet.Insert(current++, new CodeInstruction(OpCodes.Ldarg_0));

            var undoMgrField = AccessTools.DeclaredField(ETCNotificationType, "_undoMgr");

            instSet.Insert(current++, new CodeInstruction(OpCodes.Ldfld, undoMgrField));

            instSet.Insert(current++, new CodeInstruction(OpCodes.Brfalse, label));

            foreach (var code in unsubscribeEventCodes)
                instSet.Insert(current++, code.Clone());

            return instSet;
        }

        /// <summary>
        /// Finds the first run of ldarg.0, ldfld, ldarg.0, ldftn, newobj, callvirt and copies the
        /// 18 instructions that start there. It then inserts ldarg.0, ldfld _undoMgr and brfalse in
        /// front of that run; the branch targets the method's last instruction. Example: a match at
        /// i = 10 puts the three new instructions at 10–12 and moves the block to 13 onward, and a
        /// null _undoMgr jumps straight to the final instruction.
        /// </summary>
        private static IEnumerable<CodeInstruction> EndActions_Transpiler(ILGenerator generator, IEnumerable<CodeInstruction> instructions)
        {
            var instSet = new List<CodeInstruction>(instructions);

            for (int i = 0; i < instSet.Count; i++)
            {
                if (instSet[i].opcode == OpCodes.Ldarg_0 &&
                    instSet[i + 1].opcode == OpCodes.Ldfld &&
                    instSet[i + 2].opcode == OpCodes.Ldarg_0 &&
                    instSet[i + 3].opcode == OpCodes.Ldftn &&
                    instSet[i + 4].opcode == OpCodes.Newobj &&
                    instSet[i + 5].opcode == OpCodes.Callvirt)
                {
                    // The labels move from the matched instruction to the new ldarg.0. Any branch
                    // that reached the block now passes through the null check, and the captured
                    // copy carries no labels.
                    var labels = instSet[i].labels.ToArray();

                    instSet[i].labels.Clear();

                    // GetRange keeps references to these same instruction objects; the undo and
                    // redo transpilers clone them when inserting.
                    unsubscribeEventCodes = instSet.GetRange(i, 18).ToArray();

                    Label label = generator.DefineLabel();

                    instSet[instSet.Count - 1].labels.Add(label);

                    var code = new CodeInstruction(OpCodes.Ldarg_0);

                    code.labels.AddRange(labels);

                    instSet.Insert(i++, code);

                    var undoMgrField = AccessTools.DeclaredField(ETCNotificationType, "_undoMgr");

                    instSet.Insert(i++, new CodeInstruction(OpCodes.Ldfld, undoMgrField));

                    instSet.Insert(i, new CodeInstruction(OpCodes.Brfalse, label));

                    // Only the first match is captured and wrapped.
                    break;
                }
            }

            return instSet;
        }
    }
}
