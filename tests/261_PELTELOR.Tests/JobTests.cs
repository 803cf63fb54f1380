using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using Xunit;
using static TestDriverDeviceObject.Tests.Host;

namespace TestDriverDeviceObject.Tests
{
    /// <summary>One test per job of part 261.</summary>
    public class JobTests
    {
        /// <summary>The device test executors: the test manager finds their runner, which offers nothing here and refuses to run.</summary>
        [Fact]
        public void TheDeviceObjectDriverIsFoundButRefusesWithoutATestDriverActivator()
        {
            _ = Project;
            ITestRunner2 runner = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == DRIVER);

            Assert.Empty(runner.Verbs);
            Assert.Empty(((ITestCaseConfigurator)runner).CreateConfigPages(Step("AddDevice")));
            var args = new TestCaseArguments();
            Assert.Equal("TestDriver is not enabled.", Assert.Throws<TestPreconditionsException>(() =>
                runner.Execute(AddStep("Dev", "add"), args, args, new Context())).Message);
            Assert.Empty(ObjectMgr.GetAllObjects(Project, "Dev"));
        }

        /// <summary>
        /// The shared communication helper: a device below another is not reached directly; a device at the top is looked for
        /// through its gateway, which cannot scan (the host has no gateway service).
        /// </summary>
        [Fact]
        public void UpdateDeviceCommunicationGoesThroughTheSharedHelperToTheDevicesGateway()
        {
            IMetaObject plc = AddDevice(), module = AddDevice(AddDevice().Name);
            string stDriver = OnlineMgr.GetGatewayDrivers().Single().DriverGuid.ToString();
            Run(Step("ConfigureGateway").Set("GatewayName", "GW-Job").Set("DriverGuid", stDriver).Set("AutoCreate", "true"));

            Assert.Equal($"Device '{module.Name}' does not allow direct communication.", Assert.Throws<TestFailedException>(() =>
                Run(Step("UpdateDeviceCommunication").Set("DeviceName", module.Name).Set("GatewayName", "GW-Job").Set("TargetName", "PLC1"))).Message);
            Assert.Equal("Error scanning for devices.", Assert.Throws<TestFailedException>(() =>
                Run(Step("UpdateDeviceCommunication").Set("DeviceName", plc.Name).Set("GatewayName", "GW-Job").Set("TargetName", "PLC1"))).Message);
        }
    }
}
