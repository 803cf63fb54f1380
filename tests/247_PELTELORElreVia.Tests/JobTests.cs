using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;
using static TestDriverDevices.Tests.Host;

namespace TestDriverDevices.Tests
{
    /// <summary>One test per job of the driver 'TestManager.Devices', run as the test manager runs a step.</summary>
    public class JobTests
    {
        [Fact]
        public void AddDeviceTakesTheNewestDescriptionAndUpdateDeviceChangesItsVersion()
        {
            IMetaObject device = AddDevice();
            Assert.Equal("2.0.0.0", ((IDeviceObject)device.Object).DeviceIdentification.Version);

            Run(Step("UpdateDevice").Set("DevicePath", device.Name).Set("DeviceID", "TD-1").Set("DeviceType", "4096").Set("Version", "1.0.0.0"));

            Assert.Equal("1.0.0.0", ((IDeviceObject)Object(device.Name).Object).DeviceIdentification.Version);
        }

        [Fact]
        public void ConfigureGatewayCreatesAndChangesAGatewayAndDeleteGatewayRemovesIt()
        {
            string stDriver = OnlineMgr.GetGatewayDrivers().Single().DriverGuid.ToString();
            string stGateway = "GW-" + Guid.NewGuid().ToString("N");
            string stPort(int nPort) => (int)ParamType.PT_UINT16 + ";Port;" + nPort;

            Run(Step("ConfigureGateway").Set("GatewayName", stGateway).Set("DriverGuid", stDriver).Set("AutoCreate", "true")
                .Set("Param_0", (int)ParamType.PT_STRING + ";IP-Address;localhost").Set("Param_1", stPort(1217)));
            Run(Step("ConfigureGateway").Set("GatewayName", stGateway).Set("DriverGuid", stDriver).Set("AutoCreate", "false")
                .Set("Param_1", stPort(1218)));

            IGateway gateway = OnlineMgr.GetGateway(stGateway);
            Assert.Equal((ushort)1218, gateway.DriverParameters[1]);
            Assert.Equal("localhost", gateway.DriverParameters[0]);

            Run(Step("DeleteGateway").Set("RemoveAllGateways", "false").Set("GatewayName", stGateway));
            Assert.Null(OnlineMgr.GetGateway(stGateway));
        }

        [Fact]
        public void ProvideLoginPasswordAnswersTheOnlineLayerForThatDeviceUntilClearLoginPassword()
        {
            IMetaObject device = AddDevice();
            var context = new Context();

            Run(Step("ProvideLoginPassword").Set("LoginCredentialsScope", "Device").Set("DevicePath", device.Name)
                .Set("LoginUsername", "{user}").Set("LoginPassword", "secret"), context, new TestCaseArgument("user", "tester"));
            Run(Step("SetLoginFallbackOptions").Set("LoginFallbackOptions", "Interactive"), context);

            ITemporaryLoginCredentialsContext credentials = OnlineMgr.TemporaryLoginCredentialsContexts.First();
            var query = new DeviceQuery(device);
            Assert.True(credentials.QueryForCredentials(this, query));
            Assert.Equal("tester", query.Credentials.Username);
            Assert.Equal("secret", query.Credentials.Password);
            Assert.Equal(CredentialSourceKind.Interactive, credentials.PermittedSourceKindsForFallback);

            Run(Step("ClearLoginPassword").Set("LoginCredentialsScope", "Device").Set("DevicePath", device.Name), context);
            Assert.False(credentials.QueryForCredentials(this, new DeviceQuery(device)));
        }

        [Fact]
        public void UpdateOfflineDeviceParameterWritesTheParameterThatReadOfflineDeviceParameterReadsBack()
        {
            IMetaObject device = AddDevice();
            ((IDeviceObject)device.Object).DeviceParameterSet.AddParameter(1000, "Speed", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:INT").Value = "5";
            TestAction Parameter(string stVerb) => Step(stVerb).Set("DevicePath", device.Name).Set("IsDeviceParameter", "true").Set("ParamID", "1000");

            Run(Parameter("UpdateOfflineDeviceParameter").Set("Value", "7"));
            TestCaseArguments outputs = Run(Parameter("ReadOfflineDeviceParameter").Set("Value", "7").Set("Timeout", "100").Set("OutputVar", "speed"),
                null, new TestCaseArgument("speed", null));

            Assert.Equal("7", outputs.Find("speed").Value);
            Assert.Equal("7", ((IDeviceObject)Object(device.Name).Object).DeviceParameterSet.GetParameter(1000).Value);
        }

        [Fact]
        public void ExecuteShellCommandRunsTheCommandOnTheDevicesControllerAndChecksItsAnswer()
        {
            IMetaObject device = AddDevice();
            var controller = new Controller { Answers = { ["plcload"] = "  42%\r\n" } };
            OnlineMgr.AttachOnlineDevice(device.ObjectGuid, controller);

            TestCaseArguments outputs = Run(Step("ExecuteShellCommand").Set("DeviceName", device.Name).Set("ShellCommand", " plcload ")
                .Set("Timeout", "200").Set("StringCompare", "true").Set("ExpectedResult", "42%").Set("OutputVar", "load"),
                null, new TestCaseArgument("load", null));

            Assert.Equal("42%", outputs.Find("load").Value);
            Assert.Equal(new[] { "plcload" }, controller.Commands);
            Assert.False(controller.IsConnected);
        }

        [Fact]
        public void TheTestCaseEditorGetsThePagesOfAStep()
        {
            _ = Project;
            ITestCaseConfigurator configurator = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestCaseConfigurator).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestCaseConfigurator>(g))
                .Single(c => c.Name == DRIVER);

            ITestCaseConfiguratorPage[] pages = configurator.CreateConfigPages(Step("SetCommunicationPath"));

            Assert.Equal(new[] { "SetCommunicationPathPage", "ProvideCredentialsSubPage" }, pages.Select(p => p.GetType().Name));
        }

        /// <summary>Fix: the page saved through the host's helper, which was not loaded ("No plug-in type with guid {2122751c-...}").</summary>
        [Fact]
        public void TheReadParameterPageSavesItsFieldsIntoTheStepAndRefusesATimeoutOfZero()
        {
            IMetaObject device = AddDevice();
            ITestCaseConfigurator configurator = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestCaseConfigurator).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestCaseConfigurator>(g))
                .Single(c => c.Name == DRIVER);
            TestAction step = Step("ReadOnlineDeviceParameter");
            ITestCaseConfiguratorPage page = configurator.CreateConfigPages(step).Single();
            page.Reload();
            System.Collections.Generic.List<System.Windows.Forms.Control> controls = Controls(page.Control).ToList();
            controls.OfType<PELTELOR.ElreVia.TestManager.Controls.ISelectObjectControl>().Single().ObjectPath = device.Name;
            controls.Single(c => c.Name == "_parameterIdTextBox").Text = "1234";
            controls.Single(c => c.Name == "_expectedValueTextBox").Text = "16#FF";
            var timeout = (System.Windows.Forms.NumericUpDown)controls.Single(c => c.Name == "_timeoutNumericUpDown");
            timeout.Value = 500;

            Assert.True(page.SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failed), stMessage);
            Assert.Equal(new[] { device.Name, "1234", "16#FF", "500" },
                new[] { "DevicePath", "ParamID", "Value", "Timeout" }.Select(k => step.Configuration[k].Value));

            timeout.Value = 0;
            Assert.False(page.SaveAndValidate(out stMessage, out failed));
            Assert.Same(timeout, failed);
            Assert.Equal("500", step.Configuration["Timeout"].Value);
        }

        [Fact]
        public void TheReadParameterPageChoosesAParameterOfAnExplicitConnectorFromThatConnectorsHostParameters()
        {
            IParameterSet parameters = ((IDeviceObject)AddDevice().Object).DeviceParameterSet;
            parameters.AddParameter(1000, "Speed", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:INT");
            parameters.AddParameter(1001, "Torque", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:INT");
            string stName = "Con" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ObjectMgr.AddObject(Project, Guid.Empty, Guid.NewGuid(), new ExplicitConnector(parameters), stName, -1);
            ITestCaseConfigurator configurator = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestCaseConfigurator).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestCaseConfigurator>(g))
                .Single(c => c.Name == DRIVER);
            ITestCaseConfiguratorPage page = configurator.CreateConfigPages(Step("ReadOfflineDeviceParameter")).Single();
            page.Reload();
            using (var form = new System.Windows.Forms.Form())
            {
                form.Controls.Add(page.Control);
                form.Show();
                System.Collections.Generic.List<System.Windows.Forms.Control> controls = Controls(page.Control).ToList();
                controls.OfType<PELTELOR.ElreVia.TestManager.Controls.ISelectObjectControl>().Single().ObjectPath = stName;

                // The user picks the second host parameter in the dialog (cancels it when the dialog lists none).
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    var dialog = System.Windows.Forms.Application.OpenForms.OfType<PELTELOR.ElreVia.TestDriverDevices.ConfigPages.SelectParameterForm>().FirstOrDefault(f => f.Visible);
                    if (dialog == null)
                        return;
                    timer.Stop();
                    var tree = dialog.Controls.OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single();
                    if (tree.Nodes.Count == 1)
                    {
                        tree.Nodes[0].Expand();
                        tree.Nodes[0].Nodes[1].Selected = true;
                    }
                    dialog.DialogResult = tree.Nodes.Count == 1 ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel;
                };
                timer.Start();
                ((System.Windows.Forms.Button)controls.Single(c => c.Name == "_chooseParameterButton")).PerformClick();

                Assert.Equal("1001", controls.Single(c => c.Name == "_parameterIdTextBox").Text);
            }
        }

        /// <summary>A connector that stands as an object of its own in the device tree.</summary>
        class ExplicitConnector : IExplicitConnector
        {
            internal ExplicitConnector(IParameterSet hostParameters) => HostParameterSet = hostParameters;
            public IMetaObject MetaObject { get; set; }
            public int ConnectorId => 3;
            public int HostPath => -1;
            public int ModuleType => 0;
            public string Interface => "Bus";
            public string VisibleInterfaceName => "Bus";
            public ConnectorRole ConnectorRole => ConnectorRole.Parent;
            public bool IsExplicit => true;
            public IParameterSet HostParameterSet { get; }
            public IDeviceObject GetDeviceObject() => null;
        }

        static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> Controls(System.Windows.Forms.Control parent)
            => parent.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));

        /// <summary>The online layer asks for a user and password for the device.</summary>
        internal class DeviceQuery : IProvideDeviceCredentialsArgs
        {
            internal DeviceQuery(IMetaObject device)
            {
                DeviceObjectProjectHandle = device.ProjectHandle;
                DeviceObjectGuid = device.ObjectGuid;
            }

            public CredentialsType SupportedCredentialTypes => CredentialsType.Basic;
            public UserPasswordCredentials Credentials { get; set; }
            public int DeviceObjectProjectHandle { get; }
            public Guid DeviceObjectGuid { get; }
        }
    }
}
