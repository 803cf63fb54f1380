using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TestDriverProjects.Tests
{
    public class ProjectsDriverTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "tdprojects-" + Guid.NewGuid().ToString("N"));

        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        public ProjectsDriverTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Directory.Delete(_dir, true);
        }

        /// <summary>The runner as the test manager finds it (host started): a plug-in type implementing ITestRunner2, by its name.</summary>
        static ITestRunner2 Runner()
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == "TestManager.Projects");
        }

        static TestAction Step(string stVerb) => new TestAction(stVerb, "TestManager.Projects", stVerb);

        [Fact]
        public void ProjectActionsSaveAsCloseAndLoadTheProject()
        {
            ITestRunner2 runner = Runner();
            var args = new TestCaseArguments(new TestCaseArgument("dir", _dir));
            SystemInstances.Engine.Projects.CreateProject(Path.Combine(_dir, "first.project"), true);
            string target = Path.Combine(_dir, "second.project");

            runner.Execute(Step("SaveProject").Set("ProjectSaveAs", "true").Set("PathToProject", "{dir}/second.project"), args, args, null);
            Assert.True(File.Exists(target));
            Assert.Equal(target, SystemInstances.Engine.Projects.PrimaryProject.Path);

            var ex = Assert.Throws<TestFailedException>(() =>
                runner.Execute(Step("SaveProject").Set("ProjectSaveAs", "true").Set("PathToProject", target), args, args, null));
            Assert.Contains(target, ex.Message);

            runner.Execute(Step("CloseProject"), args, args, null);
            Assert.Null(SystemInstances.Engine.Projects.PrimaryProject);

            runner.Execute(Step("LoadProject").Set("PathToProject", target).Set("UpdateStorageFormate", "false")
                .Set("UpdateCompilerVersion", "false").Set("UpdateLibraryVerions", "false").Set("UpdateVisualisationProfile", "false")
                .Set("FailOnMissingLibraries", "true").Set("OtherMessageBoxes", "ReportAnError"), args, args, null);
            Assert.Equal(target, SystemInstances.Engine.Projects.PrimaryProject.Path);
        }

        /// <summary>The step creates the host's project information object by the guid the driver injects it by.</summary>
        [Fact]
        public void SetProjectInformationCreatesTheProjectInformation()
        {
            ITestRunner2 runner = Runner();
            var args = new TestCaseArguments();
            int nProject = SystemInstances.Engine.Projects.CreateProject(Path.Combine(_dir, "info.project"), true).Handle;

            runner.Execute(Step("SetProjectInformation").Set("Company", "Acme"), args, args, null);
            var info = (PELTELOR.ElreVia.ProjectInfoObject.IProjectInfoObject)SystemInstances.ObjectMgr
                .GetObjectToRead(nProject, new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}")).Object;
            Assert.Equal("Acme", info.GetValue("Company"));
        }

        [Fact]
        public void CleanActionsRunTheHostsBuildCommands()
        {
            ITestRunner2 runner = Runner();
            var args = new TestCaseArguments();
            Assert.Throws<TestPreconditionsException>(() => runner.Execute(Step("CleanAll"), args, args, null));

            SystemInstances.Engine.Projects.CreateProject(Path.Combine(_dir, "clean.project"), true);
            RecordingCommand.Runs.Clear();
            runner.Execute(Step("CleanAll"), args, args, null);
            runner.Execute(Step("CleanActiveApplication"), args, args, null);
            Assert.Equal(new[] { "project cleanall --force", "project cleanactiveapp --force" }, RecordingCommand.Runs);
        }

        /// <summary>The driver's pages of a step (as the test editor gets them) lay out their controls from their resources.</summary>
        [Theory]
        [InlineData("LoadProject")]
        [InlineData("SaveProject")]
        [InlineData("CloseProject")]
        [InlineData("SetActiveApplication")]
        [InlineData("CreateOfflineBootProject")]
        [InlineData("ExtractProjectArchive")]
        public void ThePagesOfAStepShowEveryControlWithItsTextInsideThePageAndOverNoOther(string stVerb)
        {
            _ = s_host.Value;
            ITestCaseConfigurator configurator = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestCaseConfigurator).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestCaseConfigurator>(g))
                .Single(c => c.Name == "TestManager.Projects");
            var problems = new List<string>();
            foreach (ITestCaseConfiguratorPage page in configurator.CreateConfigPages(Step(stVerb)))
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
    }
}
