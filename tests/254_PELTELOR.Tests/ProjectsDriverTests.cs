using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;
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
    }
}
