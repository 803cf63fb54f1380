using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using SubversionIntegration.Tests;
using Xunit;

namespace TestDriverSvn.Tests
{
    /// <summary>The test driver "TestManager.SVN" as the test manager runs it, on the primary project and a repository of the test's own.</summary>
    public class SvnDriverTests
    {
        static ITestRunner2 Runner()
        {
            SvnHost.NewFolder();
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == "TestManager.SVN");
        }

        static TestAction Step(string stVerb) => new TestAction(stVerb, "TestManager.SVN", stVerb);

        static ISvnIntegration Svn => ComponentManager.Singleton.GetSystemInstance<ISvnIntegration>();

        /// <summary>A project of notes A and B imported to a new repository; its URL.</summary>
        static Uri ImportedProject(string stPath = "trunk/Demo")
        {
            Uri url = new Uri(SvnHost.NewRepository(), stPath);
            IProject project = SvnHost.NewProject(SvnHost.NewFolder(), "Imported", "A", "B");
            Svn.ProjectServices.ImportProject(project.Handle, url, "import", null);
            return url;
        }

        /// <summary>The driver checks the URL out as the primary project.</summary>
        static int CheckOut(ITestRunner2 runner, Uri url, TestCaseArguments args)
        {
            runner.Execute(Step("Checkout").Set("RepositoryUrl", "{url}").Set("Revision", "HEAD").Set("LocalProjectPath", SvnHost.NewFolder())
                .Set("LocalProjectName", "Checked").Set("AsLibrary", "false"), args.With("url", url.AbsoluteUri), args, null);
            return SystemInstances.Engine.Projects.PrimaryProject.Handle;
        }

        [Fact]
        public void CheckoutChangeCheckCommitAndReportTheRevision()
        {
            ITestRunner2 runner = Runner();
            var args = new TestCaseArguments(new TestCaseArgument("url", null), new TestCaseArgument("urlOut", null), new TestCaseArgument("summaryOut", null));
            Uri url = ImportedProject();
            int nHandle = CheckOut(runner, url, args);
            Assert.Equal("B", SvnHost.Text(nHandle, "B"));

            SvnHost.SetText(nHandle, "A", "changed");
            var report = new Report();
            TestAction check = Step("CheckForLocalChanges").Set("CheckNoModifications", "true").Set("CheckSingleRevision", "true")
                .Set("CheckForCleanState", "true").Set("CheckListModifications", "ModifiedTree");
            var failure = Assert.Throws<TestFailedException>(() => runner.Execute(check, args, args, report));
            Assert.Contains("1 modifications", failure.Message);
            Assert.Contains(SvnHost.Find(nHandle, "A").ToString(), report.Results.Single());

            runner.Execute(Step("CommitAllChanges").Set("CommitMessage", "").Set("CommitUpdateAfter", "true"), args, args, report);
            runner.Execute(check, args, args, report);

            runner.Execute(Step("ReportRevisionInformation").Set("AddInfoToHeader", "true").Set("AddInfoUrlToVariable", "urlOut").Set("AddInfoSummaryToVariable", "summaryOut"), args, args, report);
            Assert.Equal(url.AbsoluteUri, args.Find("urlOut").Value);
            Assert.Equal("2", args.Find("summaryOut").Value);
            Assert.Equal("VCS: Checked.project", report.TesteeVersions.Single().TesteeName);
            Assert.Equal("Automatic commit by the test manager (user " + Environment.UserName + ")", Svn.RemoteServices.GetLog(url, null, 1, false, null).Single().LogMessage);
        }

        [Fact]
        public void CheckForUpdatesSeesACommitOfAnotherWorkingCopyThatUpdateToHeadBrings()
        {
            ITestRunner2 runner = Runner();
            var args = new TestCaseArguments(new TestCaseArgument("url", null), new TestCaseArgument("incoming", null));
            Uri url = ImportedProject();
            int nHandle = CheckOut(runner, url, args);
            int nOther = Svn.ProjectServices.CheckoutProject(url, null, SvnHost.NewFolder(), "Other", false, false, null);
            SvnHost.SetText(nOther, "B", "theirs");
            Svn.ProjectServices.Commit(new[] { Svn.CommonServices.CreateObjectId(nOther, Guid.Empty) }, "theirs", false, false, null, null);

            runner.Execute(Step("CheckForUpdates").Set("CheckForUpdatesMode", "OutputBooleanToVariable").Set("CheckForUpdatesOutputVariable", "incoming"), args, args, new Report());
            Assert.Equal(true, args.Find("incoming").Value);
            Assert.Throws<TestFailedException>(() => runner.Execute(Step("CheckForUpdates").Set("CheckForUpdatesMode", "RequireCurrent"), args, args, new Report()));

            runner.Execute(Step("UpdateToHeadRevision"), args, args, null);
            Assert.Equal("theirs", SvnHost.Text(nHandle, "B"));
            runner.Execute(Step("CheckForUpdates").Set("CheckForUpdatesMode", "RequireCurrent"), args, args, new Report());
        }

        [Fact]
        public void SwitchToABranchAndDisconnect()
        {
            ITestRunner2 runner = Runner();
            var args = new TestCaseArguments(new TestCaseArgument("url", null));
            Uri url = ImportedProject();
            int nHandle = CheckOut(runner, url, args);
            Uri branch = new Uri(url.AbsoluteUri.Replace("trunk/Demo", "branch"));
            Svn.ProjectServices.Copy(nHandle, branch, "branch", null);
            SvnHost.AddNote(nHandle, "OnTrunk", "t");
            Svn.ProjectServices.Commit(new[] { Svn.CommonServices.CreateObjectId(nHandle, Guid.Empty) }, "trunk only", false, false, null, null);

            runner.Execute(Step("Switch").Set("RepositoryUrl", branch.AbsoluteUri).Set("Revision", "HEAD"), args, args, null);
            Assert.False(SystemInstances.ObjectMgr.GetAllObjects(nHandle, "OnTrunk").Any());
            Assert.Equal(branch, ((ISvnProjectServices2)Svn.ProjectServices).GetInfo(Svn.CommonServices.CreateObjectId(nHandle, Guid.Empty), null).First().Url);

            runner.Execute(Step("Disconnect"), args, args, null);
            Assert.Null(Svn.ProjectServices.GetWcRootDir(nHandle));
            Assert.Equal("B", SvnHost.Text(nHandle, "B"));
        }

        [Fact]
        public void TheConfigurationOfACheckoutIsCheckedBeforeItRuns()
        {
            var configurator = (ITestActionConfigurationValidator)Runner();
            Assert.Empty(configurator.ValidateConfiguration(Step("Checkout").Set("RepositoryUrl", "{url}").Set("Revision", "12")
                .Set("LocalProjectPath", Path.GetTempPath()).Set("LocalProjectName", "P.project").Set("AsLibrary", "autodetect")));

            var messages = configurator.ValidateConfiguration(Step("Checkout").Set("RepositoryUrl", "no url").Set("Revision", "yesterday")
                .Set("LocalProjectPath", "relative").Set("LocalProjectName", "sub/P.project").Set("AsLibrary", "maybe")).ToList();
            Assert.Equal(new[] { "RepositoryUrl", "Revision", "LocalProjectPath", "LocalProjectName", "AsLibrary" },
                messages.Cast<PELTELOR.ElreVia.TestManager.IConfigurationMessage>().Select(m => m.Name).ToArray());
        }

        [Fact]
        public void AListingOfModificationsThatIsNoneOfTheKnownOnesIsRefused()
        {
            var configurator = (ITestActionConfigurationValidator)Runner();
            TestAction check = Step("CheckForLocalChanges").Set("CheckNoModifications", "true").Set("CheckSingleRevision", "false")
                .Set("CheckForCleanState", "false").Set("CheckListModifications", "Everything");
            Assert.Single(configurator.ValidateConfiguration(check));
        }

        [Fact]
        public void TheCheckoutPageKeepsAutodetectAndTheRevisionOfTheAction()
        {
            var configurator = (ITestCaseConfigurator)Runner();
            TestAction checkout = Step("Checkout").Set("RepositoryUrl", "file:///tmp/r/p").Set("Revision", "7").Set("AsLibrary", "autodetect");
            var page = (ITestCaseConfiguratorPage2)configurator.CreateConfigPages(checkout).Single();
            page.Reload();
            page.Save();
            Assert.Equal("autodetect", checkout.Configuration["AsLibrary"].Value);
            Assert.Equal("7", checkout.Configuration["Revision"].Value);
        }

        /// <summary>The test manager's report of the running test (a host service).</summary>
        class Report : IExecutionContext, IReportHelper
        {
            public readonly List<string> Results = new List<string>();
            readonly Versions _versions = new Versions();

            public bool IsCalibration => false;
            public IScopeObjects ScopeObjects => null;
            public IReportHelper ReportHelper => this;
            public ITesteeVersionInformations2 TesteeVersions => _versions;

            public bool AddResultInformation(string stInformation, Scope scope = Scope.Execution)
            {
                Results.Add(stInformation);
                return true;
            }

            public void AddFile(string stFilePath, out string stInternalName) => throw new NotSupportedException();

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

    static class ArgumentsExtensions
    {
        /// <summary>Sets the value of the argument and gives the arguments back.</summary>
        internal static TestCaseArguments With(this TestCaseArguments args, string stName, object value)
        {
            args.Find(stName).Value = value;
            return args;
        }
    }
}
