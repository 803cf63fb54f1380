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
