using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestDriverShared.TestReport;
using PELTELOR.ElreVia.TestDrvTestReport;
using PELTELOR.ElreVia.TestDrvTestReport.ConfigPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TestDrvTestReport.Tests
{
    /// <summary>
    /// The report driver's executors run behind the test driver activator, which this build's host lacks: the test
    /// manager finds the runner but it offers nothing and refuses. The shared report helper (also 257's) and the rules of
    /// the actions' settings are tested on their own.
    /// </summary>
    public class TestReportDriverTests
    {
        static readonly Lazy<bool> s_host = new Lazy<bool>(() =>
        {
            ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            ComponentManager.Singleton.CreateSystemInstances(null);
            return true;
        });

        static ITestDataAccess Data(TestAction step) => new TestDataAccess { TestAction = step };

        [Fact]
        public void VersionActionsAreRefusedWithoutTheActivator()
        {
            _ = s_host.Value;
            ITestRunner2 runner = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == "ElreVia.TestReport");
            var step = new TestAction("Firmware", "ElreVia.TestReport", "AddVersionInformation").Set("Name", "Firmware").Set("Version", "1.0");

            Assert.Empty(runner.Verbs);
            Assert.Empty(((ITestCaseConfigurator)runner).CreateConfigPages(step));
            var ex = Assert.Throws<TestPreconditionsException>(() => runner.Execute(step, new TestCaseArguments(), new TestCaseArguments(), null));
            Assert.Equal("TestDriver is not enabled.", ex.Message);
        }

        /// <summary>The add-on file lies one folder above the program's common folder.</summary>
        static string AddOnFile => Path.Combine(Path.GetDirectoryName(ComponentManager.Singleton.CommonFolder), Helper.APADDON_FILE);

        [Fact]
        public void InstalledVersionsAreReadFromTheActiveAddOnsSdk()
        {
            File.WriteAllText(AddOnFile, "{\"sdk\":{\"version\":\"3.5\",\"platform\":\"x64\",\"build\":\"17\",\"build_type\":\"SP\"}}");
            try
            {
                Assert.Equal("Installed versions: <ul><li><i>ELREVIA V3.5 x64 SP17 (Apaddon) </i></li></ul>", Helper.GetInstalledVersions());
            }
            finally
            {
                File.Delete(AddOnFile);
            }
        }

        [Fact]
        public void AMissingOrCorruptAddOnFileIsReportedWithItsPath()
        {
            Assert.False(Helper.TryGetVersionFromAppaddon(out _, out string stMissing));
            Assert.Equal("The add-on file " + AddOnFile + " was not found.", stMissing);

            File.WriteAllText(AddOnFile, "{\"sdk\":");
            try
            {
                Assert.False(Helper.TryGetVersionFromAppaddon(out string stVersions, out string stCorrupt));
                Assert.Null(stVersions);
                Assert.StartsWith("The version file " + AddOnFile + " is corrupt: ", stCorrupt);
            }
            finally
            {
                File.Delete(AddOnFile);
            }
        }

        [Fact]
        public void PlugInsAreListedByAnUnanchoredFilterOnTheirTitle()
        {
            _ = s_host.Value;
            string stList = Helper.GetPlugInsAsHtmlList("69_PELT");
            Assert.StartsWith("Plug-ins matching '69_PELT':", stList);
            Assert.Contains("<dt>269_PELTELOR</dt>", stList);
            Assert.DoesNotContain("<dt>270_", stList);
            Assert.Throws<ArgumentException>(() => Helper.CreateMatcher("(unclosed"));
        }

        [Fact]
        public void AVersionNeedsANameAndAVersionWithArgumentsFilledIn()
        {
            _ = s_host.Value;
            var model = new AddVersionInformationModel();
            model.Load(Data(new TestAction("V", "ElreVia.TestReport", "AddVersionInformation").Set("Name", "{testee}")), new TestCaseArguments(new TestCaseArgument("testee", "Firmware")));
            Assert.Equal("Firmware", model.Name);
            Assert.Equal("The version is empty.", model.Validate());
            model.Name = "";
            Assert.Equal("The name is empty.", model.Validate());
        }

        [Fact]
        public void DeviceAndLibraryListsNeedAPathAndANonNegativeDepth()
        {
            var model = new AddLibraryVersionInformationModel();
            model.Load(Data(new TestAction("L", "ElreVia.TestReport", "AddLibraryVersionInformation").Set("Depth", "-1").Set("Flatten", "true")), null);
            Assert.Equal("The path is empty.", model.Validate());
            model.Path = "Device.Plc Logic.Application.Library Manager";
            Assert.Equal("The search depth cannot be negative.", model.Validate());
            Assert.True(model.Flatten);
            Assert.Equal("No filter", model.RegExPrettyPrinted);
        }

        [Fact]
        public void ReportEntriesAreEscaped()
        {
            Assert.Equal("<dt>a&lt;b</dt><dd></dd>", Common.DefinitionList("a<b", (object)null));
            Assert.Equal("<li><i>V3 x64 SP (Setup) </i></li>", Helper.FormatELREVIAVersion("V3", "x64", "", "SP", "Setup"));
        }

        [Fact]
        public void APatternWithArgumentsIsFormattedThenEscaped()
        {
            Assert.Equal("<dt>Node</dt><dd>7 [a&lt;b]</dd>", Common.DefinitionList("Node", "{0} [{1}]", 7, "a<b"));
            Assert.Equal("<dt>Project</dt><dd>Demo</dd>", Common.DefinitionList("Project", "Demo"));
        }
    }
}
