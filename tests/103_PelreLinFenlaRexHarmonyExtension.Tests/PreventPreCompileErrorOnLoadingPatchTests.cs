using System.Collections.Generic;
using System.IO;
using HarmonyLib;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelManager;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.Tests
{
    public class PreventPreCompileErrorOnLoadingPatchTests
    {
        class ErrorsShown : IMessageService
        {
            public readonly List<string> Errors = new List<string>();
            public void Error(string stMessage) => Errors.Add(stMessage);
            public void Warning(string stMessage) { }
            public void Information(string stMessage) { }
            public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) => defaultResult;
            public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
            {
                selection = new bool[items.Length];
                return defaultResult;
            }
        }

        [Fact]
        public void PrecompileErrors_AreShownThroughTheCheck_OncePrimaryProjectIsLoaded()
        {
            PatchHub.Raise(EventId.UIReady);
            SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "Precompile.project"), true);
            var shown = new ErrorsShown();
            ((IEngine2)SystemInstances.Engine).SetMessageService(shown);
            var errors = new PreCompileErrors();
            errors.Add("Unknown variable 'x'");

            errors.ShowPrecompileErrors();

            Assert.Equal(new[] { "Unknown variable 'x'" }, shown.Errors);
            Patch check = Assert.Single(Harmony.GetPatchInfo(AccessTools.Method(typeof(PreCompileErrors), "_ShowPrecompileErrors")).Prefixes);
            Assert.Equal("CheckShowPreCompileErrors", check.PatchMethod.DeclaringType.Name);
        }
    }
}
