using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TMLibman.Tests
{
    /// <summary>
    /// The driver is optional: it works only when the host's test driver activator signs its plug-in guid.
    /// This build's host has no activator (licensing always refuses), so the test manager finds the runner and
    /// the configurator but they offer no verbs or pages and refuse to run.
    /// </summary>
    public class LibrariesDriverTests
    {
        const string DRIVER = "ElreVia.Libraries";

        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        static T Find<T>(Func<T, string> name)
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<T>(g))
                .Single(r => name(r) == DRIVER);
        }

        static void AssertRefused(string stVerb)
        {
            ITestRunner runner = Find<ITestRunner>(r => r.Name);
            var step = new TestAction(stVerb, DRIVER, stVerb).Set("LibManPath", "App.Library Manager");
            Assert.Empty(runner.Verbs);
            var ex = Assert.Throws<TestPreconditionsException>(() => runner.Execute(step, new TestCaseArguments(), new TestCaseArguments()));
            Assert.Equal("TestDriver is not enabled.", ex.Message);
        }

        [Fact]
        public void LibraryVerbsAreRefusedWithoutTheActivator()
        {
            AssertRefused("InstallLibrary");
        }

        [Fact]
        public void LibraryPropertyVerbsAreRefusedWithoutTheActivator()
        {
            AssertRefused("SetNamespace");
        }

        [Fact]
        public void LibraryCheckVerbsAreRefusedWithoutTheActivator()
        {
            AssertRefused("IsLibraryInstalled");
        }

        [Fact]
        public void ConfiguratorOffersNoPagesWithoutTheActivator()
        {
            ITestCaseConfigurator configurator = Find<ITestCaseConfigurator>(c => c.Name);
            Assert.Empty(configurator.CreateConfigPages(new TestAction("AddLibrary", DRIVER, "AddLibrary")));
        }
    }
}
