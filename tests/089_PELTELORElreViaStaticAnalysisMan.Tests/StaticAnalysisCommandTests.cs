using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

namespace PELTELOR.ElreVia.StaticAnalysisManager.Tests
{
    /// <summary>
    /// The stand-in licensing refuses every licence, so the tests begin behind 089's licence gate:
    /// the commands are listed in the main window, but hidden, disabled and refused when run.
    /// </summary>
    public class StaticAnalysisCommandTests
    {
        static readonly string[] RUN = { "staticanalysis", "run" };
        static readonly string[] METRICS = { "staticanalysis", "standardmetrics" };

        static IEngine StartWithProject()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IEngine engine = SystemInstances.Engine;
            if (engine.Projects.PrimaryProject == null)
                engine.Projects.CreateProject("/tmp/089test.project", true);
            return engine;
        }

        [Fact]
        public void MainWindow_ListsTheCommandsInTheStaticAnalysisMenu()
        {
            StartWithProject();

            var frame = ComponentManager.Singleton.CreateInstance<IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
            using (Form form = frame.Form)
            {
                ToolStripMenuItem menu = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "Static Analysis");

                Assert.Equal(new[] { "Run Static Analysis", "View Standard Metrics" }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            }
        }

        [Fact]
        public void ActivateMessageView_BringsTheMessageListOfTheWindowToTheFront()
        {
            IEngine engine = StartWithProject();
            var frame = ComponentManager.Singleton.CreateInstance<IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
            engine.Frame = frame;
            try
            {
                // As the analysis does when it has run: the message view (under the host's message view factory) is activated.
                typeof(RunStaticAnalysisCommand).Assembly.GetType("PELTELOR.ElreVia.StaticAnalysisManager.CommandHelper").GetMethod("ActivateMessageView").Invoke(null, null);

                IView view = Assert.Single(frame.GetViews(new Guid("{0EABD42C-7E07-400b-A13F-644ED86551BC}")));
                Assert.Same(view, frame.ActiveView);
                Assert.Same(frame.Form, ((Control)view).FindForm());
            }
            finally
            {
                engine.Frame = null;
                frame.Form.Dispose();
            }
        }

        [Fact]
        public void RunStaticAnalysis_WithoutLicence_IsHiddenDisabledAndRefused()
        {
            IEngine engine = StartWithProject();
            var command = (IStandardCommand)engine.CommandManager.GetBatchCommand(RUN);

            // Without the gate, a project being open makes it visible, and an argument is refused with an exception.
            Assert.False(command.IsVisible(false));
            Assert.False(command.Enabled);
            command.ExecuteBatch(new[] { "unexpected" });
        }

        [Fact]
        public void ViewStandardMetrics_WithoutLicence_IsHiddenDisabledAndRefused()
        {
            IEngine engine = StartWithProject();
            var command = (IStandardCommand)engine.CommandManager.GetBatchCommand(METRICS);
            engine.Frame = null;

            // Without the gate, running it with no main window would throw BatchInteractiveException.
            Assert.False(command.IsVisible(false));
            Assert.False(command.Enabled);
            command.ExecuteBatch(new string[0]);
        }
    }
}
