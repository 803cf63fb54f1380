using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.RecipeManEditor;
using Xunit;
using StandInLanguageModelManager = PELTELOR.ElreVia.StandIn.LanguageModelManager;
using StandInOnlineManager = PELTELOR.ElreVia.StandIn.OnlineManager;

namespace PelreLin.FenlaRex.HarmonyExtension.ReadSaveRecipePatch.Tests
{
    /// <summary>
    /// The host started from the test bin/: once all system instances are there, the hub (019) has handed the event to
    /// the part's patcher, which patched the recipe manager editor's read-and-save command and its structured-variable
    /// update. The application "App" is compiled and logged in with GVL.stAxis (members rSpeed 2.5, nState 3).
    /// </summary>
    public class RecipePatchTests
    {
        [Fact]
        public void ReadAndSaveWithoutModificationsWritesTheValuesRead_AndEachStructureIsWalkedOnce()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            Guid app = Guid.NewGuid();
            var compiled = ((StandInLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).AddCompiledApplication(app, "App");
            compiled.SetVariable("GVL.stAxis.rSpeed", TypeClass.REAL, 2.5f);
            compiled.SetVariable("GVL.stAxis.nState", TypeClass.INT, (short)3);
            ((StandInOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>()).AttachApplication(new OnlineApplication(app, Guid.NewGuid(), null));
            var editor = new RecipeDefinitionEditor("App.RecipeMan.Axis", app);
            editor.AddVariable("GVL.stAxis", "ST_AXIS");
            editor.AddVariable("GVL.stAxis", "ST_AXIS");

            Assert.Equal(new[] { "GVL.stAxis.rSpeed", "GVL.stAxis.nState" }, new AddVariableHelper(editor).UpdateStructuredVariables());

            editor.GetRecipe("Slow")["GVL.stAxis.rSpeed"] = "0.5";
            editor.GetRecipe("Slow")["GVL.stAxis.nState"] = "1";
            string stFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txtrecipe");

            new ReadSaveRecipeFileCommand(editor).Execute("App.RecipeMan.Axis", "Slow", stFile, true);

            Assert.Equal(new[] { "GVL.stAxis.rSpeed:=2.5", "GVL.stAxis.nState:=3" }, File.ReadAllLines(stFile));
            Assert.Equal("0.5", editor.GetRecipe("Slow")["GVL.stAxis.rSpeed"]);
            Assert.Equal(new[] { "Slow" }, editor.Recipes);
        }
    }
}
