using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SafetyToolOem.Tests
{
    public class SafetyToolOemTests
    {
        const long EthercatAddress = 0x40110000;

        static string NewPath()
        {
            return Path.Combine(Path.GetTempPath(), "safety" + Guid.NewGuid().ToString("N") + ".project");
        }

        [Fact]
        public void SavedProjectsOfThisProductOpenAndThoseOfAnotherAreRefused()
        {
            var messages = Host.Start();
            string ours = NewPath(), other = NewPath(), unknown = NewPath();
            try
            {
                Key.SoftwareInformation.ProductName = OemCustom.Instance.ProductName;
                SystemInstances.Engine.Projects.CreateProject(ours, false).Save();
                Key.SoftwareInformation.ProductName = "Other Product";
                SystemInstances.Engine.Projects.CreateProject(other, false).Save();
                File.WriteAllText(unknown, "no project of the host");

                Assert.NotNull(SystemInstances.Engine.Projects.OpenProject(ours));
                Assert.Empty(messages.Messages);
                Assert.ThrowsAny<Exception>(() => SystemInstances.Engine.Projects.OpenProject(other));
                Assert.ThrowsAny<Exception>(() => SystemInstances.Engine.Projects.OpenProject(unknown));
                Assert.Equal(new[]
                {
                    "error: The project was created with another product (Other Product) and cannot be opened.",
                    "error: The project was created with an unknown product and cannot be opened."
                }, messages.Messages);
            }
            finally
            {
                Key.SoftwareInformation.ProductName = null;
                foreach (string file in new[] { ours, other, unknown })
                    File.Delete(file);
            }
        }

        [Fact]
        public void DevicesAddedBelowTheEncoderPlugInGetAUniqueMtsName()
        {
            Host.Start();
            int handle = SystemInstances.Engine.Projects.CreateProject(NewPath(), true).Handle;
            Guid plugIn = Host.Add(handle, Guid.Empty, new TestDevice(40065, "00CE 5001"), "Encoders");

            Guid first = Host.Add(handle, plugIn, new TestDevice(33, "ENC"), "Enc__");
            Guid second = Host.Add(handle, plugIn, new TestDevice(36, "ENC"), "Enc");
            Guid otherPlugIn = Host.Add(handle, Guid.Empty, new TestDevice(40065, "00CE 9999"), "Other");
            Guid elsewhere = Host.Add(handle, otherPlugIn, new TestDevice(33, "ENC"), "Free");

            Assert.Equal("Enc_MTS", Host.ObjectMgr.GetMetaObjectStub(handle, first).Name);
            Assert.Equal("Enc_MTS_1", Host.ObjectMgr.GetMetaObjectStub(handle, second).Name);
            Assert.Equal("Free", Host.ObjectMgr.GetMetaObjectStub(handle, elsewhere).Name);
            SystemInstances.Engine.Projects.PrimaryProject.Close();
        }

        [Fact]
        public void DevicesAddedAfterThePrimaryProjectSwitchedToAnotherOpenOneGetTheMtsName()
        {
            Host.Start();
            IProject first = SystemInstances.Engine.Projects.CreateProject(NewPath(), true);
            IProject second = SystemInstances.Engine.Projects.CreateProject(NewPath(), true);
            try
            {
                Guid plugIn = Host.Add(second.Handle, Guid.Empty, new TestDevice(40065, "00CE 5001"), "Encoders");

                Guid encoder = Host.Add(second.Handle, plugIn, new TestDevice(33, "ENC"), "Enc");

                Assert.Equal("Enc_MTS", Host.ObjectMgr.GetMetaObjectStub(second.Handle, encoder).Name);
            }
            finally
            {
                second.Close();
                first.Close();
            }
        }

        [Fact]
        public void RenameDeviceNameIsEnabledForOneSelectedGatewayDevice()
        {
            Host.Start();
            ICommand command = SystemInstances.Engine.CommandManager.GetCommand(new Guid("{dabad244-7e71-48a1-9c34-aeacbf71f821}"));
            var rename = (IStandardCommand)command;
            var project = (PELTELOR.ElreVia.StandIn.Project)SystemInstances.Engine.Projects.CreateProject(NewPath(), true);
            try
            {
                Guid gateway = Host.Add(project.Handle, Guid.Empty, new TestDevice(40065, "00CE 3810"), "Gateway");
                Guid other = Host.Add(project.Handle, Guid.Empty, new TestDevice(40065, "00CE 5001"), "Other");
                var nodes = Host.ObjectMgr.GetProjectStructure(project.Handle).GetNodes().Cast<ISVNode>().ToArray();

                project.SelectedSVNodes = nodes.Where(n => n.ObjectGuid == other).ToArray();
                Assert.False(rename.Enabled);
                project.SelectedSVNodes = nodes.Where(n => n.ObjectGuid == gateway).ToArray();
                Assert.True(rename.Enabled);
                Assert.Equal("Rename Device Name", command.Name);
                Assert.Equal(new[] { project.Handle.ToString(), gateway.ToString() }, command.CreateBatchArguments());
                Assert.Throws<BatchTooFewArgumentsException>(() => command.ExecuteBatch(new[] { project.Handle.ToString() }));
                Assert.Throws<BatchWrongArgumentTypeException>(() => command.ExecuteBatch(new[] { "one", gateway.ToString() }));
                // The rename is written to the safety device online: without a controller the connection is refused.
                var refused = Assert.Throws<PELTELOR.ElreVia.Core.Online.OnlineManagerException>(() => command.ExecuteBatch(command.CreateBatchArguments()));
                Assert.Contains(gateway.ToString("B"), refused.Message);
            }
            finally
            {
                project.Close();
            }
        }

        [Fact]
        public void ConnectorEditorsShowTheRackSlotOfTheBusConnector()
        {
            var messages = Host.Start();
            var factories = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IConnectorEditorFactory).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(g)).ToList();
            var address = new TestParameter(EthercatAddress, "12");
            var bus = new TestConnector(ConnectorRole.Child, 0, "Nexto.CYTATRO", new TestParameterSet(address));
            var cpu = new TestConnector(ConnectorRole.Child, 0x9c81, "Nexto.MII", new TestParameterSet());
            var parent = new TestConnector(ConnectorRole.Parent, 0x9c81, "Nexto.MII", new TestParameterSet());

            Assert.Equal(new[] { 1000 }, factories.Select(f => f.GetMatch(null, bus)).Where(m => m >= 0));
            Assert.Equal(new[] { 1000 }, factories.Select(f => f.GetMatch(null, cpu)).Where(m => m >= 0));
            Assert.Empty(factories.Select(f => f.GetMatch(null, parent)).Where(m => m >= 0));
            Assert.Equal("Rack Settings", factories.Single(f => f.GetMatch(null, cpu) >= 0).Create(null, cpu, null).Pages.Single().PageName);

            IConnectorEditor editor = factories.Single(f => f.GetMatch(null, bus) >= 0).Create(null, bus, null);
            var frame = new TestEditorFrame(bus);
            editor.ConnectorEditorFrame = frame;
            editor.Reload();
            var slot = (NumericUpDown)editor.Pages.Single().Control.Controls.Find("RackSlotNud", true).Single();
            Assert.Equal(12m, slot.Value);

            slot.Value = 7;
            Assert.Equal("7", address.Value);

            address.Value = "120";
            editor.Reload();
            Assert.Equal(0m, slot.Value);
            Assert.Equal("error: The value must lie from 0 to 99 (Rack slot).", messages.Messages.Single());
        }

        [Fact]
        public void CustomizationOfTheHostKeepsOneBusPerControllerAndHidesForeignSlots()
        {
            Host.Start();
            var oem = ((IEngine3)SystemInstances.Engine).OEMCustomization;
            Assert.Equal("ELREVIA_Safety.chm", oem.GetValue("OnlineHelp", "ChmName"));
            Assert.Equal(true, oem.GetValue("DeviceEditor", "UseClassicComPage"));

            int handle = SystemInstances.Engine.Projects.CreateProject(NewPath(), false).Handle;
            var controller = new TestDevice(4096, "PLC");
            Guid controllerGuid = Host.Add(handle, Guid.Empty, controller, "PLC");
            var controllerStub = Host.ObjectMgr.GetMetaObjectStub(handle, controllerGuid);
            var busDescription = new Description(new TestDevice(40064, "BUS"));
            var catalogue = Host.Create<IDeviceCatalogueFactory>();
            var relationships = Host.Create<IObjectRelationshipCheckProvider>();
            bool hidden, handled, acceptable;

            Assert.False(catalogue.Match(controllerStub, busDescription, null, out hidden));
            relationships.CheckParentObjectAcceptance(handle, new TestDevice(40064, "BUS"), controller, out handled, out acceptable);
            Assert.False(handled);

            Guid busGuid = Host.Add(handle, controllerGuid, new TestDevice(40064, "BUS"), "Bus");
            Assert.True(catalogue.Match(controllerStub, busDescription, null, out hidden));
            Assert.True(hidden);
            relationships.CheckParentObjectAcceptance(handle, new TestDevice(40064, "BUS"), controller, out handled, out acceptable);
            Assert.True(handled && !acceptable);

            Guid cpuGuid = Host.Add(handle, busGuid, new TestDevice(40065, "CPU"), "CPU");
            var cpu = Host.ObjectMgr.GetObjectToRead(handle, cpuGuid).Object;
            relationships.CheckParentObjectAcceptance(handle, new TestDevice(40065, "00CE 9999"), cpu, out handled, out acceptable);
            Assert.True(handled && !acceptable);
            relationships.CheckParentObjectAcceptance(handle, new TestDevice(40065, "00CE 3810"), cpu, out handled, out acceptable);
            Assert.False(handled);

            var navigator = Host.Create<INavigatorControlExtension>();
            var devicesView = new DevicesView();
            Guid cpuSlot = Host.Add(handle, cpuGuid, new TestSlot(), "Slot");
            Guid busSlot = Host.Add(handle, busGuid, new TestSlot(), "Slot");
            var filter = navigator.GetAdditionalFilterCallback(devicesView);
            Assert.False(filter(devicesView, Host.ObjectMgr.GetMetaObjectStub(handle, cpuSlot), null));
            Assert.True(filter(devicesView, Host.ObjectMgr.GetMetaObjectStub(handle, busSlot), null));
        }

        /// <summary>
        /// New Project with the template "Safety", the safety descriptions of stubs/SafetyDevices installed: the wizard's
        /// page offers the safety target; confirmed, the project holds the target, its batch device, the CPU below that,
        /// the units 00CE 5001 and 00CE 3810 below the CPU with their EtherCAT addresses (rack slots 4 and 6), and the
        /// application below 00CE 3810, which is the active one.
        /// </summary>
        [Fact]
        public void NewProjectWithTheSafetyTemplateMakesTheTargetWithItsCpuUnitsAndActiveApplication()
        {
            Host.Start();
            var repository = (IDeviceRepository4)ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SafetyDevices")))
                using (Stream stream = File.OpenRead(file))
                    repository.ImportDevice(stream, repository.Sources[0], Path.GetDirectoryName(file));
            string offered = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.OfType<SafetyToolOem.Wizard.SafetyProjectWizardForm>().ToArray())
                {
                    offered = form.Controls.Find("ChooseCpuModelCombo", true).Single().Text;
                    ((Button)form.AcceptButton).PerformClick();
                }
            };
            timer.Start();
            string folder = Path.Combine(Path.GetTempPath(), "safety" + Guid.NewGuid().ToString("N"));
            SystemInstances.Engine.CommandManager.GetCommand(new Guid("{142063FF-039A-46ff-AFD8-16C0C4AFAACD}")).ExecuteBatch(
                Path.Combine(folder, "Machine.project"), Path.Combine(ComponentManager.Singleton.RootFolder, "Templates", "Safety.project"));
            timer.Dispose();

            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            string Describe(Guid guid)
            {
                IMetaObjectStub stub = Host.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
                var device = Host.ObjectMgr.GetObjectToRead(project.Handle, guid).Object as IDeviceObject;
                string address = device?.Connectors.Cast<IConnector>().Select(c => c.HostParameterSet.GetParameter(EthercatAddress)?.Value).FirstOrDefault(v => v != null);
                string name = device == null ? stub.Name : device.DeviceIdentification.Id + (address == null ? "" : " @" + address);
                return stub.ParentObjectGuid == Guid.Empty ? name : Describe(stub.ParentObjectGuid) + " > " + name;
            }
            Assert.Equal("SafetyController (Stand-in) - A safety controller (stand-in)", offered);
            const string cpu = "1000 0101 > 1000 0102 > 1000 0103";
            Assert.Equal(new[] { "1000 0101", "1000 0101 > 1000 0102", cpu, cpu + " > 00CE 5001 @4", cpu + " > 00CE 3810 @6", cpu + " > 00CE 3810 @6 > Application" },
                Host.ObjectMgr.GetAllObjects(project.Handle).Select(Describe).Where(d => d.StartsWith("1000 0101")).OrderBy(d => d.Length));
            Assert.Equal(cpu + " > 00CE 3810 @6 > Application", Describe(project.ActiveApplication));
            project.Close();
            Directory.Delete(folder, true);
        }

        class Description : IDeviceDescription
        {
            public Description(IDeviceObject device) { DeviceIdentification = device.DeviceIdentification; }
            public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }
            public IDeviceInfo DeviceInfo => null;
            public bool AllowTopLevel => true;
            public bool HideInCatalogue => false;
        }

        class DevicesView : INavigatorControl
        {
            public Guid StructuredViewGuid => new Guid("{d9b2b2cc-ea99-4c3b-aa42-1e5c49e65b84}");
        }
    }
}
