using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace LogMsgStorage.Tests
{
    /// <summary>
    /// The drivers are optional: they work only when the host's test driver activator signs their plug-in guid.
    /// This build's host has no activator (licensing always refuses), so the test manager finds both runners
    /// but they offer no verbs and refuse to run.
    /// </summary>
    public class LogMsgStorageDriverTests
    {
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        static ITestRunner2 Runner(string stName)
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == stName);
        }

        static void AssertRefused(string stRunner, string stVerb)
        {
            ITestRunner2 runner = Runner(stRunner);
            var step = new TestAction(stVerb, stRunner, stVerb);
            Assert.Empty(runner.Verbs);
            Assert.Empty(((ITestCaseConfigurator)runner).CreateConfigPages(step));
            var ex = Assert.Throws<TestPreconditionsException>(() => runner.Execute(step, new TestCaseArguments(), new TestCaseArguments(), null));
            Assert.Equal("TestDriver is not enabled.", ex.Message);
        }

        [Fact]
        public void LogFindMsgIsRefusedWithoutTheActivator()
        {
            AssertRefused("ElreVia.Log", "FindMsg");
        }

        [Fact]
        public void MsgStorageVerbsAreRefusedWithoutTheActivator()
        {
            AssertRefused("ElreVia.MsgStorage", "StoreMsgs");
        }
    }
}
