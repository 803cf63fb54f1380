using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using Xunit;

namespace PelreLin.FenlaRex.Core.Tests
{
    /// <summary>
    /// 048's device topology (device factory, device manager) and its store in the project (the archive object of the
    /// configuration manager), reached by type guid and by the interfaces 044 injects, as the program reaches them.
    /// </summary>
    public class DeviceTopologyTests
    {
        static readonly Guid DEVICE_FACTORY = new Guid("{7FBF0198-F451-47CC-A9D0-E107E979CC61}");
        static readonly Guid DEVICE_ID_FACTORY = new Guid("{F5282349-ABBD-4A9C-AB99-6112B7D0B0BB}");
        static readonly Guid CONFIGURATION_MGR_FACTORY = new Guid("{2A56E8D6-B628-402A-ACE3-FE66572519E4}");
        static readonly Guid FIELDBUS_FACTORY = new Guid("{23A764E7-1660-4937-8417-476FAB6D0F65}");

        /// <summary>The host's device repository: it describes no device (048 takes its devices from the product line's list).</summary>
        [TypeGuid("{8C2F4A61-7D3E-4B95-A0C8-5E1B9F6D2A47}")]
        public class EmptyDeviceRepository : IDeviceRepository7
        {
            class Collection : System.Collections.ArrayList, IDeviceCollection { }
            public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) { throw new NotSupportedException(); }
            public IDeviceCollection GetAllDevices() => new Collection();
            public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId) => new Collection();
            public IRepositorySourceCollection Sources => throw new NotSupportedException();
            public IDeviceCollection GetAllDevices(IRepositorySource source) => new Collection();
            public IDeviceDescription GetDevice(IDeviceIdentification deviceId) => null;
            public event DescriptionEventHandler DescriptionInstalled { add { } remove { } }
            public event DescriptionEventHandler DescriptionUninstalled { add { } remove { } }
            public event DescriptionEventHandler DescriptionUpdated { add { } remove { } }
        }

        /// <summary>What 044 injects to reach the device manager: the factory the component model finds for the interface.</summary>
        class DeviceMgrFactoryUser : IDependencyInjectable
        {
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IDiaDeviceMgrFactory> DeviceMgrFactoryProvider { get; private set; }
            public void InjectionComplete() { }
        }

        static IDiaDeviceManager3 DeviceManager()
        {
            var user = new DeviceMgrFactoryUser();
            ComponentModel.Singleton.InjectDependencies(user, typeof(DeviceMgrFactoryUser));
            return user.DeviceMgrFactoryProvider.Value.Create() as IDiaDeviceManager3;
        }

        static IDevice NewDevice(int nType, string stId, DeviceCategory category, ProductType productType)
        {
            var ids = ComponentManager.Singleton.CreateInstance<IDiaDeviceIdentificationFactory>(DEVICE_ID_FACTORY);
            var devices = ComponentManager.Singleton.CreateInstance<IDeviceFactory>(DEVICE_FACTORY);
            return devices.Create(ids.Create(nType, stId, Host48.VERSION, category, productType, string.Empty, string.Empty, string.Empty));
        }

        [Fact]
        public void Controller_GetsItsPortsFromTheRepository_AndItsLocalModuleIsFoundThroughTheManagerThat044Reaches()
        {
            Host48.Start();
            IDiaDeviceManager3 manager = DeviceManager();
            Assert.NotNull(manager);

            IDevice controller = NewDevice(Host48.CONTROLLER_TYPE, Host48.CONTROLLER_ID, DeviceCategory.Controller, ProductType.Master_Module);
            IDevice module = NewDevice(Host48.IO_TYPE, Host48.IO_ID, DeviceCategory.Module, ProductType.DIO);
            Assert.IsAssignableFrom<IController>(controller);
            Assert.IsNotAssignableFrom<IController>(module);
            Assert.Equal(new[] { FBusType.EtherCAT, FBusType.ModbusTcp }, controller.GetPorts().OrderBy(p => p.PortId).Select(p => p.Fieldbus).ToArray());
            Assert.Equal("Test controller", controller.Annotation);

            manager.AddDevice(controller);
            module.Position = 1;
            manager.AddDevice(controller.InstanceId, module);

            Assert.Same(controller, manager.FindDevice(controller.InstanceId));
            Assert.Same(module, manager.FindDevice(module.InstanceId));
            Assert.Equal(controller.InstanceId, module.ParentId);
            Assert.Equal(new[] { module }, ((IController)controller).LocalDevices);
            Assert.Null(manager.FindDevice(Guid.NewGuid()));
            manager.RemoveDevice(controller);
        }

        [Fact]
        public void NewFieldbus_IsNamedAfterItsType_InTheFirstFreeNumber_AndBusesOverEthernetShareOneSeries()
        {
            Host48.Start();
            IDiaDeviceManager3 manager = DeviceManager();
            var configuration = (IConfigurationManager2)ComponentManager.Singleton.CreateInstance<IConfigurationMgrFactory>(CONFIGURATION_MGR_FACTORY).Create();
            configuration.ClearConfigData();
            manager.Initialize(configuration.ConfigData);
            var fieldbuses = ComponentManager.Singleton.CreateInstance<IFieldbusFactory>(FIELDBUS_FACTORY);
            foreach (var bus in new[] { Tuple.Create(FBusType.CANopen, "CANopen_1"), Tuple.Create(FBusType.CANopen, "CANopen_3"), Tuple.Create(FBusType.ModbusTcp, "Ethernet_1") })
            {
                IFieldbus fieldbus = fieldbuses.Create(manager.GetUnusedFieldbusUniqueName(out _), bus.Item1, Guid.NewGuid());
                fieldbus.DisplayName = bus.Item2;
                configuration.ConfigData.FieldbusList.Add(fieldbus);
            }

            Assert.Equal("CANopen_2", manager.GetFieldbusDisplayName(FBusType.CANopen));
            Assert.Equal("Ethernet_2", manager.GetFieldbusDisplayName(FBusType.EtherNetIP));
            Assert.Equal("DeviceNet_1", manager.GetFieldbusDisplayName(FBusType.DeviceNet));
            Assert.Equal("NetworkLine_4", manager.GetUnusedFieldbusUniqueName(out int number));
            Assert.Equal(4, number);
            configuration.ClearConfigData();
        }

        [Fact]
        public void Topology_IsStoredInTheProjectsArchiveObject_AndLoadedBackAsLiveDevices()
        {
            Host48.Start();
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            IProject project = SystemInstances.Engine.Projects.CreateProject(location, "Topology", ProjectAttributes.Primary);
            var configuration = (IConfigurationManager2)ComponentManager.Singleton.CreateInstance<IConfigurationMgrFactory>(CONFIGURATION_MGR_FACTORY).Create();
            configuration.ClearConfigData();
            IDevice controller = NewDevice(Host48.CONTROLLER_TYPE, Host48.CONTROLLER_ID, DeviceCategory.Controller, ProductType.Master_Module);
            IDevice module = NewDevice(Host48.IO_TYPE, Host48.IO_ID, DeviceCategory.Module, ProductType.DIO);
            ((IController)controller).AddLocalDevice(module);
            module.ParentId = controller.InstanceId;
            configuration.ConfigData.DeviceList.Add(controller);

            configuration.SaveConfiguration();
            configuration.ClearConfigData();
            Assert.Empty(configuration.ConfigData.DeviceList);

            IPSNode archiveNode = ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetProjectStructure(project.Handle).GetNodes()
                .Single(node => typeof(IDeltaArchiveObject).IsAssignableFrom(node.ObjectType));
            Assert.Single(((IDeltaArchiveObject)archiveNode.GetObject(false)).DeviceArchives.Where(archive => archive.InstanceGuid == controller.InstanceId));
            IConfigurationData loaded = configuration.LoadConfiguration();
            IDevice loadedController = Assert.Single(loaded.DeviceList);
            Assert.IsAssignableFrom<IController>(loadedController);
            Assert.NotSame(controller, loadedController);
            Assert.Equal(controller.InstanceId, loadedController.InstanceId);
            Assert.Equal(Host48.CONTROLLER_ID, loadedController.Id.Id);
            Assert.Equal(new[] { module.InstanceId }, ((IController)loadedController).LocalDevices.Select(d => d.InstanceId));
        }

        [Fact]
        public void Controller_WhoseLocalDeviceIsNoLongerDescribed_IsLoadedBack_WithThatDeviceAsUnknown()
        {
            Host48.Start();
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            SystemInstances.Engine.Projects.CreateProject(location, "Undescribed", ProjectAttributes.Primary);
            var configuration = (IConfigurationManager2)ComponentManager.Singleton.CreateInstance<IConfigurationMgrFactory>(CONFIGURATION_MGR_FACTORY).Create();
            configuration.ClearConfigData();
            IDevice controller = NewDevice(Host48.CONTROLLER_TYPE, Host48.CONTROLLER_ID, DeviceCategory.Controller, ProductType.Master_Module);
            // A device with card slots that the device list does not describe (its description is no longer installed).
            IDevice undescribed = NewDevice(4098, "7001 2000", DeviceCategory.NIODevice, ProductType.NIO);
            ((IController)controller).AddLocalDevice(undescribed);
            undescribed.ParentId = controller.InstanceId;
            configuration.ConfigData.DeviceList.Add(controller);

            configuration.SaveConfiguration();
            configuration.ClearConfigData();
            IDevice loadedController = Assert.Single(configuration.LoadConfiguration().DeviceList);

            Assert.Equal(controller.InstanceId, loadedController.InstanceId);
            Assert.Equal(new[] { undescribed.InstanceId }, ((IController)loadedController).LocalDevices.Select(d => d.InstanceId));
            configuration.ClearConfigData();
        }

        [Fact]
        public void ArchiveObject_OfASavedProject_IsTheOnlyOneWhenTheProjectIsOpenedAgain()
        {
            Host48.Start();
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            IProject project = SystemInstances.Engine.Projects.CreateProject(location, "Reopened", ProjectAttributes.Primary);
            project.Save();

            IProject reopened = SystemInstances.Engine.Projects.OpenProject(project.Path, ProjectAttributes.Primary);

            Assert.Single(ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetProjectStructure(reopened.Handle).GetNodes()
                .Where(node => typeof(IDeltaArchiveObject).IsAssignableFrom(node.ObjectType)));
        }
    }
}
