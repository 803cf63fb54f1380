using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TMMonitoring;
using System.Windows.Forms;
using Xunit;

namespace TMMonitoring.Tests
{
    /// <summary>
    /// The driver is optional: it works only when the host's test driver activator signs its plug-in guid.
    /// This build's host has no activator (licensing always refuses), so the test manager finds the runner
    /// but it offers no verbs and refuses to run.
    /// </summary>
    public class MonitoringDriverTests
    {
        const string RUNNER = "ElreVia.Monitoring";
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        static void AssertRefused(string stVerb)
        {
            _ = s_host.Value;
            ITestRunner2 runner = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == RUNNER);
            var step = new TestAction(stVerb, RUNNER, stVerb);
            Assert.Empty(runner.Verbs);
            var ex = Assert.Throws<TestPreconditionsException>(() => runner.Execute(step, new TestCaseArguments(), new TestCaseArguments(), null));
            Assert.Equal("TestDriver is not enabled.", ex.Message);
        }

        [Fact]
        public void TheTestCaseEditorFindsTheConfiguratorButGetsNoPagesWithoutTheActivator()
        {
            _ = s_host.Value;
            ITestCaseConfigurator configurator = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestCaseConfigurator).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestCaseConfigurator>(g))
                .Single(c => c.Name == RUNNER);

            Assert.Empty(configurator.CreateConfigPages(new TestAction("WriteVariable", RUNNER, "WriteVariable")));
        }

        // The check-increment page keeps the wrap bounds |increment| + 1 apart; at the top of the unsigned range the upper
        // bound is pinned at the maximum and the lower one moves down.
        [Fact]
        public void ALowerBoundAtTheTopOfTheRangePinsTheUpperBound()
        {
            _ = s_host.Value;
            var page = new CheckIncrement(new TestAction("CheckIncrement", RUNNER, "CheckIncrement"));
            var lower = (NumericUpDown)page.Controls.Find("_lowerBoundNumeric", true)[0];
            var upper = (NumericUpDown)page.Controls.Find("_upperBoundNumeric", true)[0];
            lower.Value = ulong.MaxValue - 1;
            Assert.Equal(ulong.MaxValue, upper.Value);
            Assert.Equal(ulong.MaxValue - 2, lower.Value);
        }

        class NoConnectors : System.Collections.ArrayList, PELTELOR.ElreVia.DeviceObject.IConnectorCollection
        {
            public new PELTELOR.ElreVia.DeviceObject.IConnector this[int nIndex] => (PELTELOR.ElreVia.DeviceObject.IConnector)base[nIndex];
        }

        /// <summary>Fix: the third column of the connector table shows the interface names but carried the role header.</summary>
        [Fact]
        public void TheConnectorTableHeadsItsThirdColumnWithTheInterface()
        {
            var model = (PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel)Activator.CreateInstance(
                typeof(PELTELOR.ElreVia.TMMonitoring.Dialogs.SelectConnectorDlg).Assembly.GetType("PELTELOR.ElreVia.TMMonitoring.Dialogs.TreeModel"), new NoConnectors());
            Assert.Equal(new[] { "Connector ID", "Connector role", "Interface" }, Enumerable.Range(0, model.ColumnCount).Select(model.GetColumnName));
        }

        [Fact]
        public void WriteVariableIsRefusedWithoutTheActivator()
        {
            AssertRefused("WriteVariable");
        }

        [Fact]
        public void CompareVariableIsRefusedWithoutTheActivator()
        {
            AssertRefused("CompareVariable");
        }

        [Fact]
        public void ApplicationStateIsRefusedWithoutTheActivator()
        {
            AssertRefused("ApplicationState");
        }
    }
}
