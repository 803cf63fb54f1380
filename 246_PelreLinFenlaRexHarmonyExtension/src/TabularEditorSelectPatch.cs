/*
 * Makes the tabular declaration editor's Select also select the matching watch list expression.
 * The transpiler appends a call to SelectExpression just before Select's final instruction,
 * passing local 4 as the line and the editor as the instance. SelectExpression reads the editor's
 * private table and watch list fields and selects the name in column 2 of that row.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.WatchList;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System.Collections.Generic;
using System.Reflection.Emit;

namespace PelreLin.FenlaRex.HarmonyExtension.TabularEditorSelectPatch
{
    [DiaAutoHarmonyPatch(/*Guid*/"{F51D2CC3-80FB-4BA1-A233-36058D727A1E}", /*type*/ "PELTELOR.ElreVia.TabularDeclarationEditor.TabularDeclarationEditor", /*method*/"Select")]
    [DiaAutoHarmonyPatch(/*Guid*/"{F51D2CC3-80FB-4BA1-A233-36058D727A1E}", new [] { typeof(long), typeof(int) })]
    public static class TabularEditorSelectPatch
    {
        const int Local_Line = 4;
        const int VarName_Column = 2;

        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions) {
            var instructionList = new List<CodeInstruction>(instructions);

            // Inserting at the last index and incrementing keeps the final instruction last: with
            // 10 instructions, the new ones land at indices 9, 10 and 11, and the old last one
            // moves to 12.
            int i = instructionList.Count - 1;

            instructionList.Insert(i++, new CodeInstruction(OpCodes.Ldloc_S, Local_Line));
            instructionList.Insert(i++, new CodeInstruction(OpCodes.Ldarg_0));

            instructionList.Insert(i, new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(TabularEditorSelectPatch), nameof(SelectExpression))));
            return instructionList;
        }

        static void SelectExpression(int line, object instance) {
            IWatchListView4 _watchListView = (IWatchListView4)Traverse.Create(instance).Field("_watchListView").GetValue();
            TreeTableView _declarationTable = (TreeTableView)Traverse.Create(instance).Field("_declarationTable").GetValue();
            if(_watchListView != null && _declarationTable != null && line >= 0) {
                string varName = _declarationTable.Nodes[line].CellValues[VarName_Column].ToString();
                _watchListView.SelectExpression(varName);
            }
        }
    }
}
