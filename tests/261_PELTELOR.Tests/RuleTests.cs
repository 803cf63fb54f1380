using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestDriverDeviceObject;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;
using static TestDriverDeviceObject.Tests.Host;
using TestDriverDevices.Tests;

namespace TestDriverDeviceObject.Tests
{
    /// <summary>The rules the executors and their models rest on, and the ways they fail.</summary>
    public class RuleTests
    {
        static string[] ChildNames(IMetaObject parent) => ObjectMgr.GetMetaObjectStub(Project, parent.ObjectGuid).SubObjectGuids
            .Select(g => ObjectMgr.GetMetaObjectStub(Project, g).Name).ToArray();

        [Fact]
        public void AddDeviceInsertsBeforeTheNamedChildAndUpdateDeviceTakesTheNewestVersion()
        {
            IMetaObject parent = AddDevice();
            Run(AddStep("A", "add", parent.Name));
            Run(AddStep("B", "add", parent.Name));

            Run(AddStep("X", "insertAt", parent.Name).Set("InsertPos", "B"));
            Run(Step("UpdateDevice").Set("DeviceName", "X").Set("DeviceID", "TD-1").Set("DeviceType", "16#1000").Set("NewestVersion", "true"));

            Assert.Equal(new[] { "A", "X", "B" }, ChildNames(parent));
            Guid x = ObjectMgr.GetAllObjects(Project, new[] { parent.Name, "X" }).Single();
            Assert.Equal("2.0.0.0", ((IDeviceObject)ObjectMgr.GetObjectToRead(Project, x).Object).DeviceIdentification.Version);
        }

        [Fact]
        public void AddDeviceRefusesAPositionWithoutParentAMissingChildAndAnUnknownType()
        {
            IMetaObject parent = AddDevice();

            Assert.Equal("The configuration of the step is not valid.",
                Assert.Throws<TestFailedException>(() => Run(AddStep("Z", "insertAt").Set("InsertPos", "A"))).Message);
            Assert.Equal("Child device 'Missing' not found.",
                Assert.Throws<TestFailedException>(() => Run(AddStep("Z", "insertAt", parent.Name).Set("InsertPos", "Missing"))).Message);
            Assert.Equal("No device description of this device type, id, version and module was found.",
                Assert.Throws<TestFailedException>(() => Run(AddStep("Z", "add").Set("DeviceType", "4097"))).Message);
            Assert.Empty(ObjectMgr.GetAllObjects(Project, "Z"));
        }

        [Fact]
        public void ConfigureGatewayNeedsANameAndValuesOfTheParametersTypesAndDeleteGatewayRemovesThemAll()
        {
            string stDriver = OnlineMgr.GetGatewayDrivers().Single().DriverGuid.ToString();
            TestAction Configure(string stName, string stPort) => Step("ConfigureGateway").Set("GatewayName", stName).Set("DriverGuid", stDriver)
                .Set("AutoCreate", "true").Set("Param_1", (int)ParamType.UI2 + ";Port;" + stPort);

            Assert.Equal("GatewayName", Assert.Throws<MissingTestActionConfigurationEntryException>(() => Run(Configure("", "1217"))).ExpectedEntry);
            Assert.Equal("Could not parse parameter value for parameter 1", Assert.Throws<TestFailedException>(() => Run(Configure("G1", "port"))).Message);
            Run(Configure("G1", "1218"));
            Assert.Equal((ushort)1218, OnlineMgr.GetGateway("G1").DriverParameters[1]);

            Run(Step("DeleteGateway").Set("RemoveAllGateways", "true"));
            Assert.Empty(OnlineMgr.GetGateways());
        }

        [Fact]
        public void AScanFindsEachExpectedDeviceOnceAndAMatchAlsoRefusesDevicesNotExpected()
        {
            var gateway = new ScanningGateway(("PLC1", "0001"), ("PLC2", "0002"));
            var handler = new ScanNetworkHandler(gateway);
            handler.Scan();

            handler.CheckDontExist(new List<ScanItem> { new ScanItem { Name = "PLC3" } });
            Assert.Equal("<p>Device ('plc1',[]) not found.</p>\r\n", Assert.Throws<TestFailedException>(() =>
                handler.CheckExist(new List<ScanItem> { new ScanItem { Name = "plc1" }, new ScanItem { Name = "plc1" } })).Message.Replace(Environment.NewLine, "\r\n"));
            Assert.Equal("<p>Response from unexpected device ('PLC2',[0002]).</p>\r\n", Assert.Throws<TestFailedException>(() =>
                handler.CheckMatch(new List<ScanItem>())).Message.Replace(Environment.NewLine, "\r\n"));
            Assert.False(gateway.IsConnected);
        }

        [Fact]
        public void ScanNetworkNeedsAConfiguredGatewayThatCanScan()
        {
            string stDriver = OnlineMgr.GetGatewayDrivers().Single().DriverGuid.ToString();
            Run(Step("ConfigureGateway").Set("GatewayName", "G-Scan").Set("DriverGuid", stDriver).Set("AutoCreate", "true"));

            Assert.Equal("No configuration for gateway 'G-None' found.",
                Assert.Throws<TestFailedException>(() => Run(Step("ScanNetwork").Set("GatewayName", "G-None").Set("ScanMode", "Exist"))).Message);
            Assert.StartsWith("Networkscan failed: ",
                Assert.Throws<TestFailedException>(() => Run(Step("ScanNetwork").Set("GatewayName", "G-Scan").Set("ScanMode", "Exist"))).Message);
        }

        [Fact]
        public void ExecuteShellCommandHandsOnTheRegexMatchAndNeedsAPositiveTimeout()
        {
            IMetaObject device = AddDevice();
            OnlineMgr.AttachOnlineDevice(device.ObjectGuid, new Controller { Answers = { ["uptime"] = "up 17 days" } });
            TestAction Shell(string stTimeout) => Step("ExecuteShellCommand").Set("DeviceName", device.Name).Set("ShellCommand", "uptime")
                .Set("Timeout", stTimeout).Set("RegexCompare", "true").Set("IgnoreResult", "false").Set("ExpectedResult", @"up (\d+)").Set("OutputVar", "out");

            TestCaseArguments outputs = Run(Shell("200"), null, new TestCaseArgument("out", null));

            Assert.Equal("17", ((Match)outputs.Find("out").Value).Groups[1].Value);
            Assert.Equal("Timeout has an invalid value(0ms)!", Assert.Throws<TestPreconditionsException>(() => Run(Shell("0"))).Message);
        }

        [Fact]
        public void StepsThatNeedTheControllerRefuseOnADeviceWithoutOne()
        {
            IMetaObject device = AddDevice();
            ((IDeviceObject)device.Object).DeviceParameterSet.AddParameter(3000, "Load", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:INT");

            Assert.Equal("Could not create a watch for the object at 'Load'.", Assert.Throws<TestFailedException>(() =>
                Run(Step("WriteOnlineParameter").Set("DevicePath", device.Name).Set("IsDeviceParameter", "true").Set("ParamID", "3000").Set("Value", "5"))).Message);
            Assert.Equal("Device or connector 'NoSuchDevice' not found!", Assert.Throws<TestPreconditionsException>(() =>
                Run(Step("AcknowledgeDiagMessages").Set("DeviceName", "NoSuchDevice"))).Message);
        }

        [Fact]
        public void CredentialsCountOnlyOnceStoredAndTheirScopeIsDefaultOrDeviceInAnyCase()
        {
            var data = new TestConfigData(Step("UpdateDeviceCommunication"));
            Assert.False(data.LoadDeviceCredentialsConfig(data.data.Action, false).IsInitialized);

            data.data.UpdateBool("UseCredentials", true);
            data.data.UpdateString("LoginCredentialsScope", "DEVICE");
            DeviceCredentialsModel credentials = data.LoadDeviceCredentialsConfig(data.data.Action, false);
            Assert.True(credentials.IsInitialized);
            Assert.True(credentials.IsSpecific);

            credentials.LoginCredentialsScope = "Project";
            Assert.Throws<TestActionConfigurationEntryException>(() => credentials.IsSpecific);
            Assert.Equal("Please enter a username", credentials["LoginUsername"]);
        }

        [Fact]
        public void AStoredAddStepKeepsOnlyThePositionOfItsModeAndNoVersionWhenTheNewestIsAsked()
        {
            TestAction step = Step("AddDevice");
            var data = new TestConfigData(step);
            data.Save(new AddDeviceModel { DeviceName = "D", Mode = AddMode.Plug, InsertPos = "B", PlugPosText = "2", DeviceVersion = "1.0", NewestVersion = true });

            Assert.False(step.Configuration.Contains("InsertPos"));
            Assert.False(step.Configuration.Contains("Version"));
            var loaded = new AddDeviceModel();
            data.Load(loaded);
            Assert.Equal(AddMode.Plug, loaded.Mode);
            Assert.Equal("2", loaded.PlugPosText);

            step.Configuration["AddDeviceMode"].Value = "append";
            Assert.Throws<TestActionConfigurationEntryException>(() => data.Load(loaded));
        }

        [Fact]
        public void ADeviceIdentificationAppliedToTheUpdateModelReportsOneTypeChange()
        {
            var model = new UpdateDeviceModel { ModuleID = "M1" };
            int nChanges = 0;
            model.TypeChanged += () => nChanges++;

            model.ApplyDeviceIdentification(new Identification { Type = 4096, Id = "TD-1", Version = "2.0.0.0" });

            Assert.Equal(1, nChanges);
            Assert.Equal(4096, model.DeviceType);
            Assert.Equal(string.Empty, model.ModuleID);
            Assert.Equal(string.Empty, model["DeviceTypeText"]);
        }

        [Fact]
        public void TheCertificateIsOnlyAcceptedWhenAskedForAndThenNeedsATargetName()
        {
            Assert.Equal(CertificateHandling.HandlingMode.AcceptWithNextConnect, new CertificateHandling(3).Mode);
            Assert.Equal(CertificateHandling.HandlingMode.DontAcceptAutomatically, new CertificateHandling(7).Mode);

            CertificateHandling.HandleCertificate("NoSuchDevice", "", new CertificateHandling(0), new Context());
            Assert.Equal("No target name provided for certificate handling.", Assert.Throws<TestFailedException>(() =>
                CertificateHandling.HandleCertificate("NoSuchDevice", "", new CertificateHandling(2), new Context())).Message);
        }

        class Identification : IDeviceIdentification
        {
            public int Type { get; set; }
            public string Id { get; set; }
            public string Version { get; set; }
        }

        /// <summary>A gateway whose network scan finds the given targets at once.</summary>
        class ScanningGateway : IGateway
        {
            readonly (string Name, string Address)[] _targets;
            internal ScanningGateway(params (string, string)[] targets) { _targets = targets; }

            public string Name => "Scanner";
            public Guid GatewayGuid { get; } = Guid.NewGuid();
            public Guid DriverGuid { get; set; }
            public IGatewayParams Params => null;
            public IGatewayParams DriverParameters { get; set; }
            public IGatewayDriver Driver => null;
            public GatewayFlags Flags => GatewayFlags.None;
            public bool IsConnected { get; private set; }
            public void Connect() => IsConnected = true;
            public void Disconnect() => IsConnected = false;

            public IAsyncResult BeginEnumDevices(EnumDevicesCallback enumCallback, AsyncCallback finishedCallback, object asyncState)
            {
                var done = new Done(asyncState);
                foreach (var target in _targets)
                    enumCallback(new Target { Name = target.Name, Address = new Address(target.Address) }, done);
                return done;
            }

            public void EndEnumDevices(IAsyncResult asyncResult) { }

            class Target : ITargetDescription
            {
                public string Name { get; set; }
                public IDeviceAddress Address { get; set; }
            }

            class Address : IDeviceAddress
            {
                readonly string _text;
                internal Address(string text) { _text = text; }
                public override string ToString() => _text;
            }

            class Done : IAsyncResult
            {
                internal Done(object state) { AsyncState = state; }
                public object AsyncState { get; }
                public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
                public bool CompletedSynchronously => true;
                public bool IsCompleted => true;
            }
        }
    }
}
