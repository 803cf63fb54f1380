/*
 * Registers a patcher bound to the UI-ready event, and a Harmony prefix that suppresses the
 * precompile-error display until the primary project has finished loading and none of its modules
 * are still loading.
 */
using static PELTELOR.ElreVia.Core.SystemInstances;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.PreventPreCompileErrorOnLoadingPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{EE3D9443-B7E9-4187-8445-6D3A4A6E7580}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>
    {
        public UiReadyPatcher() : base(EventId.UIReady)
        {
        }
    }
}
namespace PreventPreCompileErrorOnLoadingPatch
{
    static class PreventPreCompileErrorOnLoadingPatch
    {
        [DiaAutoHarmonyPatchAttribute("{F8BC5B59-2398-40AF-838E-5C64740125DC}", "PELTELOR.ElreVia.LanguageModelManager.PreCompileErrors", "_ShowPrecompileErrors")]
        public static class CheckShowPreCompileErrors
        {
            /// <summary>
            /// Returning false makes Harmony skip the original _ShowPrecompileErrors call, so both
            /// conditions must hold for the errors to be shown.
            /// </summary>
            static bool Prefix()
            {
                var primaryProjectFinished = ObjectMgr.IsLoadProjectFinished(Engine.Projects.PrimaryProject.Handle, out int primaryModulesLoading);

                // A count of zero or below means nothing is still loading.
                var primaryHasNoModulesLoading = primaryModulesLoading <= 0;
                return primaryProjectFinished && primaryHasNoModulesLoading;
            }
        }
    }
}
