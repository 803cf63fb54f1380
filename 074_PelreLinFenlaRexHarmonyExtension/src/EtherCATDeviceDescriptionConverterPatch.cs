/*
 * Rewrites CreateModuleDevice's IL with a Harmony transpiler. It finds a condition block that
 * starts at a Mailbox read and ends at an array-length test with brfalse, then moves it to just
 * before the ldc.i4.0 that follows a SetDescription call. The rewrite runs only when all markers
 * are found in order and an InitCmd length read exists; otherwise the instructions return
 * unchanged. It then swaps the InitCmd length sequence for a call to GetInitCmdLength.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

using PelreLin.FenlaRex.HarmonyHub.Itf;

using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatDeviceDescriptionConverterPatch
{

    [DiaAutoHarmonyPatchAttribute(Constants.ETHERNET_DEVICE_DESCRIPTION_CONVERTER_PATCH_ID, "PELTELOR.ElreVia.Ethercat.EthercatDeviceDescriptionConverter", "CreateModuleDevice")]
    public static class EtherCATDeviceDescriptionConverterPatch
    {

        private const int TWO_POSITION = 2;
        private const int THREE_POSITION = 3;
        private const int FOUR_POSITION = 4;

        /// <summary>
        /// Harmony calls this by name with the original method body and uses the returned list as
        /// the new body.
        /// </summary>
        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            var codes = new List<CodeInstruction>(instructions);

            var insideIfCondition = false;
            var startIfIndex = -1;
            var endIfIndex = -1;
            var newInsertPosition = -1;

            // 找到需要增加的if条件代码块开始和结束的位置
            for (int i = 0; i < codes.Count; i++)
            {
                // A later start match overwrites startIfIndex, so the last start seen before the
                // insert point wins.
                if (IsIfConditionStart(codes, i))
                {
                    insideIfCondition = true;
                    startIfIndex = i;
                }

                if (IsIfConditionEnd(codes, i, insideIfCondition))
                {
                    endIfIndex = i;
                    continue;
                }

                if (IsNewInsertIfConditionPosition(codes, i, insideIfCondition))
                {
                    newInsertPosition = i;
                    // Stops at the first insert point, so only markers found before it are
                    // considered.
                    break;
                }

            }

            // Requires the block to end before the insert point, so the block moves forward in the
            // method.
            if (startIfIndex != -1 && endIfIndex != -1 && newInsertPosition != -1 && endIfIndex < newInsertPosition
                && Enumerable.Range(0, codes.Count).Any(index => IsInitCmdLengthContentStart(codes, index)))
            {
                // 将条件代码块复制并插入到指定位置，执行之后逻辑
                var codeBlocksInIfCondition = codes.GetRange(startIfIndex, endIfIndex - startIfIndex + 1);
                // The block's first label moves to the instruction right after the block, so
                // branches that targeted the block start now land where the block used to be.
                codes[endIfIndex + 1].labels.Add(codeBlocksInIfCondition[0].labels[0]);
                codeBlocksInIfCondition[0].labels.Clear();

                // Inserting before removing keeps newInsertPosition valid; removing first would
                // shift it left by the block length.
                codes.InsertRange(newInsertPosition, codeBlocksInIfCondition);
                codes.RemoveRange(startIfIndex, endIfIndex - startIfIndex + 1);

                InsertNewAssignDefaultValueCodes(ref codes);
            }

            return codes;
        }


        /// <summary>
        /// 重新物理头部初始化命令长度
        /// </summary>
        /// <param name="codes"></param>
        private static void InsertNewAssignDefaultValueCodes(ref List<CodeInstruction> codes)
        {
            var newBlockBeginIndex = -1;
            var newBlockEndIndex = -1;

            // 定位插入逻辑前
            for (int index = 0; index < codes.Count; index++)
            {
                if (IsInitCmdLengthContentStart(codes, index))
                {
                    // The replaced window spans four instructions before the InitCmd getter and
                    // three after it, eight in all; for example a match at 40 removes 36 through
                    // 43.
                    newBlockBeginIndex = index - 4;
                    newBlockEndIndex = index + 3;
                    break;
                }
            }

            codes.RemoveRange(newBlockBeginIndex, newBlockEndIndex - newBlockBeginIndex + 1);

            // 添加新的代码
            codes.Insert(newBlockBeginIndex++, new CodeInstruction(OpCodes.Ldarg_2));
            codes.Insert(newBlockBeginIndex, new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(EtherCATDeviceDescriptionConverterPatch), nameof(GetInitCmdLength))));
        }

        /// <summary>
        /// Follows Module, Mailbox, CoE, InitCmd and Length by reflection and returns Length as
        /// text, or "0" if Mailbox, CoE or InitCmd is null; for example an InitCmd of Length 5
        /// yields "5".
        /// </summary>
        private static string GetInitCmdLength(object module)
        {
            var length = "0";
            var mailbox = Traverse.Create(Traverse.Create(module).Field("Module").GetValue()).Property("Mailbox").GetValue();
            var coE = Traverse.Create(mailbox).Property("CoE").GetValue();
            var initCmd = Traverse.Create(coE).Property("InitCmd").GetValue();
            var lengthValue = Traverse.Create(initCmd).Property("Length").GetValue();
            // Length is read before this check, so the check only decides whether its value is
            // used.
            if (mailbox != null && coE != null && initCmd != null)
            {
                length = lengthValue.ToString();
            }

            return length;
        }



        /// <summary>
        /// 多余条件判断语句返回initCmd生成的长度的开始位置
        /// mailbox.CoE.InitCmd.Length
        /// </summary>
        /// <returns></returns>
        private static bool IsInitCmdLengthContentStart(IList<CodeInstruction> codes, int index) =>
            codes[index].opcode == OpCodes.Callvirt
               && codes[index].operand.ToString().Contains("get_InitCmd")
               && codes[index + 1].opcode == OpCodes.Ldlen;


        /// <summary>
        /// 判断插入的位置
        /// 为设置变量值之前插入
        /// </summary>
        private static bool IsNewInsertIfConditionPosition(IList<CodeInstruction> codes, int index, bool insideIfBlock) =>
            insideIfBlock
                && codes[index - 1].opcode == OpCodes.Callvirt
                && codes[index - 1].operand.ToString().Contains("SetDescription")
                && codes[index].opcode == OpCodes.Ldc_I4_0;


        /// <summary>
        /// 匹配If条件开始区域
        /// 以包含get_Mailbox开始
        /// </summary>
        private static bool IsIfConditionStart(IList<CodeInstruction> codes, int index) =>
            index + 3 < codes.Count
                && codes[index + 1].opcode == OpCodes.Ldfld
                && codes[index + 2].opcode == OpCodes.Callvirt
                && codes[index + 2].operand.ToString().Contains("get_Mailbox")
                && codes[index + 3].opcode != OpCodes.Callvirt;


        /// <summary>
        /// 匹配If条件结束区域
        /// 保证Mailbox.CoE判断之后
        /// </summary>
        private static bool IsIfConditionEnd(IList<CodeInstruction> codes, int index, bool isInsideIfBlock) =>
            isInsideIfBlock
                && codes[index - 2].opcode == OpCodes.Callvirt
                && codes[index - 1].opcode == OpCodes.Ldlen
                && codes[index].opcode == OpCodes.Brfalse;

    }
}
