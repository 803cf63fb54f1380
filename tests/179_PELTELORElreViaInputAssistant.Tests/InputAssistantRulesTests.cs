using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace PELTELOR.ElreVia.InputAssistant.Tests
{
    public class InputAssistantRulesTests
    {
        /// <summary>The text search lists the items whose names start with the text first, then those that only contain it.</summary>
        [Fact]
        public void TextSearch_ListsTheNamesStartingWithTheTextBeforeThoseContainingIt()
        {
            var host = new Host();
            var service = ComponentManager.Singleton.CreateInstance<IInputAssistantService>(Host.GUID_SERVICE);
            string[] rows = null;
            Host.WhenDialogOpens(dialog =>
            {
                Host.Find<TabControl>(dialog, "_tabControl").SelectedIndex = 0;
                Host.Find<TextBox>(dialog, "_tbTextSearch").Text = "N";
                rows = Host.Rows(Host.Find<TreeTableView>(dialog, "_textSearchView"));
            });
            service.Invoke(new[] { Host.Category<IInputAssistantCategory>(Host.GUID_VARIABLES) }, null, null, null, null, null, host.ProjectHandle, host.PlcPrg, null);

            Assert.Equal(new[] { "nCounter", "fbMotor.bOn", "fbMotor.bRunning", "fbMotor.nSpeed", "fbMotor.nTicks" }, rows);
        }

        /// <summary>The flat list of the variables goes on past a temporary variable of a program to the variables after it.</summary>
        [Fact]
        public void Variables_FlatList_GoesOnPastATemporaryVariable()
        {
            var host = new Host();
            host.AddPou("PROGRAM P_Temp\nVAR_TEMP\n\tnT : INT;\nEND_VAR\nVAR\n\tnAfter : INT;\nEND_VAR", " := 0;");
            ((StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).Precompile(host.ProjectHandle, Guid.Empty);

            string[] names = Host.Names(Host.Category<IInputAssistantCategory>(Host.GUID_VARIABLES).GetItems(false, host.ProjectHandle, host.PlcPrg));

            Assert.Contains("P_Temp.nAfter", names);
        }

        /// <summary>
        /// OK on a node that only structures the tree (a program of the watch variables) chooses nothing and leaves the
        /// dialog open; closing it then gives null, which the callers take as "keep the text", and no object.
        /// </summary>
        [Fact]
        public void Service_NothingChosen_GivesNull_AndANodeThatCannotBeChosenKeepsTheDialogOpen()
        {
            var host = new Host();
            var service = (InputAssistantService)ComponentManager.Singleton.CreateInstance<IInputAssistantService>(Host.GUID_SERVICE);
            bool bOpenAfterOK = false;
            Host.WhenDialogOpens(dialog =>
            {
                Host.Find<TabControl>(dialog, "_tabControl").SelectedIndex = 1;
                Host.Row(Host.Find<TreeTableView>(dialog, "_itemView"), "PLC_PRG").Selected = true;
                Host.Find<Button>(dialog, "_btnOK").PerformClick();
                bOpenAfterOK = dialog.Visible;
                Host.Find<Button>(dialog, "_btnCancel").PerformClick();
            });
            Guid selected;
            string stChosen = service.Invoke(new[] { Host.Category<IInputAssistantCategory>(Host.GUID_WATCHVARIABLES) }, null, null, null, null, null,
                host.ProjectHandle, Guid.Empty, new[] { host.PlcPrg }, null, out selected);

            Assert.True(bOpenAfterOK);
            Assert.Null(stChosen);
            Assert.Equal(Guid.Empty, selected);
        }

        /// <summary>With arguments wanted, an instance of a function block goes in as its call: inputs with ":=", outputs with "=>".</summary>
        [Fact]
        public void Service_InsertsAnInstanceOfTheInstanceCallsWithTheArgumentsOfItsFunctionBlock()
        {
            var host = new Host();
            var service = ComponentManager.Singleton.CreateInstance<IInputAssistantService>(Host.GUID_SERVICE);
            var fbFormatter = ComponentManager.Singleton.CreateInstance<IInputAssistantArgumentsFormatter>(new Guid("{026107CA-1E83-452b-988A-A66F14620C84}"));
            Host.WhenDialogOpens(dialog =>
            {
                Host.Find<TabControl>(dialog, "_tabControl").SelectedIndex = 1;
                Host.Find<CheckBox>(dialog, "_cbWithArguments").Checked = true;
                Host.Row(Host.Find<TreeTableView>(dialog, "_itemView"), "fbMotor").Selected = true;
                Host.Find<Button>(dialog, "_btnOK").PerformClick();
            });
            string stChosen = service.Invoke(new[] { Host.Category<IInputAssistantCategory>(new Guid("{B06828CD-F400-4f26-AB61-EE945B3E0264}")) },
                null, fbFormatter, null, null, null, host.ProjectHandle, host.PlcPrg, null);

            Assert.Equal("fbMotor(bOn:= , nSpeed:= , bRunning=> );", stChosen);
        }

        /// <summary>The arguments of a function leave out its return value; above four of them each goes on a line of its own.</summary>
        [Fact]
        public void FunctionFormatter_LeavesOutTheReturnValue_AndPutsMoreThanFourArgumentsOnLinesOfTheirOwn()
        {
            var host = new Host();
            Guid scale = host.AddPou("FUNCTION F_Scale : REAL\nVAR_INPUT\n\tx : INT;\n\tk : REAL;\nEND_VAR", "");
            Guid limit = host.AddPou("FUNCTION F_Limit : INT\nVAR_INPUT\n\ta : INT;\n\tb : INT;\n\tc : INT;\n\td : INT;\n\te : INT;\nEND_VAR", "");
            var languageModel = (StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            languageModel.Precompile(host.ProjectHandle, Guid.Empty);
            var formatter = ComponentManager.Singleton.CreateInstance<IInputAssistantArgumentsFormatter>(new Guid("{B0025267-9BFB-4f4c-AD4B-2098381983EE}"));
            IPreCompileContext pcc;

            Assert.Equal("(x:= , k:= )", formatter.FormatString(languageModel.FindSignature(scale, out pcc)));
            Assert.Equal(string.Concat("(", string.Join(", ", new[] { "a", "b", "c", "d", "e" }.Select(n => Environment.NewLine + "\t" + n + ":= ")), ")"),
                formatter.FormatString(languageModel.FindSignature(limit, out pcc)));
        }

        /// <summary>
        /// The predictor of declarations tells what may follow the text: after the colon of an input a type (the standard
        /// types and the project's function blocks); after a section's END_VAR another section; nothing after text it cannot read.
        /// </summary>
        [Fact]
        public void DeclarationPredictor_OffersTypesAfterTheColon_SectionsAfterEndVar_AndNothingAfterAnError()
        {
            var host = new Host();
            var factory = ComponentManager.Singleton.CreateInstance<IInputAssistantItemPredictorFactory>(new Guid("{316ECFC3-A710-47EC-9DDE-8AE4F9716BEF}"));
            Func<string, string[]> expected = stText =>
            {
                bool bError;
                return factory.Predictor.GetExpectedItemProviders(stText, out bError)
                    .SelectMany(p => p.GetItems(host.ProjectHandle, host.PlcPrg)).Select(i => i.Name).Distinct().ToArray();
            };

            string[] afterColon = expected("FUNCTION_BLOCK FB_X\nVAR_INPUT\n\tx : ");
            Assert.Contains("INT", afterColon);
            Assert.Contains("FB_Motor", afterColon);
            Assert.Contains("ARRAY", afterColon);
            Assert.Equal(new[] { "VAR_INPUT", "VAR_IN_OUT", "VAR_OUTPUT", "VAR_TEMP" }, expected("FUNCTION_BLOCK FB_X\nVAR_INPUT\n\tx : INT;\nEND_VAR\n").OrderBy(n => n, StringComparer.Ordinal));
            bool bParseError;
            Assert.Empty(factory.Predictor.GetExpectedItemProviders("FUNCTION_BLOCK FB_X\nEND_VAR :", out bParseError));
            Assert.True(bParseError);
        }

        /// <summary>Where a declaration expects a type, the predictor offers types and no variables.</summary>
        [Fact]
        public void DeclarationPredictor_OffersNoVariablesWhereATypeIsExpected()
        {
            var host = new Host();
            var factory = ComponentManager.Singleton.CreateInstance<IInputAssistantItemPredictorFactory>(new Guid("{316ECFC3-A710-47EC-9DDE-8AE4F9716BEF}"));
            bool bError;
            string[] afterColon = factory.Predictor.GetExpectedItemProviders("FUNCTION_BLOCK FB_X\nVAR_INPUT\n\tx : ", out bError)
                .SelectMany(p => p.GetItems(host.ProjectHandle, host.PlcPrg)).Select(i => i.Name).ToArray();

            Assert.Contains("FB_Motor", afterColon);
            Assert.DoesNotContain("nCounter", afterColon);
            Assert.DoesNotContain("gStart", afterColon);
        }

        /// <summary>The pages of the monitoring test driver (251) that edit a variable open with the watch variables category.</summary>
        [Fact]
        public void TheMonitoringDriversVariablePagesOpen()
        {
            new Host();
            ITestCaseConfigurator configurator = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestCaseConfigurator).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestCaseConfigurator>(g))
                .Single(c => c.Name == "TestManager.Monitoring");

            foreach (string stVerb in new[] { "WriteVariable", "ForceVariable", "ReadVariable", "CheckConstant" })
                Assert.Equal(stVerb + "Page", configurator.CreateConfigPages(new TestAction(stVerb, "TestManager.Monitoring", stVerb)).Single().GetType().Name);
        }
    }
}
