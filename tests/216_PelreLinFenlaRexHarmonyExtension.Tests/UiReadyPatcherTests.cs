using PELTELOR.ElreVia.RecipeManObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.RecipeDefinitionObjectPatch.Tests
{
    public class UiReadyPatcherTests
    {
        static UiReadyPatcherTests()
        {
            PatchHub.Raise(EventId.UIReady);
        }

        [Fact]
        public void ArrayOfUserDefinedTypeIsAllowedInRecipeDefinition()
        {
            var definition = new RecipeDefinitionObject();

            definition.AddVariable("GVL.aAxes", "ARRAY [1..4] OF ST_Axis");

            Assert.Equal(new[] { "GVL.aAxes" }, definition.VariableNames);
        }
    }
}
