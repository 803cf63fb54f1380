using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TMBase;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TMBase.Tests
{
    /// <summary>
    /// The base driver 'ElreVia.Base' works only when the host's test driver activator signs it. This build's host has
    /// no activator (licensing always refuses), so the test manager finds the runner and its configurator, but the runner
    /// offers no verbs and no pages and refuses every step. The rules its steps rest on (the steps' models, the
    /// synchronization and configuration checks, the replacement message service) are tested on their own.
    /// </summary>
    public class BaseDriverTests
    {
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        static T Find<T>() where T : class, ITestCaseConfigurator
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<T>(g))
                .Single(r => r.Name == "ElreVia.Base");
        }

        static void AssertRefused(string stVerb)
        {
            var step = new TestAction(stVerb, "ElreVia.Base", stVerb);
            Assert.Empty(Find<ITestCaseConfigurator>().CreateConfigPages(step));
            var runner = (ITestRunner2)Find<ITestCaseConfigurator>();
            Assert.Empty(runner.Verbs);
            var ex = Assert.Throws<TestPreconditionsException>(() => runner.Execute(step, new TestCaseArguments(), new TestCaseArguments(), null));
            Assert.Equal("TestDriver is not enabled.", ex.Message);
        }

        static ITestDataAccess Data(TestAction step) => new TestDataAccess { TestAction = step };

        [Fact]
        public void ProjectActionsAreRefusedWithoutTheActivator() => AssertRefused("LoadProject");

        [Fact]
        public void EditingActionsAreRefusedWithoutTheActivator() => AssertRefused("ChangePou");

        [Fact]
        public void OnlineActionsAreRefusedWithoutTheActivator() => AssertRefused("Login");

        [Fact]
        public void CommandAndSystemActionsAreRefusedWithoutTheActivator() => AssertRefused("ExecuteCommand");

        [Fact]
        public void MessageActionsAreRefusedWithoutTheActivator() => AssertRefused("InstallMessageHandler");

        [Fact]
        public void LoadProjectSettingsFallBackAndKeepTheInspectionEntryOnlyWhenUsed()
        {
            var step = new TestAction("Load", "ElreVia.Base", "LoadProject").Set("ProjectVersionCompatibility", "updateall");
            var model = new LoadProjectModel();
            model.Load(Data(step));
            Assert.Equal(LoadProjectModelBase.HandlingOfVersionCompatibility.UpdateNothing, model.VersionCompatibility);
            Assert.True(model.UseNewestStorageVersion);

            model.ProjectPath = "  C:/p/a.project ";
            model.Save(Data(step));
            Assert.Equal("C:/p/a.project", step.Configuration["PathToProject"].Value);
            Assert.False(step.Configuration.Contains("DisableProjectInspection"));
        }

        [Fact]
        public void ArchiveOptionsAreThreeFlagsOfWhichOnlyOneCountsAsSet()
        {
            var model = new ExtractProjectArchiveModel();
            model.Load(Data(new TestAction("X", "ElreVia.Base", "ExtractProjectArchive").Set("ProjectArchiveOptions", "1;true;1")));
            Assert.True(model.LoadProject);
            Assert.False(model.OverwriteExistingItems);
            Assert.True(model.ExtractAdditionalFiles);
        }

        [Fact]
        public void LoginAnswersBecomePromptResultsAndAnUnknownAnswerIsAConfigurationError()
        {
            var model = new LoginModel();
            Assert.Equal(PromptResult.Abort, model.ParsePromptResult("Unexpected", "QueryDownload"));
            Assert.Equal(PromptResult.OK, model.ParsePromptResult("All", "UnknownApps"));
            var ex = Assert.Throws<MissingTestActionConfigurationEntryException>(() => model.ParsePromptResult("yes", "QueryDownload"));
            Assert.Contains("'yes'", ex.Message);
        }

        [Fact]
        public void LoginSavesNoPasswordWithoutUserAndNoBootAnswerWithoutOnlineChange()
        {
            var step = new TestAction("Login", "ElreVia.Base", "Login").Set("UpdateBootApp", "Yes").Set("LoginPassword", "secret");
            var model = new LoginModel();
            model.Load(Data(step));
            Assert.Equal("Ignore", model.QueryLocationChanged);
            Assert.False(model.IsUpdateBootAppNecessary);

            model.Save(Data(step));
            Assert.False(step.Configuration.Contains("UpdateBootApp"));
            Assert.False(step.Configuration.Contains("LoginPassword"));
        }

        [Fact]
        public void OnlineChangeAnswersMustNameAPromptResult()
        {
            var model = new OnlineChangeModel();
            model.Load(Data(new TestAction("OC", "ElreVia.Base", "OnlineChange").Set("QueryNotChanged", "OK").Set("QueryCompileErrors", "Ok")));
            Assert.Equal(PromptResult.OK, model.QueryNotChangedAsResult);
            Assert.Throws<TestActionConfigurationEntryException>(() => model.QueryCompileErrorsAsResult);
            Assert.Throws<TestActionConfigurationEntryException>(() => model.QueryLocationChangedAsResult);
        }

        [Fact]
        public void TaskChangesAreReadByPropertyNameWithArgumentsFilledIn()
        {
            _ = s_host.Value;
            var step = new TestAction("T", "ElreVia.Base", "ChangeTask").Set("Task", "{task}").Set("IntervalEnabled", "true");
            var model = new EditTasksModel { Priority = "5" };
            model.Load(Data(step), new TestCaseArguments(new TestCaseArgument("task", "MainTask")));
            Assert.Equal("MainTask", model.Task);
            Assert.True(model.IntervalEnabled);
            Assert.Equal("5", model.Priority);
        }

        [Fact]
        public void SynchronizationSettingsAreCheckedAsTheRunnerChecksThem()
        {
            // The rules answer true for an invalid value.
            Assert.True(BaseTestRunner.ValidatePortValue("0"));
            Assert.False(BaseTestRunner.ValidatePortValue("65535"));
            Assert.True(BaseTestRunner.ValidateTimeoutValue("199"));
            Assert.False(BaseTestRunner.ValidateTimeoutValue("200"));
            Assert.True(BaseTestRunner.ValidateAddressValue("10.0.0.256"));
            Assert.True(BaseTestRunner.ValidateAddressValue("1host"));
            Assert.False(BaseTestRunner.ValidateAddressValue("buildhost"));
            Assert.True(BaseTestRunner.ValidateNameValue(new string('n', 51)));
        }

        [Fact]
        public void ConfigurationValuesAreReadStrictly()
        {
            var step = new TestAction("S", "ElreVia.Base", "Delay").Set("Flag", "true").Set("Number", "12a").Set("Empty", "");
            Assert.False(TMBaseHelper.GetBool(step, "Flag", "ElreVia.Base"));
            Assert.Throws<TestActionConfigurationEntryException>(() => TMBaseHelper.GetInt(step, "Number", "ElreVia.Base"));
            Assert.Equal(0, TMBaseHelper.GetInt(step, "Empty", "ElreVia.Base"));
            Assert.Equal("", TMBaseHelper.GetStringWithDefault(step, "Empty", "x"));
            Assert.Equal("x", TMBaseHelper.GetStringWithDefault(step, "Missing", "x"));
            Assert.Throws<MissingTestActionConfigurationEntryException>(() => TMBaseHelper.GetBool(step, "Missing", "ElreVia.Base"));
        }

        [Fact]
        public void FilterSettingsFillInArgumentsExceptInTheExpression()
        {
            _ = s_host.Value;
            var step = new TestAction("F", "ElreVia.Base", "FilterRegularExpression").Set("Input", "v{build}").Set("Regex", "{build}").Set("FilterOption", "nonsense");
            var model = new FilterRegexModel();
            model.Load(Data(step), new TestCaseArguments(new TestCaseArgument("build", "17")));
            Assert.Equal("v17", model.Input);
            Assert.Equal("{build}", model.Regex);
            Assert.Equal(FilterRegexModel.FilterOptions.OPTION_CHECK_MATCH, model.FilterOption);
        }

        [Fact]
        public void MessageHandlersDefaultDifferentlyAndFallBackToUnexpected()
        {
            _ = s_host.Value;
            var step = new TestAction("W", "ElreVia.Base", "WaitForMessage").Set("OtherMessages", "Whatever");
            var wait = new WaitForMessageModel();
            wait.Load(Data(step));
            Assert.Equal(UnknownMessageHandling.Unexpected, wait.UnknownMessageHandling);
            Assert.Equal(0, wait.TimeoutMs);

            var uninstall = new UninstallMessageHandlerModel();
            uninstall.Load(Data(step));
            Assert.Equal(10000, uninstall.TimeoutMs);
        }

        [Fact]
        public void TheReplacementMessageServiceAnswersExpectedPromptsAndReportsMissingOnes()
        {
            _ = s_host.Value;
            IEngine engine = APEnvironment.Engine;
            IMessageService original = engine.MessageService;
            GenericMessageService service = GenericMessageService.Create(engine);
            LoginMessagePattern.AddMessage(service.ExpectedMessages, MessageType.Query, "QueryDownload", PromptResult.Yes, PromptSelection.First, false);
            LoginMessagePattern.AddMessage(service.ExpectedMessages, MessageType.Query, "QueryInitPersGvl", PromptResult.No, PromptSelection.First, false);
            service.Install(null, false);
            try
            {
                Assert.Equal(PromptResult.Yes, ((IMessageService3)engine.MessageService).Prompt("Download?", PromptChoice.YesNo, PromptResult.No, "QueryDownload"));
                var ex = Assert.Throws<TestFailedException>(() => service.Check());
                Assert.Contains("QueryInitPersGvl", ex.Message);
                Assert.DoesNotContain("QueryDownload", ex.Message);
            }
            finally
            {
                service.Uninstall();
            }
            Assert.Same(original, engine.MessageService);
        }
    }
}
