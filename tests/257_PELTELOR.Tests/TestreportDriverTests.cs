using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TestDriverTestreport.Tests
{
    public class TestreportDriverTests
    {
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        /// <summary>The runner as the test manager finds it (host started): a plug-in type implementing ITestRunner2, by its name.</summary>
        static ITestRunner2 Runner()
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == "TestManager.Testreport");
        }

        static TestAction Step(string stVerb) => new TestAction(stVerb, "TestManager.Testreport", stVerb);

        [Fact]
        public void AddVersionInformationRecordsTheTesteeVersionWithArgumentsFilledIn()
        {
            var report = new Report();
            var args = new TestCaseArguments(new TestCaseArgument("build", "3.5.17"));

            Runner().Execute(Step("AddVersionInformation").Set("Name", "Firmware").Set("Version", "V{build}"), args, args, report);

            var version = report.TesteeVersions.Single();
            Assert.Equal("Firmware", version.TesteeName);
            Assert.Equal("V3.5.17", version.VersionInfo);
        }

        [Fact]
        public void AddResultInformationAndAddFileGoToTheReport()
        {
            var report = new Report();
            var args = new TestCaseArguments(new TestCaseArgument("name", null));
            string path = Path.GetTempFileName();
            try
            {
                Runner().Execute(Step("AddResultInformation").Set("SelectedScope", "TestCase").Set("Severity", "Warning")
                    .Set("Information", "slow start"), args, args, report);
                Runner().Execute(Step("AddFile").Set("FileName", path).Set("OutputVariable", "name"), args, args, report);
            }
            finally
            {
                File.Delete(path);
            }

            Assert.Equal(Tuple.Create("slow start", Scope.TestCase), report.Results.Single());
            Assert.Equal("file0", args.Find("name").Value);
        }

        [Fact]
        public void AddResultInformationFailsWhenTheReportRefusesIt()
        {
            var report = new Report { Refuse = true };
            var args = new TestCaseArguments();
            Assert.Throws<TestFailedException>(() => Runner().Execute(Step("AddResultInformation").Set("SelectedScope", "TestRun")
                .Set("Severity", "Error").Set("Information", "x"), args, args, report));
        }

        // Fix: the pages' layouts (.resx) were empty; the pages of a step (the runner is the driver's configurator) show
        // every control with its text inside the page and over no other.
        [Theory]
        [InlineData("AddVersionInformation")]
        [InlineData("AddLibraryVersionInformation")]
        [InlineData("AddRuntimeVersionInformation")]
        [InlineData("AddResultInformation")]
        public void ThePagesOfAStepShowEveryControlWithItsTextInsideThePageAndOverNoOther(string stVerb)
        {
            var problems = new List<string>();
            foreach (var page in ((PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfigurator)Runner()).CreateConfigPages(Step(stVerb)))
            {
                page.Reload();
                using (var form = new System.Windows.Forms.Form { ClientSize = page.Control.Size })
                {
                    form.Controls.Add(page.Control);
                    form.Show();
                    CheckLayout(page.Control, problems);
                }
            }
            Assert.Empty(problems);
        }

        internal static void CheckLayout(System.Windows.Forms.Control parent, List<string> problems)
        {
            // The error provider's icon windows are no controls of the page.
            var controls = parent.Controls.Cast<System.Windows.Forms.Control>().Where(c => c.GetType().IsPublic).ToList();
            foreach (var c in controls)
            {
                if (c.Width <= 0 || c.Height <= 0 || !parent.ClientRectangle.Contains(c.Bounds))
                    problems.Add(c.Name + " " + c.Bounds + " is not inside " + parent.Name + " " + parent.ClientRectangle);
                if ((c is System.Windows.Forms.ButtonBase || c is System.Windows.Forms.GroupBox || c is System.Windows.Forms.Label) && c.Text == "")
                    problems.Add(c.Name + " has no text");
                problems.AddRange(controls.Where(o => o != c && o.Bounds.IntersectsWith(c.Bounds)).Select(o => c.Name + " lies over " + o.Name));
                if (c is System.Windows.Forms.GroupBox || c is System.Windows.Forms.Panel || c is System.Windows.Forms.UserControl)
                    CheckLayout(c, problems);
            }
        }

        /// <summary>The test manager's report of the running test (a host service).</summary>
        class Report : IExecutionContext, IReportHelper
        {
            public readonly List<Tuple<string, Scope>> Results = new List<Tuple<string, Scope>>();
            public bool Refuse;
            readonly Versions _versions = new Versions();

            public bool IsCalibration => false;
            public IScopeObjects ScopeObjects => null;
            public IReportHelper ReportHelper => this;
            public ITesteeVersionInformations2 TesteeVersions => _versions;

            public bool AddResultInformation(string stInformation, Scope scope = Scope.Execution)
            {
                if (Refuse)
                    return false;
                Results.Add(Tuple.Create(stInformation, scope));
                return true;
            }

            readonly List<string> _files = new List<string>();

            public void AddFile(string stFilePath, out string stInternalName)
            {
                stInternalName = File.Exists(stFilePath) ? "file" + _files.Count : null;
                if (stInternalName != null)
                    _files.Add(stFilePath);
            }

            public Stream CreateFile(string stBaseName, out string stInternalName) => throw new NotSupportedException();
        }

        class Versions : List<ITesteeVersionInformation>, ITesteeVersionInformations2
        {
            public ITesteeVersionInformation Add(string stTesteeName, string stVersionInfo)
            {
                var version = new Version { TesteeName = stTesteeName, VersionInfo = stVersionInfo };
                Add(version);
                return version;
            }

            public void Remove(string stTesteeName) => RemoveAll(v => v.TesteeName == stTesteeName);
            void ITesteeVersionInformations.Remove(ITesteeVersionInformation versioninfo) => Remove(versioninfo);
            public bool Contains(string stTesteeName) => this.Any(v => v.TesteeName == stTesteeName);
            public ITesteeVersionInformation[] this[string stTesteeName] => this.Where(v => v.TesteeName == stTesteeName).ToArray();
        }

        class Version : ITesteeVersionInformation
        {
            public string TesteeName { get; set; }
            public string VersionInfo { get; set; }
            public bool IsUnsaved => true;
        }
    }
}
