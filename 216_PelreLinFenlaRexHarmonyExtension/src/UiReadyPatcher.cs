/*
 * Exported through MEF as a patcher constructed with the UI-ready event id; its DoPatching ignores
 * the target object and applies the recipe definition patch.
 */
using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.RecipeDefinitionObjectPatch
{
	[Export(typeof(IDIAPatcher))]
	[DiaPatcherAttribute("{5B3E9AA5-3A96-442E-822E-D708D1C3817B}")]
	public class UiReadyPatcher : HarmonyHub.Itf.DIAPatcher<UiReadyPatcher>
	{
		public UiReadyPatcher() : base(HarmonyHub.Itf.EventId.UIReady)
		{
		}
		protected override void DoPatching(object targetObj)
		{
			RecipeDefinitionObjectPatch.DoPatching();

		}
	}
}
