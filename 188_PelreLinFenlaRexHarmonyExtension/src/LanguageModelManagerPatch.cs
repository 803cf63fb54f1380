/*
 * Installs a Harmony prefix on MemorySettingsHelperX.AddMemoryAreasFromTargetSettings from the
 * LanguageModelManager plugin. UiReadyManualPatcher is exported as an IDIAPatcher for the UIReady
 * event. Its DoPatching runs the base patcher logic and then
 * MemorySettingsHelperXPatcher.DoPatching, which applies the patch only when its patch id is
 * enabled and the class and method are both found. The prefix hands the application Guid and the
 * target settings to UPSMemoryLayoutCalculator.
 */
using System;
using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.HarmonyExtension.LanguageModelManagerPatch
{
	[DiaManualHarmonyPatch(patchId)]
	internal static class MemorySettingsHelperXPatcher
	{
		internal static void DoPatching()
		{
			// Each check below returns quietly on failure, which leaves the method unpatched.
			if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(MemorySettingsHelperXPatcher))) return;

			var memorySettingsHelperType = APEnvironment.HarmonyService.GetTargetClass("LanguageModelManager.plugin", "PELTELOR.ElreVia.LanguageModelManager.MemorySettingsHelperX");
			if (memorySettingsHelperType == null) return;

			var addMemoryAreasFromTargetSettingsMethod = APEnvironment.HarmonyService.GetTargetMethod(memorySettingsHelperType, "AddMemoryAreasFromTargetSettings");
			if (addMemoryAreasFromTargetSettingsMethod == null) return;

			var harmony = new Harmony(nameof(MemorySettingsHelperXPatcher));
			harmony.Patch(addMemoryAreasFromTargetSettingsMethod,
							prefix: new HarmonyMethod(typeof(MemorySettingsHelperXPatcher), nameof(AddMemoryAreasFromTargetSettings_PreFix))
						);
		}

		private static bool AddMemoryAreasFromTargetSettings_PreFix(object[] __args)
		{
			//AddMemoryAreasFromTargetSettings(object[] __args) does not call "UpdateMemoryAreaSettingsForAX8" when update processSharedData for elreviacontol, cause programs can't download to target, so we add it here.
			if (__args.Length != 5)
				return true;

			// Only five-argument calls get here. The Guid is read from the second argument and the
			// target settings from the fourth, which ends up null if that argument is another
			// type.
			var applicationGuid = (Guid)__args[1];
			var targetSettings = __args[3] as ITargetSettings;

			UPSMemoryLayoutCalculator.UpdateMemoryAreaSettingsForAX8(applicationGuid, targetSettings);
			// Returning true lets the original method run after the memory areas are updated.
			return true;
		}

		const string patchId = "{159A1A21-DE3F-480C-BA9B-FDD805CCFE0F}";
	}

	[Export(typeof(IDIAPatcher))]
	[DiaPatcher("{3A71B774-6C08-4A85-BFA2-DC8F4D209ABF}")]
	public class UiReadyManualPatcher : DIAPatcher<UiReadyManualPatcher>
	{
		public UiReadyManualPatcher() : base(EventId.UIReady) { }

		protected override void DoPatching(object targetObj)
		{
			base.DoPatching(targetObj);
			MemorySettingsHelperXPatcher.DoPatching();
		}
	}
}
