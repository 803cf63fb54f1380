/*
 * Harmony prefix that stands in for Execute of the read-save-recipe command. It first calls
 * CheckForInvalidTypes on the instance. It then uses reflection to build a lengthy-operation
 * object and three nested non-public helpers of ReadWriteRecipeCommandBase, reads the recipe under
 * the helper's recipe name, saves it to stFilePath, and skips the original. If a needed type or
 * helper cannot be obtained, it returns true so the original Execute runs instead.
 */
using System;
using System.Reflection;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyExtension.ReadSaveRecipePatch
{
    [DiaAutoHarmonyPatchAttribute("{2C2D54D6-01BD-4DE8-8405-2D673FEA6224}", "PELTELOR.ElreVia.RecipeManEditor.ReadSaveRecipeFileCommand", "Execute")]
    public static class ReadSaveRecipePatch
    {
        /// <summary>
        /// The helpers are held as plain object, so Dispose has to be invoked by name through
        /// reflection.
        /// </summary>
        private const string DisposeMethodName = "Dispose";


        public static bool Prefix(
            object __instance,
            string stRecipeDefPath,
            string stRecipe,
            string stFilePath,
            Boolean withoutModifications)
        {
            // Call the base code
            Reflection.InvokeBasePrivateMethod(__instance, "CheckForInvalidTypes", new object[] { stRecipeDefPath });
            // start of the actual implementation

            // Disposables
            object LyObj = null;
            // These start as null so the finally block can tell which objects were actually
            // created before an early return or an exception.
            object BUEUAIEObj = null;
            object CompoundActObj = null;
            object OptionalTRecipeObj = null;

            try
            {
                // Retrieve types
                Type recipeDefEdType = AccessTools.TypeByName("PELTELOR.ElreVia.RecipeManEditor.RecipeDefinitionEditor");
                // The lengthy-operation instance is created from the command's Name property and
                // is kept alive only for the duration of the read and save.
                Type lengthyOpType = AccessTools.TypeByName("PELTELOR.ElreVia.RecipeManEditor.LengthyOperation");

                if (recipeDefEdType == null || lengthyOpType == null)
                {
                    return true; // continue to the orig. implementation because we don't have what we need
                }

                LyObj = Activator.CreateInstance(lengthyOpType, new object[] { Reflection.GetProperty(__instance, "Name") });

                // Retrieve base type
                Type baseDeclType = AccessTools.TypeByName("PELTELOR.ElreVia.RecipeManEditor.ReadWriteRecipeCommandBase");

                // Create nested private ctor classes
                BUEUAIEObj = Reflection.InvokeNonPublicConstructor(baseDeclType?.GetNestedType("BeginUpdateEndUpdateAssignerIfEditor", BindingFlags.NonPublic), new Type[] { recipeDefEdType }, new object[] { Reflection.GetPrivateProperty(__instance, "Editor") });
                // The constructor signature passes the command instance as its
                // ReadWriteRecipeCommandBase and the definition path as a string, matching the
                // nested type's non-public constructor.
                CompoundActObj = Reflection.InvokeNonPublicConstructor(baseDeclType?.GetNestedType("CompoundActionIfNecessary", BindingFlags.NonPublic), new Type[] { baseDeclType, typeof(string) }, new object[] { __instance, stRecipeDefPath });
                OptionalTRecipeObj = Reflection.InvokeNonPublicConstructor(baseDeclType?.GetNestedType("OptionalTemporaryRecipe", BindingFlags.NonPublic), new Type[] { typeof(Boolean), typeof(string), typeof(string), baseDeclType }, new object[] { withoutModifications, stRecipe, stRecipeDefPath, __instance });

                // On this fallback the finally block still disposes whichever helpers, and the
                // lengthy operation, were already created.
                if (BUEUAIEObj == null || CompoundActObj == null || OptionalTRecipeObj == null)
                {
                    return true;
                }

                // We now have all objects we need, run the rest of the implementation
                Reflection.InvokeBasePrivateMethod(__instance, "ReadRecipe", new object[] { stRecipeDefPath, Reflection.GetPrivateProperty(OptionalTRecipeObj, "RecipeName") });
                // Both calls take RecipeName from the same OptionalTemporaryRecipe helper, so the
                // recipe that is saved is the one that was just read.
                Reflection.InvokeBasePrivateMethod(__instance, "SaveRecipeFile", new object[] { stRecipeDefPath, Reflection.GetPrivateProperty(OptionalTRecipeObj, "RecipeName"), stFilePath });

                // We return false, since we take the responsibility to handle the method that replaces the original one
                return false;
            }
            finally
            {
                // Done, make the nested disposable objects vanish
                if (OptionalTRecipeObj != null) Reflection.InvokeMethod(OptionalTRecipeObj, DisposeMethodName);
                if (CompoundActObj != null) Reflection.InvokeMethod(CompoundActObj, DisposeMethodName);
                if (BUEUAIEObj != null) Reflection.InvokeMethod(BUEUAIEObj, DisposeMethodName);
                if (LyObj != null) Reflection.InvokeMethod(LyObj, DisposeMethodName);
            }
        }
    }
}
