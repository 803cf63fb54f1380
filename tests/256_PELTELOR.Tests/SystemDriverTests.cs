using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestDriverSystem;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.MessageService;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TestDriverSystem.Tests
{
    public class SystemDriverTests
    {
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        /// <summary>The runner as the test manager finds it (host started): a plug-in type implementing ITestRunner2, by its name.</summary>
        static ITestRunner2 Runner()
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == "TestManager.System");
        }

        static TestAction Step(string stVerb) => new TestAction(stVerb, "TestManager.System", stVerb);

        /// <summary>The host's message patterns (the test manager's factory, by its type guid) for one expected prompt.</summary>
        static string ExpectPrompt(string stMessage, PromptResult answer)
        {
            var factory = ComponentManager.Singleton.CreateInstance<ITestMessageHandlingFactory>(new Guid("{AD5026D1-1B61-4541-B3DC-A2BB0F333325}"));
            IMessagePatterns patterns = factory.CreateMessagePatterns();
            IMessagePattern pattern = factory.CreateMessagePattern();
            pattern.Type = MessageType.Prompt;
            pattern.Message = stMessage;
            pattern.Result = answer;
            patterns.Add(pattern);
            return patterns.Save();
        }

        [Fact]
        public void AnInstalledMessageHandlerAnswersTheExpectedPromptAndReportsOneThatNeverCame()
        {
            ITestRunner2 runner = Runner();
            var args = new TestCaseArguments();
            IMessageService original = SystemInstances.Engine.MessageService;

            runner.Execute(Step("InstallMessageHandler").Set("Identifier", "h1").Set("Messages", ExpectPrompt("Overwrite *?", PromptResult.Yes))
                .Set("OtherMessages", "Ignore"), args, args, null);
            Assert.Equal(PromptResult.Yes, SystemInstances.Engine.MessageService.Prompt("Overwrite a.txt?", PromptChoice.YesNo, PromptResult.No));
            runner.Execute(Step("UninstallAndCheckMessageHandler").Set("Identifier", "h1"), args, args, null);
            Assert.Same(original, SystemInstances.Engine.MessageService);

            runner.Execute(Step("InstallMessageHandler").Set("Identifier", "h2").Set("Messages", ExpectPrompt("Delete *?", PromptResult.Yes))
                .Set("OtherMessages", "Ignore"), args, args, null);
            Assert.Throws<TestFailedException>(() => runner.Execute(Step("UninstallAndCheckMessageHandler").Set("Identifier", "h2"), args, args, null));
            Assert.Same(original, SystemInstances.Engine.MessageService);
        }

        [Fact]
        public void DelayAndTimerStepsMeasureAndLogTheTime()
        {
            ITestRunner2 runner = Runner();
            var args = new TestCaseArguments();
            var context = new Context();
            string log = Path.Combine(Path.GetTempPath(), "timer-" + Guid.NewGuid().ToString("N") + ".log");
            try
            {
                var watch = Stopwatch.StartNew();
                runner.Execute(Step("StartTimer").Set("TimerName", "t1"), args, args, context);
                runner.Execute(Step("Delay").Set("DelayTime", "50"), args, args, context);
                runner.Execute(Step("StopTimer").Set("TimerName", "t1").Set("LogFile", log), args, args, context);
                Assert.True(watch.ElapsedMilliseconds >= 50);
                Assert.Contains("t1", File.ReadAllText(log));
                Assert.Throws<TestFailedException>(() => runner.Execute(Step("StopTimer").Set("TimerName", "t1"), args, args, context));
            }
            finally
            {
                File.Delete(log);
            }
        }

        [Fact]
        public void ExecuteExternalCommandChecksTheExitCodeAndOutput()
        {
            ITestRunner2 runner = Runner();
            var args = new TestCaseArguments(new TestCaseArgument("out", null));
            runner.Execute(Step("ExecuteExternalCommand").Set("Command", "/bin/sh").Set("Arguments", "-c \"echo hello; exit 3\"")
                .Set("WaitForExit", "5000").Set("IgnoreExitTimeout", "false").Set("ExitCode", "3").Set("StdOutVar", "out"), args, args, new Context());
            Assert.Equal("hello", ((string)args.Find("out").Value).Trim());
            Assert.Throws<TestFailedException>(() => runner.Execute(Step("ExecuteExternalCommand").Set("Command", "/bin/sh")
                .Set("Arguments", "-c \"exit 1\"").Set("WaitForExit", "5000").Set("IgnoreExitTimeout", "false").Set("ExitCode", "0"), args, args, new Context()));
        }

        [Fact]
        public void AnExternalCommandThatCannotStartLeavesTheCurrentDirectoryAsItWas()
        {
            var args = new TestCaseArguments();
            string before = Directory.GetCurrentDirectory();
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cwd-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                Assert.ThrowsAny<Exception>(() => Runner().Execute(Step("ExecuteExternalCommand").Set("Command", "no-such-command-" + Guid.NewGuid().ToString("N"))
                    .Set("WorkingDirectory", dir).Set("WaitForExit", "5000").Set("IgnoreExitTimeout", "false"), args, args, new Context()));
                Assert.Equal(before, Directory.GetCurrentDirectory());
            }
            finally
            {
                Directory.SetCurrentDirectory(before);
                Directory.Delete(dir);
            }
        }

        [Fact]
        public void ACommandEnteredAfterSwitchingFromReuseToOnlyStartIsSaved()
        {
            TestAction step = Step("ExecuteExternalCommand").Set("CheckPrevious", "true").Set("ProcessInVariable", "p").Set("IgnoreExitTimeout", "false");
            ITestCaseConfiguratorPage page = Assert.Single(((ITestCaseConfigurator)Runner()).CreateConfigPages(step));
            page.Reload();
            ((CheckBox)page.Control.Controls.Find("_cmdOnlyStartCheckBox", true).Single()).Checked = true;
            page.Control.Controls.Find("_cmdExecutableTextBox", true).Single().Text = "/bin/true";

            page.SaveAndValidate(out _, out _);

            Assert.Equal("/bin/true", step.Configuration["Command"]?.Value);
        }

        /// <summary>The driver is the configurator of its steps (as the test editor finds it); their pages lay out their controls from their resources.</summary>
        [Theory]
        [InlineData("StartTimer")]
        [InlineData("StopTimer")]
        [InlineData("PromptUser")]
        [InlineData("FindMessage")]
        [InlineData("UninstallAndCheckMessageHandler")]
        [InlineData("FilterRegularExpression")]
        [InlineData("ExecuteExternalCommand")]
        public void ThePagesOfAStepShowEveryControlWithItsTextInsideThePageAndOverNoOther(string stVerb)
        {
            var problems = new List<string>();
            foreach (ITestCaseConfiguratorPage page in ((ITestCaseConfigurator)Runner()).CreateConfigPages(Step(stVerb)))
            {
                page.Reload();
                using (var form = new Form { ClientSize = page.Control.Size })
                {
                    form.Controls.Add(page.Control);
                    form.PerformLayout();
                    form.Controls.Remove(page.Control);
                    Check(page.Control, problems);
                }
            }
            Assert.Empty(problems);
        }

        static void Check(Control parent, List<string> problems)
        {
            // The error provider's icon windows are no controls of the page.
            var controls = parent.Controls.Cast<Control>().Where(c => c.GetType().IsPublic && c.Visible).ToList();
            foreach (Control c in controls)
            {
                if (c.Width <= 0 || c.Height <= 0 || !parent.ClientRectangle.Contains(c.Bounds))
                    problems.Add(c.Name + " " + c.Bounds + " is not inside " + parent.Name + " " + parent.ClientRectangle);
                if ((c is ButtonBase || c is GroupBox || c is Label) && string.IsNullOrEmpty(c.Text))
                    problems.Add(c.Name + " has no text");
                problems.AddRange(controls.Where(o => o != c && o.Bounds.IntersectsWith(c.Bounds)).Select(o => c.Name + " lies over " + o.Name));
                if (c is GroupBox || c is Panel || c is UserControl)
                    Check(c, problems);
            }
        }

        class Context : IExecutionContext, IScopeObjects, IReportHelper
        {
            readonly Dictionary<string, object> _objects = new Dictionary<string, object>();

            public bool IsCalibration => false;
            public IScopeObjects ScopeObjects => this;
            public IReportHelper ReportHelper => this;

            public ITesteeVersionInformations2 TesteeVersions => null;
            public bool AddResultInformation(string stInformation, Scope scope = Scope.Execution) => true;
            public void AddFile(string stFilePath, out string stInternalName) => throw new NotSupportedException();
            public Stream CreateFile(string stBaseName, out string stInternalName) => throw new NotSupportedException();

            public void Add(string stName, object state, Scope scope) => _objects[scope + stName] = state;
            public bool Contains(string stName, Scope scope) => _objects.ContainsKey(scope + stName);
            public object Get(string stName, Scope scope) => _objects[scope + stName];
            public void Remove(string stName, Scope scope) => _objects.Remove(scope + stName);
        }
    }
}
