using System;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;
using static TestDriverDevices.Tests.Host;

namespace TestDriverDevices.Tests
{
    /// <summary>The rules the driver's steps rest on, and the ways they fail.</summary>
    public class RuleTests
    {
        static TestAction AddStep(string stName, string stMode, string stParent = "") => Step("AddDevice").Set("DeviceName", stName)
            .Set("AddDeviceMode", stMode).Set("DeviceParent", stParent).Set("DeviceID", "TD-1").Set("DeviceType", "4096").Set("Version", "1.0.0.0");

        static string[] ChildNames(IMetaObject parent) => ObjectMgr.GetMetaObjectStub(Project, parent.ObjectGuid).SubObjectGuids
            .Select(g => ObjectMgr.GetMetaObjectStub(Project, g).Name).ToArray();

        [Fact]
        public void AddDeviceInsertsBeforeTheNamedChildAndTakesTheVersionAsked()
        {
            IMetaObject parent = AddDevice();
            Run(AddStep("A", "add", parent.Name));
            Run(AddStep("B", "add", parent.Name));

            Run(AddStep("X", "insertAt", parent.Name).Set("InsertPos", "B"));

            Assert.Equal(new[] { "A", "X", "B" }, ChildNames(parent));
            Assert.Equal("1.0.0.0", ((IDeviceObject)ObjectMgr.GetObjectToRead(Project, ObjectMgr.GetAllObjects(Project, new[] { parent.Name, "X" })[0]).Object).DeviceIdentification.Version);
            Assert.Equal("Child device 'Missing' not found.",
                Assert.Throws<TestFailedException>(() => Run(AddStep("Y", "insertAt", parent.Name).Set("InsertPos", "Missing"))).Message);
        }

        [Fact]
        public void AddDeviceRefusesAnUnknownModeAPositionWithoutParentAndADeviceTheRepositoryLacks()
        {
            Assert.Equal("AddDeviceMode", Assert.Throws<TestActionConfigurationEntryException>(() => Run(AddStep("Z", "append"))).ConfigurationEntry);
            Assert.Equal("An empty device path is only allowed for adding a device.",
                Assert.Throws<TestFailedException>(() => Run(AddStep("Z", "insertAt").Set("InsertPos", "A"))).Message);
            Assert.Contains("Version 9.9",
                Assert.Throws<TestFailedException>(() => Run(AddStep("Z", "add").Set("Version", "9.9"))).Message);
            Assert.Empty(ObjectMgr.GetAllObjects(Project, "Z"));
        }

        [Fact]
        public void UpdateDeviceFailsForAPathWithoutDevice()
        {
            Assert.Equal("Device 'NoSuchDevice' does not exist.", Assert.Throws<TestFailedException>(() =>
                Run(Step("UpdateDevice").Set("DevicePath", "NoSuchDevice").Set("DeviceID", "TD-1").Set("DeviceType", "4096").Set("NewestVersion", "true"))).Message);
        }

        [Fact]
        public void ConfigureGatewayChecksTheDriverTheGatewayAndEachValueBeforeChangingAnything()
        {
            string stDriver = OnlineMgr.GetGatewayDrivers().Single().DriverGuid.ToString();
            TestAction Configure(string stGateway, string stGuid, bool bCreate, string stPort)
                => Step("ConfigureGateway").Set("GatewayName", stGateway).Set("DriverGuid", stGuid).Set("AutoCreate", bCreate ? "true" : "false")
                    .Set("Param_1", (int)ParamType.PT_UINT16 + ";Port;" + stPort);

            Assert.Equal("Invalid GUID 'tcp'.", Assert.Throws<TestFailedException>(() => Run(Configure("G1", "tcp", true, "1"))).Message);
            Assert.Equal("No gateway with the given name exists.", Assert.Throws<TestFailedException>(() => Run(Configure("G1", stDriver, false, "1"))).Message);
            Assert.Equal("Gateway driver not found.", Assert.Throws<TestFailedException>(() => Run(Configure("G1", Guid.NewGuid().ToString(), true, "1"))).Message);
            Assert.Equal("Could not parse the value of parameter 1",
                Assert.Throws<TestFailedException>(() => Run(Configure("G1", stDriver, true, "port"))).Message);
            Assert.Null(OnlineMgr.GetGateway("G1"));
        }

        [Fact]
        public void DeleteGatewayNamesTheGatewayItCouldNotDeleteAndRemoveAllRemovesEveryOne()
        {
            string stDriver = OnlineMgr.GetGatewayDrivers().Single().DriverGuid.ToString();
            Run(Step("ConfigureGateway").Set("GatewayName", "G2").Set("DriverGuid", stDriver).Set("AutoCreate", "true"));

            Assert.StartsWith("Failed to delete gateway 'NoSuchGateway': ", Assert.Throws<TestFailedException>(() =>
                Run(Step("DeleteGateway").Set("RemoveAllGateways", "false").Set("GatewayName", "NoSuchGateway"))).Message);
            Run(Step("DeleteGateway").Set("RemoveAllGateways", "true"));
            Assert.Empty(OnlineMgr.GetGateways());
        }

        [Fact]
        public void SetCommunicationPathNeedsATargetAndFailsWhenTheGatewayCannotScan()
        {
            IMetaObject device = AddDevice();
            string stDriver = OnlineMgr.GetGatewayDrivers().Single().DriverGuid.ToString();
            Run(Step("ConfigureGateway").Set("GatewayName", "G3").Set("DriverGuid", stDriver).Set("AutoCreate", "true"));
            TestAction SetPath() => Step("SetCommunicationPath").Set("DeviceName", device.Name).Set("GatewayName", "G3").Set("LocalPlc", "false");

            Assert.Throws<TestPreconditionsException>(() => Run(SetPath()));
            Assert.Equal("Error scanning for devices.", Assert.Throws<TestFailedException>(() => Run(SetPath().Set("TargetName", "PLC1"))).Message);
        }

        [Fact]
        public void DefaultCredentialsAnswerEveryDeviceButThoseWithTheirOwnUntilAllAreCleared()
        {
            IMetaObject device = AddDevice(), other = AddDevice();
            var context = new Context();
            Run(Step("ProvideLoginPassword").Set("LoginCredentialsScope", "default").Set("LoginUsername", "anyone").Set("LoginPassword", ""), context);
            Run(Step("ProvideLoginPassword").Set("LoginCredentialsScope", "Device").Set("DevicePath", device.Name)
                .Set("LoginUsername", "owner").Set("LoginPassword", "pw"), context);
            ITemporaryLoginCredentialsContext credentials = OnlineMgr.TemporaryLoginCredentialsContexts.First();
            string User(IMetaObject d) { var q = new JobTests.DeviceQuery(d); return credentials.QueryForCredentials(this, q) ? q.Credentials.Username : null; }

            Assert.Equal("owner", User(device));
            Assert.Equal("anyone", User(other));

            Run(Step("ClearLoginPassword").Set("LoginCredentialsScope", "All"), context);
            Assert.Null(User(device));
            Assert.Null(User(other));
        }

        [Fact]
        public void CredentialStepsRefuseAWrongScopeAMissingDeviceAndAnObjectThatIsNoDevice()
        {
            Assert.Equal("LoginCredentialsScope", Assert.Throws<TestActionConfigurationEntryException>(() =>
                Run(Step("ProvideLoginPassword").Set("LoginCredentialsScope", "Project").Set("LoginUsername", "u").Set("LoginPassword", "p"))).ConfigurationEntry);
            Assert.Equal("No device configured!", Assert.Throws<TestFailedException>(() =>
                Run(Step("ClearLoginPassword").Set("LoginCredentialsScope", "Device").Set("DevicePath", ""))).Message);
            Assert.Equal("Device 'NoSuchDevice' does not exist.", Assert.Throws<TestFailedException>(() =>
                Run(Step("ProvideLoginPassword").Set("LoginCredentialsScope", "Device").Set("DevicePath", "NoSuchDevice")
                    .Set("LoginUsername", "u").Set("LoginPassword", "p"))).Message);
        }

        [Fact]
        public void CredentialStepsTakeTheScopeAndTheFallbackOptionsFromAnArgument()
        {
            var scope = new TestCaseArgument("scope", "Device");
            Assert.Equal("Device 'NoSuchDevice' does not exist.", Assert.Throws<TestFailedException>(() =>
                Run(Step("ProvideLoginPassword").Set("LoginCredentialsScope", "{scope}").Set("DevicePath", "NoSuchDevice")
                    .Set("LoginUsername", "u").Set("LoginPassword", "p"), null, scope)).Message);
            Assert.Equal("No device configured!", Assert.Throws<TestFailedException>(() =>
                Run(Step("ClearLoginPassword").Set("LoginCredentialsScope", "{scope}").Set("DevicePath", ""), null, scope)).Message);
            Run(Step("SetLoginFallbackOptions").Set("LoginFallbackOptions", "{options}"), null, new TestCaseArgument("options", "Interactive"));
        }

        [Fact]
        public void TheFallbackOptionsMustNameCredentialSourcesAndLogoutNeedsADeviceThatCanBeForcedOff()
        {
            var validator = (PELTELOR.ElreVia.TestManager.Validation.ITestActionConfigurationValidator)Runner();
            Assert.Single(validator.ValidateConfiguration(Step("SetLoginFallbackOptions").Set("LoginFallbackOptions", "Everything")));
            Assert.Empty(validator.ValidateConfiguration(Step("SetLoginFallbackOptions").Set("LoginFallbackOptions", "ProjectUserManagement, Interactive")));

            IMetaObject device = AddDevice();
            Assert.Equal("The online device does not support resetting the logged-on user.",
                Assert.Throws<TestFailedException>(() => Run(Step("LogoutFromDevice").Set("DevicePath", device.Name))).Message);
        }

        [Fact]
        public void RegexCompareHandsOnTheMatchAndAMismatchIsReportedEscaped()
        {
            IMetaObject device = AddDevice();
            OnlineMgr.AttachOnlineDevice(device.ObjectGuid, new Controller { Answers = { ["version"] = "<rts> 3.5.17" } });
            TestAction Shell(string stCompare, string stExpected) => Step("ExecuteShellCommand").Set("DeviceName", device.Name)
                .Set("ShellCommand", "version").Set("Timeout", "200").Set(stCompare, "true").Set("ExpectedResult", stExpected).Set("OutputVar", "out");

            TestCaseArguments outputs = Run(Shell("RegexCompare", @"(\d+)\.(\d+)"), null, new TestCaseArgument("out", null));
            Assert.Equal("5", ((Match)outputs.Find("out").Value).Groups[2].Value);

            string stMessage = Assert.Throws<TestFailedException>(() => Run(Shell("StringCompare", "3.5.17"), null, new TestCaseArgument("out", null))).Message;
            Assert.Contains("<td>&lt;rts&gt; 3.5.17</td><td>3.5.17</td>", stMessage);
        }

        [Fact]
        public void AShellCommandNeedsACompareOptionAnAnswerInTimeAndADeviceWithAShell()
        {
            IMetaObject device = AddDevice();
            var controller = new Controller();
            OnlineMgr.AttachOnlineDevice(device.ObjectGuid, controller);
            TestAction Shell() => Step("ExecuteShellCommand").Set("DeviceName", device.Name).Set("ShellCommand", "silent").Set("Timeout", "50");

            Assert.Throws<TestPreconditionsException>(() => Run(Shell()));
            Assert.Equal("Execution of command 'silent' took longer than the timeout (50 ms).",
                Assert.Throws<TestFailedException>(() => Run(Shell().Set("IgnoreResult", "true"))).Message);
            Assert.False(controller.IsConnected);
            Assert.StartsWith("Error connecting to device '", Assert.Throws<TestPreconditionsException>(() => Run(Step("ExecuteShellCommand").Set("DeviceName", AddDevice().Name)
                .Set("ShellCommand", "x").Set("Timeout", "50").Set("IgnoreResult", "true"))).Message);
        }

        [Fact]
        public void AnOfflineParameterIsFoundByItsIdAndReadBackValuesMustMatch()
        {
            IMetaObject device = AddDevice();
            ((IDeviceObject)device.Object).DeviceParameterSet.AddParameter(2000, "Mode", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:INT").Value = "1";
            TestAction Read(string stParam, string stValue) => Step("ReadOfflineDeviceParameter").Set("DevicePath", device.Name)
                .Set("IsDeviceParameter", "true").Set("ParamID", stParam).Set("Value", stValue).Set("Timeout", "100");

            Assert.Equal("The value '1' does not match the expected value '2'.", Assert.Throws<TestFailedException>(() => Run(Read("2000", "2"))).Message);
            Assert.Equal("The parameter '2001' was not found.", Assert.Throws<TestFailedException>(() => Run(Read("2001", "1"))).Message);
            Assert.Equal("The connector ID was not found in the device.", Assert.Throws<TestFailedException>(() =>
                Run(Read("2000", "1").Set("IsDeviceParameter", "false").Set("ConnectorID", "7"))).Message);
        }

        [Fact]
        public void StepsThatNeedTheControllerRefuseOnADeviceWithoutOne()
        {
            IMetaObject device = AddDevice();
            ((IDeviceObject)device.Object).DeviceParameterSet.AddParameter(3000, "Load", AccessRight.Read, AccessRight.Read, ChannelType.None, "std:INT");

            Assert.StartsWith($"Failed to reset device '{device.Name}' to origin: PELTELOR.ElreVia.Core.Online.OnlineManagerException: No controller is reachable",
                Assert.Throws<TestFailedException>(() => Run(Step("ResetOrigin").Set("DevicePath", device.Name))).Message);
            Assert.Equal("Could not create a watch for the object at 'Load'.", Assert.Throws<TestFailedException>(() =>
                Run(Step("ReadOnlineDeviceParameter").Set("DevicePath", device.Name).Set("IsDeviceParameter", "true").Set("ParamID", "3000")
                    .Set("Timeout", "100"))).Message);
            Assert.Equal($"The object at '{device.Name}' has no parameter of diagnosis type 'Acknowledge'.", Assert.Throws<TestPreconditionsException>(() =>
                Run(Step("AcknowledgeDiagMessages").Set("DeviceName", device.Name))).Message);
        }

        [Fact]
        public void CheckDeviceStateComparesTheReportedStateOfTheConnectorWithTheWantedOne()
        {
            IMetaObject device = AddDevice();
            var controller = (PELTELOR.ElreVia.StandIn.DeviceController)new DeviceControllerOfTheDriver().Provider.Value;
            controller.ReportDeviceInfo(Project, device.ObjectGuid, new ModuleInfo(0, RuntimeStatus.HasModuleError));
            TestAction Check(string stConnector, string stModuleError) => Step("CheckDeviceState").Set("DeviceName", device.Name)
                .Set("DeviceConnector", stConnector).Set("DeviceRunning", "1").Set("DeviceNoDriver", "1").Set("DeviceNoModule", "1")
                .Set("DeviceNoConfig", "1").Set("DeviceModuleNotRunning", "1").Set("DeviceBusError", "1").Set("DeviceModuleError", stModuleError)
                .Set("DeviceDiagnosisAvailable", "0").Set("SReadTimeout", "0");

            Run(Check("0", "2"));
            Assert.Equal("The following states are not as desired: the module has an error.",
                Assert.Throws<TestFailedException>(() => Run(Check("0", "0"))).Message);
            Assert.Equal("The connector ID was not found in the device.", Assert.Throws<TestFailedException>(() => Run(Check("1", "1"))).Message);
            Assert.Equal("Invalid target state 'yes'.", Assert.Throws<TestFailedException>(() => Run(Check("0", "yes"))).Message);
        }

        [Fact]
        public void CheckDeviceStateSeesTheBusErrorTheConnectorReports()
        {
            IMetaObject device = AddDevice();
            var controller = (PELTELOR.ElreVia.StandIn.DeviceController)new DeviceControllerOfTheDriver().Provider.Value;
            controller.ReportDeviceInfo(Project, device.ObjectGuid, new ModuleInfo(0, RuntimeStatus.HasBusError));
            TestAction Check(string stBusError) => Step("CheckDeviceState").Set("DeviceName", device.Name)
                .Set("DeviceConnector", "0").Set("DeviceRunning", "1").Set("DeviceNoDriver", "1").Set("DeviceNoModule", "1")
                .Set("DeviceNoConfig", "1").Set("DeviceModuleNotRunning", "1").Set("DeviceBusError", stBusError).Set("DeviceModuleError", "1")
                .Set("DeviceDiagnosisAvailable", "1").Set("SReadTimeout", "0");

            Run(Check("2"));
            Assert.Equal("The following states are not as desired: the bus has an error.",
                Assert.Throws<TestFailedException>(() => Run(Check("0"))).Message);
        }

        [Fact]
        public void TheReadVerbsRunButTheirConfigurationIsNotValidatedAndAnUnknownVerbIsRefused()
        {
            var validator = (PELTELOR.ElreVia.TestManager.Validation.ITestActionConfigurationValidator)Runner();
            Assert.Throws<NotImplementedException>(() => validator.ValidateConfiguration(Step("ReadOfflineDeviceParameter")));
            Assert.DoesNotContain("ReadOfflineDeviceParameter", Runner().Verbs);
            Assert.Throws<UnknownTestExecutorVerbException>(() => Run(Step("Reboot")));
            Assert.Equal(new[] { "DeviceID", "DeviceType", "Version" },
                validator.ValidateConfiguration(Step("UpdateDevice").Set("DevicePath", "D")).Cast<PELTELOR.ElreVia.TestManager.IConfigurationMessage>().Select(m => m.Name));
        }

        /// <summary>The shared device controller, as the driver is given it.</summary>
        class DeviceControllerOfTheDriver
        {
            internal DeviceControllerOfTheDriver() => PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IDeviceController> Provider { get; private set; }
        }

        class ModuleInfo : IModuleRuntimeInfo
        {
            internal ModuleInfo(int nConnectorId, RuntimeStatus status) { ConnectorId = nConnectorId; Status = status; }
            public int ConnectorId { get; }
            public bool StatusAvailable => true;
            public RuntimeStatus Status { get; }
        }
    }
}
