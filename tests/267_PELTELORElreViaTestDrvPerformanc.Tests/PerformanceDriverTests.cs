using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using Xunit;

namespace TestDrvPerformance.Tests
{
    /// <summary>
    /// The driver is optional: it works only when the host's test driver activator signs its plug-in guid.
    /// This build's host has no activator (licensing always refuses), so the test manager finds the runner
    /// but it offers no verbs and refuses to run.
    /// </summary>
    public class PerformanceDriverTests
    {
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        static ITestRunner Runner()
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner>(g))
                .Single(r => r.Name == "ElreVia.Performance");
        }

        static void AssertRefused(string stVerb)
        {
            ITestRunner runner = Runner();
            var step = new TestAction(stVerb, "ElreVia.Performance", stVerb).Set("TimerName", "t1");
            Assert.Empty(runner.Verbs);
            var ex = Assert.Throws<TestPreconditionsException>(() => runner.Execute(step, new TestCaseArguments(), new TestCaseArguments()));
            Assert.Equal("TestDriver is not enabled.", ex.Message);
        }

        [Fact]
        public void TheTestCaseEditorFindsTheConfiguratorButGetsNoPagesWithoutTheActivator()
        {
            _ = s_host.Value;
            ITestCaseConfigurator configurator = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestCaseConfigurator).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestCaseConfigurator>(g))
                .Single(c => c.Name == "ElreVia.Performance");

            Assert.Empty(configurator.CreateConfigPages(new TestAction("StartTimer", "ElreVia.Performance", "StartTimer")));
        }

        [Fact]
        public void TimerVerbsAreRefusedWithoutTheActivator()
        {
            AssertRefused("StartTimer");
        }

        [Fact]
        public void PerformanceCounterVerbsAreRefusedWithoutTheActivator()
        {
            AssertRefused("StartLogPerformanceCounter");
        }
    }
}
