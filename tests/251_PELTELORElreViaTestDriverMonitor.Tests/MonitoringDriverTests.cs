using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using Xunit;
using StandInLanguageModelManager = PELTELOR.ElreVia.StandIn.LanguageModelManager;
using StandInOnlineManager = PELTELOR.ElreVia.StandIn.OnlineManager;

namespace TestDriverMonitor.Tests
{
    /// <summary>
    /// The driver runs against the host's online layer: a compiled application "PLC.App" with its variables, logged in
    /// on a controller the test sets up.
    /// </summary>
    public class MonitoringDriverTests
    {
        /// <summary>The host's command that unforces all values of the active application, as a controller of the test answers it.</summary>
        [TypeGuid("{6B1E3F0C-5D2A-4C8E-9B7F-251A0C0FFEE1}")]
        public class UnforceActiveApplicationCommand : ICommand
        {
            internal static int s_nCalls;

            public Guid Category => Guid.Empty;
            public string Name => "Unforce all values";
            public string Description => Name;
            public string ToolTipText => Name;
            public Icon SmallIcon => null;
            public Icon LargeIcon => null;
            public string[] BatchCommand => new[] { "online", "unforceactiveapplication" };
            public string[] CreateBatchArguments() => new string[0];
            public void AddedToUI() { }
            public void RemovedFromUI() { }
            public void ExecuteBatch(string[] arguments) => s_nCalls++;
        }

        static readonly Lazy<bool> s_host = new Lazy<bool>(() =>
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".project"), true);
            return true;
        });

        /// <summary>A compiled and logged-in application "PLC.App" with the INT variable GVL.nCounter = 5.</summary>
        static OnlineApplication LoggedInApplication(string stName)
        {
            _ = s_host.Value;
            Guid gdApp = Guid.NewGuid();
            var lmm = (StandInLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            lmm.AddCompiledApplication(gdApp, stName).SetVariable("GVL.nCounter", TypeClass.INT, (short)5);
            var app = new OnlineApplication(gdApp, Guid.NewGuid(), null);
            ((StandInOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>()).AttachApplication(app);
            SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication = gdApp;
            return app;
        }

        static ITestRunner2 Runner()
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == "TestManager.Monitoring");
        }

        static TestAction Step(string stVerb) => new TestAction(stVerb, "TestManager.Monitoring", stVerb);

        [Fact]
        public void TheTestCaseEditorGetsThePageOfAStep()
        {
            _ = s_host.Value;
            ITestCaseConfigurator configurator = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestCaseConfigurator).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestCaseConfigurator>(g))
                .Single(c => c.Name == "TestManager.Monitoring");

            Assert.Equal("CompareVariableListPage", configurator.CreateConfigPages(Step("CompareVariableList")).Single().GetType().Name);
        }

        [Theory]
        [InlineData("CompareVariable")]
        [InlineData("CheckIncrement")]
        public void ThePageOfAStepShowsEveryControlWithItsTextInsideThePageAndOverNoOther(string stVerb)
        {
            _ = s_host.Value;
            ITestCaseConfigurator configurator = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestCaseConfigurator).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestCaseConfigurator>(g))
                .Single(c => c.Name == "TestManager.Monitoring");
            ITestCaseConfiguratorPage page = configurator.CreateConfigPages(Step(stVerb)).Single();
            page.Reload();

            var problems = new List<string>();
            using (var form = new Form { ClientSize = page.Control.Size })
            {
                form.Controls.Add(page.Control);
                form.PerformLayout();
                // Checked without the form (which is never shown): Visible then tells the controls that the page hides.
                form.Controls.Remove(page.Control);
                Check(page.Control, problems);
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
                if ((c is ButtonBase || c is GroupBox) && string.IsNullOrEmpty(c.Text))
                    problems.Add(c.Name + " has no text");
                problems.AddRange(controls.Where(o => o != c && o.Bounds.IntersectsWith(c.Bounds)).Select(o => c.Name + " lies over " + o.Name));
                if (c is GroupBox || c is Panel || c is UserControl)
                    Check(c, problems);
            }
        }

        [Fact]
        public void WrittenAndForcedValuesAreReadBackUnforceRestoresAndUnforceActiveApplicationRunsTheHostCommand()
        {
            LoggedInApplication("PLC.App1");
            var args = new TestCaseArguments(new TestCaseArgument("value", "42"), new TestCaseArgument("result", null));
            TestAction read = Step("ReadVariable").Set("SReadVariable", "PLC.App1.GVL.nCounter").Set("SReadOutput", "result");

            Runner().Execute(Step("WriteVariable").Set("WriteVariable", "PLC.App1.GVL.nCounter").Set("WriteValue", "{value}"), args, args, null);
            Runner().Execute(read, args, args, null);
            Assert.Equal(42L, args.Find("result").Value);

            Runner().Execute(Step("ForceVariable").Set("ForceVariable", "PLC.App1.GVL.nCounter").Set("ForceMode", "force").Set("ForceValue", "7"), args, args, null);
            Runner().Execute(read, args, args, null);
            Assert.Equal(7L, args.Find("result").Value);

            Runner().Execute(Step("ForceVariable").Set("ForceVariable", "PLC.App1.GVL.nCounter").Set("ForceMode", "unforceandrestore"), args, args, null);
            Runner().Execute(read, args, args, null);
            Assert.Equal(42L, args.Find("result").Value);

            Runner().Execute(Step("UnforceActiveApplication"), args, args, null);
            Assert.Equal(1, UnforceActiveApplicationCommand.s_nCalls);
        }

        [Fact]
        public void CompareVariablePassesOnTheCurrentValueAndFailsOnAnother()
        {
            LoggedInApplication("PLC.App2");
            var args = new TestCaseArguments();

            Runner().Execute(Step("CompareVariable").Set("CompareVariable", "PLC.App2.GVL.nCounter").Set("CompareType", "=").Set("CompareValue", "5").Set("CompareTimeout", "100"), args, args, null);
            Assert.Throws<TestFailedException>(() =>
                Runner().Execute(Step("CompareVariable").Set("CompareVariable", "PLC.App2.GVL.nCounter").Set("CompareType", "=").Set("CompareValue", "6").Set("CompareTimeout", "100"), args, args, null));
        }
    }
}
