using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.StandIn;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.OnlineExpressionInterpreterPatch.Tests
{
    public class UiReadyManualPatcherTests
    {
        [Fact]
        public void GlobalVariableNamedWithoutItsListIsQualifiedWithTheList()
        {
            PatchHub.Raise(EventId.UIReady);
            var languageModel = (LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            CompiledApplication application = languageModel.AddCompiledApplication(Guid.NewGuid(), "App");
            application.AddVariableList("GVL_Main");
            application.SetVariable("GVL_Main.xStart", TypeClass.BOOL, false);
            IExpression expression = ((IParser2)languageModel.CreateParser(languageModel.CreateScanner("xStart", false, false, false, false))).ParseExpression();

            string stQualified = new ExpressionQualifier(application.ApplicationGuid, "PLC_PRG").GetQualifiedSimpleExpression(expression);

            Assert.Equal("GVL_Main.xStart", stQualified);
        }
    }
}
