using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TestDriverLibraries.Tests
{
    /// <summary>
    /// The driver works on the host's library repositories (the managed library manager of part 146) and on the
    /// project's library manager object. The test manager finds the runner and runs its verbs: installing a library
    /// puts it into the program's system repository (its folder given by the settings file beside the program).
    /// </summary>
    public class LibrariesDriverTests
    {
        const string DRIVER = "TestManager.Libraries";

        static readonly Guid MANAGED_LIBRARY_MANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
        static readonly Guid PROJECT_INFO_OBJECT = new Guid("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}");
        static readonly Guid PROJECT_INFO_OBJECT_GUID = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        static readonly Guid VERSION = new Guid("{78562ae7-5a2e-4542-9033-c5c093009235}");

        /// <summary>The folder of this run: the system repository is in it (settings file beside the program).</summary>
        static readonly Lazy<string> s_host = new Lazy<string>(() =>
        {
            string stRoot = Path.Combine(Path.GetTempPath(), "LibrariesDriverTests." + Guid.NewGuid().ToString("N"));
            string stSettings = Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");
            Directory.CreateDirectory(stSettings);
            File.WriteAllText(Path.Combine(stSettings, "RepositoryLocations.ini"),
                "[Default]\nManaged Libraries=" + Path.Combine(stRoot, "Managed Libraries") + "\nLibrary Documentation=" + Path.Combine(stRoot, "LibDoc") + "\n");
            ComponentManager.Singleton.CreateSystemInstances(null);
            return stRoot;
        });

        static ITestRunner2 Runner()
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == DRIVER);
        }

        static string Run(TestAction step)
        {
            var args = new TestCaseArguments();
            return Assert.Throws<TestPreconditionsException>(() => Runner().Execute(step, args, args, null)).Message;
        }

        /// <summary>A library file (a project with its project information) saved in the folder of this run.</summary>
        static string MakeLibrary(string stTitle, string stVersion, string stCompany)
        {
            string stPath = Path.Combine(s_host.Value, "Sources", stTitle + stVersion + ".library");
            Directory.CreateDirectory(Path.GetDirectoryName(stPath));
            IProject project = SystemInstances.Engine.Projects.CreateProject(stPath, false);
            var info = ComponentManager.Singleton.CreateInstance<IProjectInfoObject>(PROJECT_INFO_OBJECT);
            info.PutValue("Title", stTitle);
            info.PutValue("Company", stCompany);
            var version = ComponentManager.Singleton.CreateInstance<IVersion>(VERSION);
            version.FromString(stVersion);
            info.PutValue("Version", version);
            SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, PROJECT_INFO_OBJECT_GUID, info, "Project Information", -1);
            project.Save();
            project.Close();
            return stPath;
        }

        [Fact]
        public void InstallLibrary_PutsTheLibraryIntoTheSystemRepository()
        {
            _ = s_host.Value;
            string stFile = MakeLibrary("DriverLib", "1.2.0.0", "Acme");

            var runner = Runner();
            var args = new TestCaseArguments();
            runner.Execute(new TestAction("install", DRIVER, "InstallLibrary").Set("PathToLibrary", stFile).Set("Repository", "System"), args, args, null);

            var manager = ComponentManager.Singleton.CreateInstance<IManagedLibraryManager>(MANAGED_LIBRARY_MANAGER);
            IManagedLibrary library = manager.FindLibrary("DriverLib, 1.2.0.0 (Acme)", out IManagedLibraryRepository repository);
            Assert.NotNull(library);
            Assert.Equal("System", repository.Name);
            Assert.StartsWith(Path.Combine(s_host.Value, "Managed Libraries"), manager.GetFilePath(library));
        }

        /// <summary>The driver gives the test editor one page per step; on the add-library page each field sits right of its label.</summary>
        [Fact]
        public void EachStepGetsItsPage_TheFieldsRightOfTheirLabels()
        {
            var configurator = (ITestCaseConfigurator)Runner();
            Control[] pages = new[] { "AddLibrary", "RemoveLibrary", "InstallLibrary", "UninstallLibrary" }
                .Select(stVerb => configurator.CreateConfigPages(new TestAction(stVerb, DRIVER, stVerb)).Single().Control).ToArray();

            Control Find(string stName) => pages[0].Controls.Find(stName, true).Single();
            foreach (var (stLabel, stField, stText) in new[] { ("_namespaceLabel", "_namespaceTextBox", "Namespace"),
                ("_defaultResolutionLabel", "_defaultResolutionTextBox", "Default resolution"), ("_repositoryLabel", "RepositoryControl", "Repository") })
            {
                Control label = Find(stLabel), field = Find(stField);
                Assert.Equal(stText, label.Text);
                Assert.True(label.Right <= field.Left && label.Top < field.Bottom && field.Top < label.Bottom, stLabel + " " + label.Bounds + ", " + stField + " " + field.Bounds);
            }
        }

        [Fact]
        public void AddLibraryNeedsAPrimaryProject()
        {
            Runner();
            Assert.Null(SystemInstances.Engine.Projects.PrimaryProject);
            Assert.Equal("No primary project.",
                Run(new TestAction("add", DRIVER, "AddLibrary").Set("LibraryName", "Standard").Set("Version", "3.5.0.0")
                    .Set("Company", "System").Set("LibManPath", "Library Manager").Set("HideReference", "false")
                    .Set("PublishAllIECSymbols", "false")));
        }
    }
}
