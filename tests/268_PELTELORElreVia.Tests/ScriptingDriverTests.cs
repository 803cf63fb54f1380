using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TestDrvScripting.Tests
{
    public class ScriptingDriverTests
    {
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        /// <summary>
        /// The driver is optional: it works only when the host's test driver activator signs its plug-in guid. This
        /// build's host has no activator (licensing always refuses), so the test manager finds the runner but it offers
        /// no verbs and refuses to run.
        /// </summary>
        [Fact]
        public void ExecuteIronPythonScriptIsRefusedWithoutTheActivator()
        {
            _ = s_host.Value;
            ITestRunner2 runner = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == "ElreVia.Scripting");
            var step = new TestAction("script", "ElreVia.Scripting", "ExecuteIronPythonScript").Set("Command", "x = 1");
            Assert.Empty(runner.Verbs);
            var ex = Assert.Throws<TestPreconditionsException>(() => runner.Execute(step, new TestCaseArguments(), new TestCaseArguments(), null));
            Assert.Equal("TestDriver is not enabled.", ex.Message);
        }

        /// <summary>The script driver gives scripts 'testhelper' when an executor of the host's engine loads the drivers.</summary>
        [Fact]
        public void TesthelperWrapsAScriptCallableAsAManagedDelegate()
        {
            _ = s_host.Value;
            IScriptExecutor2 executor = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IScriptEngine2>().CreateScriptExecutor(null);
            executor.LoadDrivers(driver => true);

            executor.ExecuteSource("from System import EventHandler\ngot = []\nact = testhelper.wrap.Overloads[EventHandler](lambda sender, e: got.append(sender))");
            executor.ScriptScope.GetVariable<EventHandler>("act")("hi", EventArgs.Empty);

            Assert.Equal(new object[] { "hi" }, executor.ScriptScope.GetVariable<IList<object>>("got"));
        }
    }
}
