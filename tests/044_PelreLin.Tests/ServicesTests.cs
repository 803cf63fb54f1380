using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ionic.Zip;
using Newtonsoft.Json.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface;
using Xunit;

namespace PelreLin.FenlaRex.Core.Tests
{
    /// <summary>
    /// The jobs of 044's services (Core/Services, Online, Messages, TagSharing): the device repository service, the online
    /// services, the tag-sharing file and the event manager of the core service library, each reached as the program
    /// reaches it (system instances and type guids of the component model).
    /// </summary>
    public class ServicesTests
    {
        static readonly Guid EVENT_MGR_FACTORY = new Guid("{44E674A1-9CC5-4B80-AC6B-5276882C25B0}");
        static readonly Guid ETC_SERVICES = new Guid("{5426635F-2909-4C4A-A663-03B5B5AE4B64}");
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");
        static readonly Guid UPDATE_DEVICE_COMMAND = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");

        /// <summary>The program as the tests run it: the host started with its system instances and initialized, as the launcher does.</summary>
        static class HostC
        {
            static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
            {
                HostD.Start();
                SystemInstances.Engine.Initialize();
                return true;
            });

            public static void Start()
            {
                _ = s_started.Value;
            }

            public static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

            /// <summary>The main window of the program (the stand-in host's frame), as the launcher creates it in its UI mode.</summary>
            static readonly Guid MAIN_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

            /// <summary>Runs the action with the program's main window (not shown), then without a window again.</summary>
            public static void WithMainWindow(Action action)
            {
                var frame = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IFrame>(MAIN_FRAME);
                SystemInstances.Engine.Frame = frame;
                try
                {
                    action();
                }
                finally
                {
                    SystemInstances.Engine.Frame = null;
                    frame.Form.Dispose();
                }
            }
        }

        public class TestDescription : IDeviceDescription, IDeviceInfo
        {
            public IDeviceIdentification DeviceIdentification { get; set; }
            public IDeviceInfo DeviceInfo => this;
            public bool AllowTopLevel => true;
            public bool HideInCatalogue => false;
            public string Name { get; set; }
            public string Description => Name;
            public string Vendor => "Test";
            public string OrderNumber => null;
            public int[] Categories => new int[0];
            public string[] Families => new string[0];
            public string Custom => null;
        }

        /// <summary>The host's device repository with the descriptions the tests install (part 176 is not in this test's program).</summary>
        [TypeGuid("{4E8A1D73-2C5B-4F06-9A3E-7B1D6C2F8E45}")]
        public class TestDeviceRepository : IDeviceRepository7
        {
            static readonly System.Collections.Generic.List<IDeviceDescription> s_devices = new System.Collections.Generic.List<IDeviceDescription>();

            public static TestDescription Install(int type, string id, string version, string name)
            {
                var description = new TestDescription { DeviceIdentification = new Identification { Type = type, Id = id, Version = version }, Name = name };
                s_devices.Add(description);
                return description;
            }

            class Collection : System.Collections.ArrayList, IDeviceCollection
            {
                public Collection(System.Collections.ICollection devices) : base(devices) { }
            }

            public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) => new Identification { Type = nType, Id = stId, Version = stVersion };
            public IDeviceCollection GetAllDevices() => new Collection(s_devices);
            public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId) => new Collection(s_devices);
            public IRepositorySourceCollection Sources => throw new NotSupportedException();
            public IDeviceCollection GetAllDevices(IRepositorySource source) => throw new NotSupportedException();
            public IDeviceDescription GetDevice(IDeviceIdentification deviceId) =>
                s_devices.Find(d => d.DeviceIdentification.Type == deviceId.Type && d.DeviceIdentification.Id == deviceId.Id && d.DeviceIdentification.Version == deviceId.Version);
            public event DescriptionEventHandler DescriptionInstalled { add { } remove { } }
            public event DescriptionEventHandler DescriptionUninstalled { add { } remove { } }
            public event DescriptionEventHandler DescriptionUpdated { add { } remove { } }
        }

        /// <summary>A raiser of events, as a system instance of the family is one.</summary>
        class Source : IEventSource
        {
            public EventCategory Category => EventCategory.ProjectTree;
            public void PublishEvents() { }
            public void RevokeEvents() { }
            public void Dispose() { }
        }

        static readonly Guid DEVICE_ADD_INSERT_CATALOGUE = new Guid("{4957C024-8E07-4A58-8925-EDF8CAACAFA9}");
        static readonly Guid PACKAGE_MANAGER = new Guid("{7d20f8e2-a557-47ff-abab-70d417887ac3}");

        /// <summary>The product line's device list beside the program (Common/Device/Device.xml): a controller, a module users may not add, and a controller of the EtherCAT redundancy series with one EtherCAT port.</summary>
        const string DEVICE_LIST =
            "<DeviceList>" +
            "<Device Type='4096' Id='1013 0001' Version='1.2.0.0' Series='AX-3' CompatibleVer='1.*'><ProdType>Master_Module</ProdType><Name>AX-308E</Name></Device>" +
            "<Device Type='4097' Id='1013 1016' Version='1.0.0.0' Series='AX-3'><ProdType>DIO</ProdType><Name>AS16AP</Name><DeviceNodeInfo CanAddByUser='false'/></Device>" +
            "<Device Type='4096' Id='1013 0864' Version='1.0.0.0' Series='AX-864'><ProdType>Master_Module</ProdType><Name>AX-864E</Name>" +
            "<PortList><Port Id='1' BusType='EtherCAT'/></PortList></Device>" +
            "</DeviceList>";

        /// <summary>
        /// The host's package manager command (not in the stand-in host): the package it installs brings the device descriptions
        /// its arguments name ("type|id|version|name") into the host's device repository.
        /// </summary>
        [TypeGuid("{7d20f8e2-a557-47ff-abab-70d417887ac3}")]
        public class PackageManagerCommand : PELTELOR.ElreVia.Core.Commands.IStandardCommand
        {
            public Guid Category => Guid.Empty;
            public string Name => "Package Manager";
            public string Description => Name;
            public string ToolTipText => Name;
            public System.Drawing.Icon SmallIcon => null;
            public System.Drawing.Icon LargeIcon => null;
            public string[] BatchCommand => new[] { "tools", "packagemanager" };
            public string[] CreateBatchArguments() => new string[0];
            public void ExecuteBatch(params string[] arguments)
            {
                foreach (string[] device in arguments.Select(a => a.Split('|')))
                    TestDeviceRepository.Install(int.Parse(device[0]), device[1], device[2], device[3]);
            }
            public void AddedToUI() { }
            public void RemovedFromUI() { }
            public bool Enabled => true;
            public bool IsVisible(bool bContextMenu) => true;
        }

        [Fact]
        public void AfterAPackageIsInstalled_TheDeviceRepositoryServiceListsItsProducts_AndTheCatalogueHidesThoseUsersMayNotAdd()
        {
            HostC.Start();
            string list = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device", "Device.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(list));
            File.WriteAllText(list, DEVICE_LIST);
            IEventManager events = ComponentManager.Singleton.CreateInstance<IEventMgrFactory>(EVENT_MGR_FACTORY).Create();
            int changed = 0;
            EventHandler<EventArgs> onChanged = (sender, e) => changed++;
            events.AddEventHandler(EventNameConstants.PRODUCT_LIST_DEVICE_REPO_CHANGED, onChanged);

            SystemInstances.Engine.CommandManager.ExecuteCommand(PACKAGE_MANAGER, "4096|1013 0001|1.3.0.0|AX-308E", "4097|1013 1016|1.0.0.0|AS16AP");

            events.RemoveEventHandler(EventNameConstants.PRODUCT_LIST_DEVICE_REPO_CHANGED, onChanged);
            Assert.Equal(1, changed);
            var repository = (IDiaDeviceRepository)ComponentManager.Singleton.InstanceFactory.GetSystemInstance("PelreLin.FenlaRex.Core.Services.DiaDeviceRepository");
            // The installed 1.3.0.0 is taken in by the listed 1.2.0.0 (compatible with 1.*); 2.0.0.0 is not compatible.
            Assert.True(repository.GetDeviceProperty(4096, "1013 0001", "1.3.0.0", null, out IDiaDeviceProperty controller));
            Assert.Equal("1.3.0.0", controller.Id.Version);
            Assert.Equal("AX-308E", controller.ProductName);
            Assert.True(controller.IsInstalled);
            Assert.False(repository.GetDeviceProperty(4096, "1013 0001", "2.0.0.0", null, out _));

            string folder = Path.Combine(Path.GetTempPath(), "catalogue-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            IProject project = SystemInstances.Engine.Projects.CreateProject(folder, "Catalogue", ProjectAttributes.Primary);
            try
            {
                IObject device = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY).Create(new[] { "4096", "1013 0001", "1.3.0.0" });
                Guid plc = HostC.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), device, "PLC", -1);
                var catalogue = ComponentManager.Singleton.CreateInstance<IDeviceCatalogueFactory2>(DEVICE_ADD_INSERT_CATALOGUE);
                var module = new TestDescription { DeviceIdentification = new Identification { Type = 4097, Id = "1013 1016", Version = "1.0.0.0" }, Name = "AS16AP" };

                Assert.True(catalogue.Match(HostC.ObjectMgr.GetMetaObjectStub(project.Handle, plc), module, null, out bool hidden, AddDeviceContext.AddNormal));
                Assert.True(hidden);
                Assert.False(catalogue.Match(HostC.ObjectMgr.GetMetaObjectStub(project.Handle, plc), module, null, out hidden, AddDeviceContext.Replace));
            }
            finally
            {
                project.Close();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheEventManager_HandsARaisedEventToItsHandlers_WithItsRaiserOnTheEventStack()
        {
            HostC.Start();
            IEventManager events = ComponentManager.Singleton.CreateInstance<IEventMgrFactory>(EVENT_MGR_FACTORY).Create();
            var raiser = new Source();
            string name = "ServicesTests.Changed." + Guid.NewGuid();
            Assert.True(events.AddEventPublisher(name, new EventPublisher<UnhandledExceptionEventArgs>(raiser)));
            Assert.False(events.AddEventPublisher(name, new EventPublisher<UnhandledExceptionEventArgs>(new Source())));
            UnhandledExceptionEventArgs received = null;
            System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<string, IEventSource>> stack = null;
            EventHandler<UnhandledExceptionEventArgs> handler = (sender, e) =>
            {
                received = e;
                stack = events.GetEventStackSnapshot();
            };
            events.AddEventHandler(name, handler);
            var args = new UnhandledExceptionEventArgs("changed", false);

            events.RaiseEvent(name, raiser, args);

            Assert.Same(args, received);
            Assert.Equal(name, stack.Single().Key);
            Assert.Same(raiser, stack.Single().Value);
            Assert.Equal(0, events.EventStackDeeps);
            Assert.True(events.RemoveEventPublisher(name));
            GC.KeepAlive(handler);
        }

        static readonly Guid UNDO_MANAGER = new Guid("{59C170AC-CC12-4B96-8F59-92D1B7439EE7}");

        /// <summary>An editor's configuration change, as an editor hands it to the undo manager.</summary>
        class Change : IEditorConfigAction
        {
            public bool Succeeds;
            public int RolledBack, Undone, Redone;
            public uint ActionId { get; set; }
            public bool CanExecute() => true;
            public bool Execute() => Succeeds;
            public void Rollback() => RolledBack++;
            public void Undo() => Undone++;
            public void Redo() => Redone++;
            public void Cleanup() { }
            public void UpdateActionInfo(IPSNode node, EditActionType type) { }
            public IPSNode NodeInAction => null;
            public EditActionType ActionType => EditActionType.EditorConfig;
            public void UpdateStationId() { }
            public INativeConfigAction NativeAction { get; set; }
        }

        [Fact]
        public void TheUndoManager_RollsBackAFailedChange_UndoesAndRedoesADoneOne_ButNotWhileOnline()
        {
            HostC.Start();
            string folder = Path.Combine(Path.GetTempPath(), "undo-" + Guid.NewGuid().ToString("N"));
            IProject project = SystemInstances.Engine.Projects.CreateProject(folder, "Undo", ProjectAttributes.Primary);
            try
            {
                HostC.WithMainWindow(() =>
                {
                    IConfigUndoManager undo = ComponentManager.Singleton.CreateInstance<IConfigUndoManager>(UNDO_MANAGER);
                    var failing = new Change { Succeeds = false, ActionId = undo.GenerateActionId() };
                    undo.AddAction(failing);
                    Assert.Equal(1, failing.RolledBack);
                    Assert.False(undo.CanUndo());

                    var done = new Change { Succeeds = true, ActionId = undo.GenerateActionId() };
                    undo.AddAction(done);
                    var onlineMgr = (PELTELOR.ElreVia.StandIn.OnlineManager)SystemInstances.OnlineMgr;
                    var application = new OnlineApplication(Guid.NewGuid(), Guid.NewGuid(), null);
                    onlineMgr.AttachApplication(application);
                    Assert.False(undo.CanUndo());
                    onlineMgr.DetachApplication(application.ApplicationGuid);
                    Assert.True(undo.CanUndo());

                    undo.Undo();
                    Assert.Equal(1, done.Undone);
                    Assert.True(undo.CanRedo());
                    undo.Redo();
                    Assert.Equal(1, done.Redone);
                    Assert.True(undo.CanUndo());
                    Assert.Equal(0, done.RolledBack);
                });
            }
            finally
            {
                project.Close();
            }
        }

        [Fact]
        public void FileSaveProject_ChosenFromTheWindowsMenu_RunsThroughTheCommandManager()
        {
            HostC.Start();
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.GetTempPath(), "Saved-" + Guid.NewGuid().ToString("N"), ProjectAttributes.Primary);
            var commandMgr = (ICommandManager3)SystemInstances.Engine.CommandManager;
            var executed = new System.Collections.Generic.List<Guid>();
            EventHandler<CommandExecutedEventArgs> onExecuted = (s, e) => executed.Add(e.CommandGuid);
            commandMgr.CommandExecuted += onExecuted;
            try
            {
                HostC.WithMainWindow(() =>
                {
                    ToolStripMenuItem file = SystemInstances.Engine.Frame.Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "File");
                    file.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Save Project").PerformClick();
                });

                Assert.Equal(new[] { new Guid("{C5F08A31-7E62-4B9D-8D14-2A6E9F0B7C58}") }, executed);
                Assert.True(File.Exists(project.Path));
            }
            finally
            {
                commandMgr.CommandExecuted -= onExecuted;
                project.Close();
            }
        }

        /// <summary>
        /// The window's navigators (181's, as the frame opens them): the devices view shows the project's devices, but not
        /// a hidden one (the device factory's hidden flag, as the redundancy editor makes it); the POUs view shows the
        /// other objects at the top, but not the archive object that 044's navigator extension filters.
        /// </summary>
        [Fact]
        public void MainWindow_NavigatorsShowThePrimaryProject_WithoutTheArchiveObjectAndHiddenDevices()
        {
            HostC.Start();
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.GetTempPath(), "Navigators-" + Guid.NewGuid().ToString("N"), ProjectAttributes.Primary);
            try
            {
                var devices = (IObjectFactory)ComponentManager.Singleton.CreateInstance(DEVICE_OBJECT_FACTORY);
                HostC.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), devices.Create(new[] { "4096", "1000 0001", "1.0.0.0" }), "Controller", -1);
                HostC.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), devices.Create(new[] { "4096", "1000 0001", "1.0.0.0", "", "2" }), "RedundancyDevice_1", -1);
                HostC.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.POUObject(), "Plain", -1);
                if (!HostC.ObjectMgr.GetProjectStructure(project.Handle).GetNodes().Any(n => n.GetName(false) == "ArchiveObject"))
                    HostC.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new PelreLin.FenlaRex.Core.ProjectArchive.DeltaDevicesArchiveObject(), "ArchiveObject", -1);
                HostC.WithMainWindow(() =>
                {
                    var navigators = SystemInstances.Engine.Frame.GetViews().OfType<INavigatorControl>().ToArray();
                    var devicesView = navigators.Single(n => n.StructuredViewGuid == TypeGuidConstants.GUID_DEV_STRUCT_VIEW_GUID);
                    Assert.Equal(project.Handle, devicesView.ProjectHandle);
                    Assert.Equal(new[] { Path.GetFileNameWithoutExtension(project.Path), "Controller" }, Rows(devicesView));
                    Assert.Equal(new[] { Path.GetFileNameWithoutExtension(project.Path), "Plain" }, Rows(navigators.Single(n => n.StructuredViewGuid == new Guid(TypeGuidConstants.POU_STRUCT_VIEW_GUID))));
                });
            }
            finally
            {
                project.Close();
            }

            // The lines the user sees: the items of the list in the navigator's tree table.
            string[] Rows(INavigatorControl navigator) => ((Control)navigator).Controls.OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single()
                .Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        [Fact]
        public void TheOnlineMonitor_IsOnlineOnlyWhileAnApplicationIsLoggedIn()
        {
            HostC.Start();
            var monitor = (IOnlineMonitor)ComponentManager.Singleton.InstanceFactory.GetSystemInstance("PelreLin.FenlaRex.Core.OnlineMonitor");
            var onlineMgr = (PELTELOR.ElreVia.StandIn.OnlineManager)SystemInstances.OnlineMgr;
            var application = new OnlineApplication(Guid.NewGuid(), Guid.NewGuid(), null);

            onlineMgr.AttachApplication(application);
            Assert.True(monitor.IsOnlineMode());
            Assert.Same(application, monitor.GetApplication(application.ApplicationGuid));
            onlineMgr.DetachApplication(application.ApplicationGuid);
            Assert.False(monitor.IsOnlineMode());
        }

        /// <summary>The host's select-device dialog as the user answers it: the controller found behind the gateway.</summary>
        [TypeGuid("{0B6F3E21-7C4A-4D58-9E16-2A8C5D7B3F90}")]
        public class PickingSelectDeviceServiceProvider : ICustomSelectDeviceServiceProvider
        {
            public static string Gateway = "Gateway-1";
            public static readonly Target Picked = new Target { Name = "AX-308E", Address = new Address("0301.1002") };
            public static readonly Identification PickedId = new Identification { Type = 4096, Id = "1013 0001", Version = "1.2.0.0" };

            public ISelectDeviceService GetCustomSelectDeviceService() => new Service();

            class Service : ISelectDeviceService3
            {
                public void Invoke(IWin32Window owner, out string stGateway, out ITargetDescription2 targetDescription, out IDeviceIdentification deviceIdentification)
                {
                    stGateway = Gateway;
                    targetDescription = Picked;
                    deviceIdentification = PickedId;
                }

                public void InvokeWithFilter(IWin32Window owner, out string stGateway, out ITargetDescription2 targetDescription, out IDeviceIdentification deviceIdentification,
                    IDeviceIdentification filterDeviceId, IGateway gateway, bool bFilterByType, bool bFilterById)
                {
                    Invoke(owner, out stGateway, out targetDescription, out deviceIdentification);
                }
            }
        }

        public class Target : ITargetDescription2
        {
            public string Name { get; set; }
            public IDeviceAddress Address { get; set; }
        }

        public class Address : IDeviceAddress
        {
            readonly string _text;
            public Address(string text) { _text = text; }
            public override string ToString() => _text;
        }

        public class Identification : IDeviceIdentification
        {
            public int Type { get; set; }
            public string Id { get; set; }
            public string Version { get; set; }
        }

        [Fact]
        public void TheOnlineService_RemembersTheDevicePickedInTheSelectDeviceDialog()
        {
            HostC.Start();
            var service = (ICustomizedOnlineService)ComponentManager.Singleton.InstanceFactory.GetSystemInstance("PelreLin.FenlaRex.Core.Services.CustomizedOnlineService");
            service.SetIsFromProject(false);

            IOnlineDevicePath picked = service.BrowseOnlineDevice();

            Assert.Equal("AX-308E", picked.Name);
            Assert.Equal("Gateway-1", picked.Gateway);
            Assert.Equal("0301.1002", picked.Address);
            Assert.Equal("1013 0001", picked.Id);
            Assert.Equal("4096", picked.Type);
            Assert.Equal("1.2.0.0", picked.Version);
            Assert.Same(picked, service.GetOnlineDevice(picked.Uid));
            Assert.Same(picked, service.GetDefaultOnlineDevice());
            Assert.Null(service.GetOnlineDevice("Gateway-1/0301.9999"));
        }

        [Fact]
        public void AnEtherCATService_IsNotSentWithoutAMaster()
        {
            HostC.Start();
            IETCServices services = ComponentManager.Singleton.CreateInstance<IETCServices>(ETC_SERVICES);

            Assert.False(services.SendETCService(ETCOnlineServiceType.CoEService, null, null, null, null));
            Assert.Throws<ArgumentNullException>(() => services.SendAsyncService(null));
        }

        /// <summary>The host's application object, as the project holds it.</summary>
        public class Application : IApplicationObject9
        {
            public IMetaObject MetaObject { get; set; }
            public Guid ApplicationGuid => MetaObject.ObjectGuid;
            public Guid ParentApplicationGuid => Guid.Empty;
            public Guid DeviceGuid { get; set; }
        }

        [Fact]
        public void AfterADeviceUpdate_TheTagSharingFileOfTheProject_ListsItsControllerAndApplication()
        {
            HostC.Start();
            string folder = Path.Combine(Path.GetTempPath(), "tagsharing-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            IProject project = SystemInstances.Engine.Projects.CreateProject(folder, "Machine", ProjectAttributes.Primary);
            try
            {
                int handle = project.Handle;
                IObject device = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY).Create(new[] { "4096", "1013 0001", "1.0.0.0" });
                Guid deviceGuid = HostC.ObjectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), device, "PLC", -1);
                Guid appGuid = HostC.ObjectMgr.AddObject(handle, deviceGuid, Guid.NewGuid(), new Application { DeviceGuid = deviceGuid }, "App", -1);

                SystemInstances.Engine.CommandManager.ExecuteCommand(UPDATE_DEVICE_COMMAND,
                    handle.ToString(), "4096", "1013 0001", "1.1.0.0", deviceGuid.ToString());

                string metaFile = Path.Combine(folder, "Machine.tgs");
                JObject meta;
                using (var zip = ZipFile.Read(metaFile))
                using (var reader = new StreamReader(zip["Project.json"].OpenReader()))
                    meta = JObject.Parse(reader.ReadToEnd());
                JToken controller = meta["Controllers"].Single();
                Assert.Equal("PLC", (string)controller["Name"]);
                Assert.Equal("1.1.0.0", (string)controller["Version"]);
                JToken application = controller["Applications"].Single();
                Assert.Equal("App", (string)application["Name"]);
                Assert.Equal(appGuid, (Guid)application["ObjectGuid"]);
            }
            finally
            {
                project.Close();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ADescriptionFileRegister_MapsToItsMemoryAddressAndBack()
        {
            // Bit device M: user numbers from word 10 on, 160 bits at 0x100; word register D in hexadecimal at 0x200.
            var bits = new PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit(System.Xml.Linq.XElement.Parse(
                "<Device Name=\"M\" NumSys=\"DECIMAL\" ObjType=\"BIT\" IsDotAvbl=\"1\"><Address-1 UserRange=\"10\" AHAddr=\"0x100\" AddrLen=\"160\"/></Device>"));
            var words = new PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit(System.Xml.Linq.XElement.Parse(
                "<Device Name=\"D\" NumSys=\"HEXADECIMAL\" IsDotAvbl=\"0\"><Address-1 UserRange=\"0\" AHAddr=\"0x200\" AddrLen=\"64\"/></Device>"));

            Assert.True(PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit.ConvertToHexMemAddress(bits, "10.3", out ulong bitAddress));
            Assert.Equal(0x103UL, bitAddress);
            Assert.True(PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit.ConvertToUserAddress(new System.Collections.Generic.List<PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit> { bits }, bitAddress, out string bitRegister));
            Assert.Equal("M10.3", bitRegister);

            Assert.True(PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit.ConvertToUserAddress(new System.Collections.Generic.List<PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit> { words }, 0x21AUL, out string wordRegister));
            Assert.Equal("D1A", wordRegister);
            Assert.True(PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit.ConvertToHexMemAddress(words, wordRegister.Substring(1), out ulong wordAddress));
            Assert.Equal(0x21AUL, wordAddress);
        }

        [Fact]
        public void ADescriptionFile_ListsEveryParameterOutsideAGroup_AsAnOrphan()
        {
            foreach (var orphans in new[] { new[] { 3, 7, 9 }, new[] { 3, 9 }, new[] { 3, 4, 6, 8 }, new[] { 5 } })
            {
                var ddf = new System.Xml.XmlDocument();
                ddf.LoadXml("<DDF><Parameter><OrigVersion FWVer=\"1.00\"><Group><Main Name=\"Main\" GroupAttr=\"\" ParamNo=\"1-2\"/></Group><Param><Param-1/><Param-2/>"
                    + string.Concat(orphans.Select(n => "<Param-" + n + "/>")) + "</Param></OrigVersion></Parameter></DDF>");

                Assert.Equal(1, new PelreLin.DranoVel.Product.DDF.Parser.Parser(ddf).GetParameterGroupList("1.00", out var groups));
                Assert.Equal("Orphans", groups.Last().GroupName);
                Assert.Equal(orphans, groups.Last().paramnumber);
            }
        }

        [Fact]
        public void ADescriptionFile_InChinese_TranslatesEveryName_AlsoBesideShortAttributes()
        {
            var ddf = new System.Xml.XmlDocument();
            ddf.LoadXml("<DDF><Parameter><OrigVersion FWVer=\"1.00\"><Param-1 Name=\"Speed\" Name_CHT=\"Speed-TW\" Max=\"10\"/><Param-2 Name=\"Torque\" Name_CHT=\"Torque-TW\"/>"
                + "</OrigVersion></Parameter></DDF>");

            Assert.Equal(1, new PelreLin.DranoVel.Product.DDF.Parser.Parser(ddf).GetVersionNodeContent("Parameter", "1.00", out var parameters, PelreLin.DranoVel.Product.DDF.Parser.LanguageType.zh_tw));
            Assert.Equal(new[] { "Speed-TW", "Torque-TW" }, System.Xml.Linq.Extensions.Attributes(parameters.Descendants(), "Name").Select(a => a.Value));
        }

        [Fact]
        public void AnEtherCATMaster_AddedBelowANodeUnderTheController_IsCheckedAgainstTheControllersRedundancy()
        {
            HostC.Start();
            string list = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device", "Device.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(list));
            File.WriteAllText(list, DEVICE_LIST);
            SystemInstances.Engine.CommandManager.ExecuteCommand(PACKAGE_MANAGER, "4096|1013 0864|1.0.0.0|AX-864E");
            var ids = ComponentManager.Singleton.CreateInstance<PelreLin.FenlaRex.Devices.Interface.IDiaDeviceIdentificationFactory>(new Guid("{F5282349-ABBD-4A9C-AB99-6112B7D0B0BB}"));
            PelreLin.FenlaRex.Devices.Interface.IDevice controller = ComponentManager.Singleton.CreateInstance<PelreLin.FenlaRex.Devices.Interface.IDeviceFactory>(new Guid("{7FBF0198-F451-47CC-A9D0-E107E979CC61}"))
                .Create(ids.Create(4096, "1013 0864", "1.0.0.0", PelreLin.FenlaRex.Devices.Interface.DeviceCategory.Controller, PelreLin.FenlaRex.Devices.Interface.ProductType.Master_Module, "", "", ""));
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.GetTempPath(), "Redundancy-" + Guid.NewGuid().ToString("N"), ProjectAttributes.Primary);
            APEnvironment.DeviceMgr.AddDevice(controller);
            try
            {
                var devices = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
                var plc = (IDeviceObject)devices.Create(new[] { "4096", "1013 0864", "1.0.0.0" });
                // The redundancy line takes the controller's only EtherCAT port: no master can be added.
                plc.DeviceParameterSet.AddParameter(1, "EtherCATRedundancy", default(AccessRight), default(AccessRight), ChannelType.None, "DINT").Value = "1";
                HostC.ObjectMgr.AddObject(project.Handle, Guid.Empty, controller.InstanceId, plc, "PLC", -1);
                Guid folder = HostC.ObjectMgr.AddObject(project.Handle, controller.InstanceId, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.FolderObject(), "Masters", -1);
                var masterObject = (IDeviceObject5)devices.Create(new[] { "64", "16F7 0290", "1.0.0.0" });
                IPSNode folderNode = HostC.ObjectMgr.GetProjectStructure(project.Handle).FindNode(folder, true);
                var validator = ComponentManager.Singleton.CreateInstance<IValidatorFactory>(new Guid("{ADD2F3F1-E90E-478D-98A3-ED5679186353}"))
                    .GetValidators(masterObject.DeviceIdentificationNoSimulation).OfType<PelreLin.FenlaRex.Core.Validator.EcatRedundancyAddValidator>().Single();
                var result = new ValidationResult();

                Assert.False(validator.ValidateBeforeAdd(masterObject, folderNode, result));
                Assert.Single(result.Messages);
            }
            finally
            {
                project.Close();
                APEnvironment.DeviceMgr.RemoveDevice(controller);
            }
        }

        /// <summary>A controller that finishes an EtherCAT service at once and, as the async pattern asks, still calls back.</summary>
        class EtcController : IOnlineDevice
        {
            byte[] _reply;
            public bool IsConnected => true;
            public void Connect() { }
            public void Disconnect() { }
            public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => new PELTELOR.ElreVia.StandIn.TaggedServiceWriter(usServiceGroup, usService);

            public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState)
            {
                var reply = new PELTELOR.ElreVia.StandIn.TaggedServiceWriter(23, 1);
                reply.AddComplexTag(0x81).AddDataTag(0x04, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40).Write((byte)1);
                _reply = reply.GetContent();
                var done = new Done(asyncState);
                callback?.Invoke(done);
                return done;
            }

            public IServiceReader EndExecuteService(IAsyncResult asyncResult) => new PELTELOR.ElreVia.StandIn.ServiceReader(_reply);
        }

        class Done : IAsyncResult
        {
            internal Done(object state) { AsyncState = state; }
            public object AsyncState { get; }
            public System.Threading.WaitHandle AsyncWaitHandle { get; } = new System.Threading.ManualResetEvent(true);
            public bool CompletedSynchronously => true;
            public bool IsCompleted => true;
        }

        /// <summary>The EtherCAT services of a master whose controller is given (no project host to look it up).</summary>
        class EtcServices : PelreLin.FenlaRex.Core.Services.ETCServices
        {
            internal EtcServices(IOnlineDevice device) : base(device, new Group23()) { }
            protected override IMetaObjectStub HostMetaObjectStub => null;
        }

        class Group23 : PelreLin.FenlaRex.Core.Services.IEtcCommandGroupSelector
        {
            public long GetCommandGroup(IMetaObjectStub mos) => 23;
        }

        [Fact]
        public void AnEtherCATServiceTheControllerFinishesAtOnce_EndsOnce_WhenTheControllerAlsoCallsBack()
        {
            HostC.Start();
            var services = new EtcServices(new EtcController());
            int ended = 0;
            var service = new PelreLin.FenlaRex.Core.Services.ETCOnlineService(services) { ReferenceNumber = Guid.Empty, ReaderCallback = (reader, etc) => true, ServiceEndCallback = ar => ended++ };

            Assert.True(services.SendAsyncService(service));
            Assert.Equal(1, ended);
            services.CloseService();
        }
    }
}
