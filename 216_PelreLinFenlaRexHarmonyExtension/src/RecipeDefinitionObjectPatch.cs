/*
 * Makes the CheckForArrayOfUserdefType method of RecipeDefinitionObject's nested
 * LanguageModelHelper type skip its body, by attaching a Harmony prefix that returns false.
 * DoPatching acts only if the patch helper reports this patch enabled. It finds the target by
 * reflection and quietly stops if the type or method is absent.
 */
using System;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System.Reflection;

namespace PelreLin.FenlaRex.HarmonyExtension.RecipeDefinitionObjectPatch
{

	[DiaManualHarmonyPatch("{AF6BB1CC-04FF-417C-82BC-1446FECE4122}")]
	public static class RecipeDefinitionObjectPatch
	{


		public static bool CheckForArrayOfUserdefTypePrefix()
		{
			// Returning false tells Harmony to skip the original method.
			return false;
		}

		public static void DoPatching()
		{
			if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(RecipeDefinitionObjectPatch)))
			{
				return;
			}

			var t_harmony = new Harmony("RecipeDefinitionObjectPatch");
			var t_RecipeDefinitionObjectType = AccessTools.TypeByName("PELTELOR.ElreVia.RecipeManObject.RecipeDefinitionObject");
			if (t_RecipeDefinitionObjectType == null)
			{
				return;
			}

			MethodInfo t_CheckForArrayOfUserdefType = AccessTools.Method(
				t_RecipeDefinitionObjectType.GetNestedType("LanguageModelHelper", BindingFlags.NonPublic | BindingFlags.Instance),
				"CheckForArrayOfUserdefType");

			if (t_CheckForArrayOfUserdefType == null)
			{
				return;
			}

			try
			{
				t_harmony.Patch(t_CheckForArrayOfUserdefType,
					prefix: new HarmonyMethod(typeof(RecipeDefinitionObjectPatch), nameof(RecipeDefinitionObjectPatch.CheckForArrayOfUserdefTypePrefix)));
			}
			catch (Exception e)
			{
				// Patch failures are logged rather than rethrown, so the caller carries on.
				APEnvironment.LogWrapper.Error("RecipeDefinitionObjectPatch", e.ToString());
			}
		}
	}
}
