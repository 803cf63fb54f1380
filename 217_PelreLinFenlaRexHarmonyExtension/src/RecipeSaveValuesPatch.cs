/*
 * Rewrites recipe variable lists and the saving of actual values with Harmony, and keeps a
 * per-list cache from variable name to position. When enabled, DoPatching makes
 * AddRecipeVariableToCache record each added variable in _cacheVarListDictionary under its parent
 * object's ObjectGuid, makes InvalidateCaches drop that entry, and makes CreateCache build a
 * case-insensitive HashSet. SaveActualValues is rewritten to resolve variables through
 * FindAndUpdateNameWithPrefix and FindAndUpdateName, which read that cache, so they match only
 * variables added after patching. RemoveInvalidateVarList and RemoveAllVarList let outside code
 * drop entries.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.RecipeSaveValuesPatch
{
    [DiaManualHarmonyPatch("{348D641B-1E38-480C-9F25-9CAEDDFE1C3A}")]
    public static class RecipeSaveValuesPatch
    {
        #region Constants
        /// <summary>
        /// Local slot indices in the body of SaveActualValues, used with ldloc.s and stloc.s by the
        /// rewrites below. They must match that method's local layout, or the injected calls read
        /// the wrong values. Local_Flag2 and Local_Flag3 also set how many instructions are padded
        /// with Nop.
        /// </summary>
        private const int Local_ProgressCallBack = 11;
        private const int Local_RecipeDefinitionObj = 20;
        private const int Local_Ldictionary = 25;
        private const int Local_Text = 30;
        private const int Local_Text3 = 33;
        private const int Local_Flag2 = 34;
        private const int Local_Flag3 = 35;
        private const int LocalVar_b = 37;
        /// <summary>
        /// Property read by reflection on variable lists to reach the owning recipe definition
        /// object.
        /// </summary>
        private const string PARENT_OBJECT = "ParentObject";
        #endregion

        #region Public methods
        public static void DoPatching()
        {
            // The helper checks the DiaManualHarmonyPatch attribute on this class; when it reports
            // disabled, no method is touched.
            if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(RecipeSaveValuesPatch)))
            {
                return;
            }

            var m_harmony = new Harmony("RecipeSaveValuesPatch");

            // Patch takes prefix, postfix and transpiler in that order, so the null placeholders
            // choose the kind; here it is a transpiler on the three-argument overload.
            var changeInstanceRecipeVariableList = AccessTools.Method(AccessTools.TypeByName("PELTELOR.ElreVia.RecipeManObject.RecipeVariableList"), "AddRecipeVariableToCache", new Type[] { typeof(IRecipeVariable), typeof(int), typeof(bool) });
            m_harmony.Patch(changeInstanceRecipeVariableList, null, null, new HarmonyMethod(typeof(RecipeSaveValuesPatch), nameof(AddRecipeVariableToCacheTranspiler)));

            var changeInvalidateCaches = AccessTools.Method(AccessTools.TypeByName("PELTELOR.ElreVia.RecipeManObject.RecipeVariableList"), "InvalidateCaches", new Type[] { typeof(bool) });
            m_harmony.Patch(changeInvalidateCaches, null, new HarmonyMethod(typeof(RecipeSaveValuesPatch), nameof(InvalidateCachesPostfix)));

            var changeCreateCache = AccessTools.Method(AccessTools.TypeByName("PELTELOR.ElreVia.RecipeManObject.RecipeVariableList"), "CreateCache", null, null);
            m_harmony.Patch(changeCreateCache, null, null, new HarmonyMethod(typeof(RecipeSaveValuesPatch), nameof(CreateCacheTranspiler)));

            var changeSaveActualValues = AccessTools.Method(AccessTools.TypeByName("PELTELOR.ElreVia.RecipeManObject.VarPersistentValueStorage"), "SaveActualValues", new Type[] { typeof(int), typeof(Guid), typeof(ISignature2) });
            m_harmony.Patch(changeSaveActualValues, null, null, new HarmonyMethod(typeof(RecipeSaveValuesPatch), nameof(SaveActualValuesTranspiler)));
        }
        #endregion

        #region Private methods
        // Code patch for creating function cache
        private static IEnumerable<CodeInstruction> CreateCacheTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            var codes = new List<CodeInstruction>(instructions);

            // The signature is three instructions found by hash. The rewrite happens only on
            // exactly one match; otherwise the body comes back unchanged.
            var hashInfo = new InstructionsInfo(0x37e28806, 3);
            var indexes = APEnvironment.HarmonyService.FindSignatureIndexByHash(codes, hashInfo);
            if (indexes.Count == 1)
            {
                int pos = indexes[0] + 1;
                // The comparer getter goes right after the match, and the next instruction becomes
                // the HashSet constructor that takes an IEqualityComparer. The comparer on the
                // stack becomes its argument, so lookups ignore case.
                codes.Insert(pos++, new CodeInstruction(OpCodes.Call, typeof(StringComparer).GetProperty("OrdinalIgnoreCase").GetGetMethod()));
                codes[pos] = new CodeInstruction(OpCodes.Newobj, typeof(HashSet<String>).GetConstructor(new Type[] { typeof(IEqualityComparer<string>) }));
            }

            return codes;
        }

        // Code patch for function cache and dictionary
        private static IEnumerable<CodeInstruction> AddRecipeVariableToCacheTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            var codes = new List<CodeInstruction>(instructions);

            var hashInfo = new InstructionsInfo(0x10ebfab8, 2);
            var indexes = APEnvironment.HarmonyService.FindSignatureIndexByHash(codes, hashInfo);
            if (indexes.Count == 1)
            {
                int pos = indexes[0] + 1;
                codes.RemoveAt(pos);

                // Inserting at Count - 1 places the new call before the last instruction, so it
                // runs as the method finishes.
                pos = codes.Count - 1; // Final of the function

                var fieldRecipeVarList = AccessTools.DeclaredField(AccessTools.TypeByName("PELTELOR.ElreVia.RecipeManObject.RecipeVariableList"), "_parentObject");
                var methodAddRecipeVariable = AccessTools.Method(typeof(RecipeSaveValuesPatch), nameof(AddRecipeVariableToCachePostfix));

                // Pushes this._parentObject, local 0 and argument 2, which is the int parameter
                // because argument 0 is this. These match
                // AddRecipeVariableToCachePostfix(parentObject, var, index).
                codes.Insert(pos++, new CodeInstruction(OpCodes.Ldarg_0));
                codes.Insert(pos++, new CodeInstruction(OpCodes.Ldfld, fieldRecipeVarList));
                codes.Insert(pos++, new CodeInstruction(OpCodes.Ldloc_0));
                codes.Insert(pos++, new CodeInstruction(OpCodes.Ldarg_2));
                codes.Insert(pos, new CodeInstruction(OpCodes.Call, methodAddRecipeVariable));
            }

            return codes;
        }

        /// <summary>
        /// Records var.VariableName -&gt; index for the list owned by parentObject and ignores null
        /// arguments. Names compare case-sensitively, and a repeated name keeps the latest index:
        /// adding Temp at 2 and then Temp at 7 leaves Temp -&gt; 7.
        /// </summary>
        private static void AddRecipeVariableToCachePostfix(IRecipeDefinitionObject2 parentObject, IRecipeVariable var, int index)
        {
            if (parentObject != null && var != null)
            {
                var guidVarList = parentObject.MetaObject.ObjectGuid;
                if (!_cacheVarListDictionary.TryGetValue(guidVarList, out var cacheVar))
                {
                    cacheVar = new Dictionary<string, int> { };
                    _cacheVarListDictionary[guidVarList] = cacheVar;
                }

                cacheVar[var.VariableName] = index;
            }
        }

        // Remove all variables into cache
        private static void InvalidateCachesPostfix(object __instance)
        {
            // The patched type is looked up by name, so __instance is taken as object and its
            // parent is read through Traverse. A null parent leaves the cache untouched.
            var parentObject = (IRecipeDefinitionObject2)Traverse.Create(__instance).Property(PARENT_OBJECT).GetValue();
            if (parentObject != null)
            {
                RemoveInvalidateVarList(parentObject.MetaObject.ObjectGuid);
            }
        }

        /// <summary>
        /// A missing key does nothing. The object-removed handler also calls this with the removed
        /// object's GUID.
        /// </summary>
        public static void RemoveInvalidateVarList(Guid varListGuid)
        {
            if (_cacheVarListDictionary.TryGetValue(varListGuid, out var cacheVar))
            {
                cacheVar.Clear();
                _cacheVarListDictionary.Remove(varListGuid);
            }
        }

        /// <summary>
        /// Empties every inner dictionary, then the outer one. It runs before the primary project
        /// switches.
        /// </summary>
        public static void RemoveAllVarList()
        {
            foreach (var cacheKeyVar in _cacheVarListDictionary)
            {
                cacheKeyVar.Value.Clear();
            }
            _cacheVarListDictionary.Clear();
        }

        private static IEnumerable<CodeInstruction> SaveActualValuesTranspiler(ILGenerator generator, IEnumerable<CodeInstruction> instructions)
        {
            var codes = new List<CodeInstruction>(instructions);

            // New local shared by both rewrites: the first stores the variable list in it and the
            // second reads it back.
            var varList = generator.DeclareLocal(typeof(IRecipeVariableList));

            //searches where recipeVars are found
            var hashInfo = new InstructionsInfo(0x42d8abd2, 3);
            var indexes = APEnvironment.HarmonyService.FindSignatureIndexByHash(codes, hashInfo);
            if (indexes.Count == 1)
            {
                FindRecipeVarPatch1(codes, indexes[0] + 1, varList);
            }

            //searches where recipeVars are empty
            hashInfo = new InstructionsInfo(0x8bd0f3cc, 3);
            indexes = APEnvironment.HarmonyService.FindSignatureIndexByHash(codes, hashInfo);
            if (indexes.Count == 1)
            {
                FindRecipeVarPatch2(codes, indexes[0] + 1, varList);
            }

            return codes;
        }

        private static void FindRecipeVarPatch1(IList<CodeInstruction> codes, int position, LocalBuilder varList)
        {
            // Overwrites the eleven instructions after the match in place. They fetch Variables
            // from local 20 into varList, push FindAndUpdateNameWithPrefix's arguments in
            // parameter order, and store its bool result in local 35.
            int posEdit = position;
            codes[posEdit++] = new CodeInstruction(OpCodes.Ldloc_S, Local_RecipeDefinitionObj); // To load the parameter RecipeDefinitionObj
            codes[posEdit++] = new CodeInstruction(OpCodes.Callvirt, AccessTools.Method(typeof(IRecipeDefinitionObject), "get_Variables", new Type[0]));
            codes[posEdit++] = new CodeInstruction(OpCodes.Stloc_S, varList);
            codes[posEdit++] = new CodeInstruction(OpCodes.Ldloc_S, Local_ProgressCallBack);
            codes[posEdit++] = new CodeInstruction(OpCodes.Ldloc_S, Local_Text3);
            codes[posEdit++] = new CodeInstruction(OpCodes.Ldloc_S, varList);
            codes[posEdit++] = new CodeInstruction(OpCodes.Ldloc_S, Local_Text);
            codes[posEdit++] = new CodeInstruction(OpCodes.Ldloc_S, Local_Flag2);
            codes[posEdit++] = new CodeInstruction(OpCodes.Ldloc_S, Local_Ldictionary);
            codes[posEdit++] = new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(RecipeSaveValuesPatch), nameof(FindAndUpdateNameWithPrefix)));
            codes[posEdit++] = new CodeInstruction(OpCodes.Stloc_S, Local_Flag3);

            //We fill the preceding instructions with Nop[s], as many as the local index is in storage. If we don't do this it will cause a critical exception after recompile the Function Block
            for (int i = 0; i < Local_Flag2; i++)
            {
                codes[posEdit + i] = new CodeInstruction(OpCodes.Nop);
            }
        }

        /// <summary>
        /// Reports text3 to the progress callback, then resolves text3 through the cache of the
        /// list's parent. Returns true when nothing was resolved (no parent, no cache for the list,
        /// unknown name, or index not below variables.Count) and false when a variable was found.
        /// With flag2 set, text Unit1 and text3 Temp rename the variable to Unit1.Temp. The final
        /// name is then added to ldictionary as a key mapping to itself.
        /// </summary>
        private static bool FindAndUpdateNameWithPrefix(IProgressCallback processCallback, string text3, IRecipeVariableList variables, string text, bool flag2, IDictionary<string, string> ldictionary)
        {
            bool flag = true;
            processCallback.TaskProgress(text3);

            var parentObject = (IRecipeDefinitionObject2)Traverse.Create(variables).Property(PARENT_OBJECT).GetValue();
            if (parentObject == null)
            {
                return flag;
            }

            var guidVarList = parentObject.MetaObject.ObjectGuid;
            if (_cacheVarListDictionary.TryGetValue(guidVarList, out var cacheVar))
            {
                if (!cacheVar.TryGetValue(text3, out var index))
                {
                    return flag;
                }

                if (variables.Count > 0 && variables.Count > index)
                {
                    var recipe = variables[index];

                    if (flag2)
                        recipe.VariableName = text + "." + text3;

                    ldictionary[recipe.VariableName] = recipe.VariableName;

                    flag = false;
                }
            }

            return flag;
        }

        private static void FindRecipeVarPatch2(IList<CodeInstruction> codes, int position, LocalBuilder varList)
        {
            int posEdit = position;
            // The replaced instruction may be a branch target, so its labels are copied onto the
            // new one to keep jumps landing at the start of the sequence.
            var label = codes[posEdit].labels;
            codes[posEdit] = new CodeInstruction(OpCodes.Ldloc_S, LocalVar_b);
            codes[posEdit++].labels.AddRange(label);

            // Argument order matches FindAndUpdateName(b, variables, text3, flag2, ldictionary):
            // local 37, the list stored by the first rewrite, then locals 33, 34 and 25. The
            // result goes to local 35.
            codes[posEdit++] = new CodeInstruction(OpCodes.Ldloc_S, varList);
            codes[posEdit++] = new CodeInstruction(OpCodes.Ldloc_S, Local_Text3);
            codes[posEdit++] = new CodeInstruction(OpCodes.Ldloc_S, Local_Flag2);
            codes[posEdit++] = new CodeInstruction(OpCodes.Ldloc_S, Local_Ldictionary);
            codes[posEdit++] = new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(RecipeSaveValuesPatch), nameof(FindAndUpdateName)));
            codes[posEdit++] = new CodeInstruction(OpCodes.Stloc_S, Local_Flag3);

            //We fill the preceding instructions with Nop[s], as many as the local index is in storage. If we don't do this it will cause a critical exception after recompile the Function Block
            for (int i = 0; i < Local_Flag3; i++)
            {
                codes[posEdit + i] = new CodeInstruction(OpCodes.Nop);
            }
        }

        /// <summary>
        /// Uses the same lookup and return rule as FindAndUpdateNameWithPrefix, but is keyed by b
        /// and reports no progress. With flag2 set, the variable is renamed to text3 itself with no
        /// prefix, e.g. b OldName becomes NewName.
        /// </summary>
        private static bool FindAndUpdateName(string b, IRecipeVariableList variables, string text3, bool flag2, IDictionary<string, string> ldictionary)
        {
            bool flag = true;

            var parentObject = (IRecipeDefinitionObject2)Traverse.Create(variables).Property(PARENT_OBJECT).GetValue();
            if (parentObject == null)
            {
                return flag;
            }

            var guidVarList = parentObject.MetaObject.ObjectGuid;
            if (_cacheVarListDictionary.TryGetValue(guidVarList, out var cacheVar))
            {
                if (!cacheVar.TryGetValue(b, out var index))
                {
                    return flag;
                }

                if (variables.Count > 0 && variables.Count > index)
                {
                    var recipe = variables[index];

                    if (flag2)
                        recipe.VariableName = text3;

                    ldictionary[recipe.VariableName] = recipe.VariableName;

                    flag = false;
                }
            }


            return flag;
        }
        #endregion

        #region Variables
        /// <summary>
        /// The outer key is the ObjectGuid of a list's parent, and the inner map goes from
        /// VariableName to position in that list. Being static, it is shared by every patched list
        /// in the process until invalidated, removed or cleared on project switch.
        /// </summary>
        private static Dictionary<Guid, Dictionary<string, int>> _cacheVarListDictionary = new Dictionary<Guid, Dictionary<string, int>>();
        #endregion
    }
}
