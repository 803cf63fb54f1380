using System.Linq;
using HarmonyLib;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.RecipeManObject;
using PelreLin.FenlaRex.HarmonyHub;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.Tests
{
    public class UiReadyManualPatcherTests
    {
        static readonly object s_lock = new object();
        static bool s_bRaised;

        /// <summary>Starts the host and hands the UI-ready event to the patchers the hub found, as the hub does.</summary>
        static void RaiseUIReady()
        {
            lock (s_lock)
            {
                if (SystemInstances.EngineOrNull == null)
                    ComponentManager.Singleton.CreateSystemInstances(null);
                if (!s_bRaised)
                    ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
                s_bRaised = true;
            }
        }

        [Fact]
        public void UIReady_PatchesTheRecipeCacheAndSaveValues()
        {
            RaiseUIReady();

            Assert.Contains("RecipeSaveValuesPatch", Harmony.GetPatchInfo(AccessTools.Method(typeof(RecipeVariableList), "InvalidateCaches")).Postfixes.Select(p => p.owner));
            Assert.Contains("RecipeSaveValuesPatch", Harmony.GetPatchInfo(AccessTools.Method(typeof(RecipeVariableList), "CreateCache")).Transpilers.Select(p => p.owner));
            Assert.Contains("RecipeSaveValuesPatch", Harmony.GetPatchInfo(AccessTools.Method(typeof(VarPersistentValueStorage), "SaveActualValues")).Transpilers.Select(p => p.owner));
        }

        [Fact]
        public void UIReady_ReadsAReferenceByTheClassOfItsBaseType()
        {
            RaiseUIReady();

            Assert.Equal((short)7, new RecipeDefinitionOnlineAccess().RetrieveSingleOnlineValue(null, new ReferenceRecipeVariable()));
        }
    }
}
