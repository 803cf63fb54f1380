using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TestDriverLibraries.Tests
{
    /// <summary>
    /// The driver works on the host's library repositories (the managed library manager, a host service) and on
    /// the project's library manager object. This build's host has no library repository service, so the test
    /// manager finds the runner and runs its verbs, and they stop with the driver's precondition message.
    /// </summary>
    public class LibrariesDriverTests
    {
        const string DRIVER = "TestManager.Libraries";

        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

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

        [Fact]
        public void InstallLibraryNeedsTheLibraryRepositoryService()
        {
            string stFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".library");
            File.WriteAllText(stFile, "");
            try
            {
                Assert.Equal("No managed library manager installed.",
                    Run(new TestAction("install", DRIVER, "InstallLibrary").Set("PathToLibrary", stFile)));
            }
            finally
            {
                File.Delete(stFile);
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
