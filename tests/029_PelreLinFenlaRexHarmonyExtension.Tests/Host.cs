using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.StandIn;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PelreLin.FenlaRex.HarmonyHub.Itf;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Tests
{
    /// <summary>
    /// The program as the tests run it: the host started from the test bin/, the patch hub told that all system instances are
    /// ready (029's patcher then applies its patches), the device descriptions of an EtherCAT master and two slave types installed,
    /// and the scan extension's option to read the alias from the slave register off (the stand-in has no EtherCAT master).
    /// </summary>
    static class Host
    {
        internal const string MASTER_ID = "16F7 0290";
        internal const string SLAVE_A = "2_0A0A0001";
        internal const string SLAVE_B = "2_0B0B0002";
        const string VERSION = "1.0.0.0";
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");
        static readonly object s_lock = new object();
        static bool s_bStarted;

        internal static void Start()
        {
            lock (s_lock)
            {
                if (s_bStarted)
                    return;
                s_bStarted = true;
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
                // The family's device list beside the program (read by 044's device repository): the master and the slave types.
                string list = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device", "Device.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(list));
                File.WriteAllText(list, "<DeviceList>"
                    + "<Device Type='64' Id='" + MASTER_ID + "' Version='" + VERSION + "' Series='T'><ProdType>Plc</ProdType><Name>Master</Name></Device>"
                    + "<Device Type='65' Id='" + SLAVE_A + "' Version='" + VERSION + "' Series='T'><ProdType>DIO</ProdType><Name>Coupler A</Name></Device>"
                    + "<Device Type='65' Id='" + SLAVE_B + "' Version='" + VERSION + "' Series='T'><ProdType>DIO</ProdType><Name>Terminal B</Name></Device>"
                    + "</DeviceList>");
                ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
                ComponentManager.Singleton.CreateSystemInstances(null);
                SystemInstances.Engine.Initialize();
                ((IEngine2)SystemInstances.Engine).SetMessageService(Messages);
                // The main window with the device navigator (the scan extension reads the device selected there).
                if (SystemInstances.Engine.Frame == null)
                    SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(MAIN_FRAME);
                Navigator = (DeviceNavigator)SystemInstances.Engine.Frame.OpenView(DeviceNavigatorFactory.TypeGuid, null);
                TestDeviceRepository.Install(Description(64, MASTER_ID, "Master", new DescriptionConnector(1, ConnectorRole.Parent, 64)));
                TestDeviceRepository.Install(Description(65, SLAVE_A, "Coupler A", new DescriptionConnector(1, ConnectorRole.Child, 65)));
                TestDeviceRepository.Install(Description(65, SLAVE_B, "Terminal B", new DescriptionConnector(1, ConnectorRole.Child, 65)));
                SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey("{A67FA023-22B9-4140-BAB9-0BFC9D0E1A02}")["ReadAliasFromADO0x12"] = false;
            }
        }

        internal static readonly MessageRecorder Messages = new MessageRecorder();

        static readonly Guid MAIN_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        /// <summary>The device navigator of the main window.</summary>
        internal static DeviceNavigator Navigator;

        static TestDescription Description(int nType, string stId, string stName, params IConnector[] connectors)
        {
            var list = new DescriptionConnectors();
            list.AddRange(connectors);
            return new TestDescription { DeviceIdentification = new Identification { Type = nType, Id = stId, Version = VERSION }, Info = new Info { Name = stName }, Connectors = list };
        }

        /// <summary>A device object (028) of the installed description, added to the project below the parent.</summary>
        internal static Guid AddDevice(int nProject, Guid parent, int nType, string stId, string stName)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
            IObject device = factory.Create(new[] { nType.ToString(), stId, VERSION });
            return SystemInstances.ObjectMgr.AddObject(nProject, parent, Guid.NewGuid(), device, stName, -1);
        }

        /// <summary>Selects the object in the navigator of the primary project.</summary>
        internal static void Select(IProject project, Guid objectGuid)
        {
            project.SelectedSVNodes = new[] { (ISVNode)SystemInstances.ObjectMgr.GetProjectStructure(project.Handle).FindNode(objectGuid, true) };
            Navigator.SelectedSVNodes = project.SelectedSVNodes;
        }

        /// <summary>The scan dialog for the master as the scan command opens it, shown; its Shown handlers have run.</summary>
        internal static DeviceScanForm ShowScanDialog(IDeviceObject master)
        {
            var form = new DeviceScanForm { RootDevice = master, Type = 64 };
            form.ScanFactory = new EthercatScanFactory();
            bool bShown = false;
            form.Shown += (sender, e) => bShown = true;
            form.Show();
            for (int i = 0; i < 100 && !bShown; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Application.DoEvents();
            return form;
        }

        internal static T Field<T>(object instance, string stName) where T : class
        {
            return instance.GetType().GetField(stName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(instance) as T;
        }
    }

    /// <summary>The host's device navigator (its persistence guid is that of the device structure): only its selection matters here.</summary>
    class DeviceNavigator : IView, INavigatorControl
    {
        public Guid StructuredViewGuid => new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
    }

    [TypeGuid("{5B7E0C2D-91A4-4F36-8D1E-2C6A3F9B7E41}")]
    public class DeviceNavigatorFactory : IViewFactory
    {
        internal static readonly Guid TypeGuid = new Guid("{5B7E0C2D-91A4-4F36-8D1E-2C6A3F9B7E41}");
        public IView Create() => new DeviceNavigator();
    }

    /// <summary>A primary project with an EtherCAT master (selected) and the slaves the test configures below it.</summary>
    sealed class MasterProject : IDisposable
    {
        readonly IProject _project;

        internal MasterProject(params string[] slaveIds)
        {
            Host.Start();
            _project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".project"), true);
            Master = Host.AddDevice(_project.Handle, Guid.Empty, 64, Host.MASTER_ID, "EtherCAT_Master");
            ((IDriverInfo5)((IDeviceObject2)MasterDevice).DriverInfo).UpdateIOsInStop = true;
            for (int i = 0; i < slaveIds.Length; i++)
                Host.AddDevice(_project.Handle, Master, 65, slaveIds[i], "Slave" + (i + 1));
            Host.Select(_project, Master);
        }

        internal Guid Master { get; }

        internal int Handle => _project.Handle;

        internal IDeviceObject MasterDevice => (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(_project.Handle, Master).Object;

        public void Dispose()
        {
            _project.SelectedSVNodes = new ISVNode[0];
            Host.Navigator.SelectedSVNodes = new ISVNode[0];
            _project.Close();
        }
    }

    /// <summary>
    /// The EtherCAT master the tests play, reached through the master's online device: it answers the scan service (in the stand-in
    /// host's layout) with its slaves, and its PLC shell answers the program state.
    /// </summary>
    class Controller : IOnlineDevice16
    {
        internal readonly List<(uint vendor, uint product, ushort address, ushort alias)> Slaves = new List<(uint, uint, ushort, ushort)>();
        internal readonly List<string> ShellCommands = new List<string>();
        internal string ProgramState = "[Stop]";
        internal bool Connected;

        public bool IsConnected => Connected;
        public void Connect() { Connected = true; }
        public void Disconnect() { Connected = false; }
        public void SharedConnect(object token) { Connected = true; }
        public void SharedDisconnect(object token) { Connected = false; }
        public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => new TaggedServiceWriter(usServiceGroup, usService);

        internal readonly List<ushort> ServiceGroups = new List<ushort>();

        public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState)
        {
            var request = (TaggedServiceWriter)service;
            ServiceGroups.Add(request.ServiceGroup);
            var reply = new TaggedServiceWriter(request.ServiceGroup, request.Service);
            if (request.ServiceGroup == EthercatScanFactory.SCAN_SERVICE_GROUP && request.Service == EthercatScanFactory.SCAN_SERVICE)
            {
                foreach (var slave in Slaves)
                {
                    IComplexNodeWriter node = reply.AddComplexTag(EthercatScanFactory.TAG_SLAVE);
                    node.AddDataTag(EthercatScanFactory.TAG_VENDOR_ID, ContentAlignment.Align40).Write(slave.vendor);
                    node.AddDataTag(EthercatScanFactory.TAG_PRODUCT_CODE, ContentAlignment.Align40).Write(slave.product);
                    node.AddDataTag(EthercatScanFactory.TAG_STATION_ADDRESS, ContentAlignment.Align40).Write(slave.address);
                    node.AddDataTag(EthercatScanFactory.TAG_ALIAS, ContentAlignment.Align40).Write(slave.alias);
                }
            }
            var done = new Done(new ServiceReader(reply.GetContent()));
            callback?.Invoke(done);
            return done;
        }

        public IServiceReader EndExecuteService(IAsyncResult asyncResult) => (IServiceReader)asyncResult.AsyncState;
        public IAsyncResult BeginExecuteThreadedService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState, int nManagedThreadId) => BeginExecuteService(service, callback, asyncState);
        public IPLCShellServiceHandler CreatePLCShellServiceHandler() => new Shell(this);
        public IFileUpload CreateFileUpload(Stream localStream, string stRemoteFileName) { throw new NotSupportedException(); }
        public IFileDownload CreateFileDownload(Stream localStream, string stRemoteFileName) { throw new NotSupportedException(); }
        public IDirectoryFunctionService CreateDirFunctionService() { throw new NotSupportedException(); }
        public ILoggerServiceHandler CreateLoggerServiceHandler() { throw new NotSupportedException(); }
        public string[] ReadApplicationList() => new string[0];
        public void DeleteApplication(string stApplicationName) { throw new NotSupportedException(); }

        class Shell : IPLCShellServiceHandler
        {
            readonly Controller _controller;
            internal Shell(Controller controller) { _controller = controller; }

            public IAsyncResult BeginExecuteShellCommand(AsyncCallback callback, object state, string stCommand)
            {
                _controller.ShellCommands.Add(stCommand);
                var done = new Done(stCommand == "getprgstat" ? "Program state: " + _controller.ProgramState : "OK");
                callback?.Invoke(done);
                return done;
            }

            public string EndExecuteShellCommand(IAsyncResult asyncResult) => (string)asyncResult.AsyncState;
            public void CancelCommand(IAsyncResult asyncResult) { }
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

    /// <summary>The host's device repository with the descriptions the tests install (part 176 is not in this test's program).</summary>
    [TypeGuid("{8E2B4C61-0D3F-4A57-9B18-6C2F7E9A1D35}")]
    public class TestDeviceRepository : IDeviceRepository7
    {
        static readonly List<IDeviceDescription> s_devices = new List<IDeviceDescription>();

        internal static void Install(IDeviceDescription description) => s_devices.Add(description);

        class Collection : ArrayList, IDeviceCollection
        {
            public Collection(ICollection devices) : base(devices) { }
        }

        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) => new Identification { Type = nType, Id = stId, Version = stVersion };
        public IDeviceCollection GetAllDevices() => new Collection(s_devices);
        public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId) => new Collection(s_devices);
        public IRepositorySourceCollection Sources => throw new NotSupportedException();
        public IDeviceCollection GetAllDevices(IRepositorySource source) => new Collection(s_devices);
        public IDeviceDescription GetDevice(IDeviceIdentification deviceId) =>
            s_devices.Find(d => d.DeviceIdentification.Type == deviceId.Type && d.DeviceIdentification.Id == deviceId.Id);
        public event DescriptionEventHandler DescriptionInstalled { add { } remove { } }
        public event DescriptionEventHandler DescriptionUninstalled { add { } remove { } }
        public event DescriptionEventHandler DescriptionUpdated { add { } remove { } }
    }

    class Identification : IDeviceIdentification
    {
        public int Type { get; set; }
        public string Id { get; set; }
        public string Version { get; set; }
    }

    class Info : IDeviceInfo
    {
        public string Name { get; set; }
        public string Description => Name;
        public string Vendor => "Test";
        public string OrderNumber => string.Empty;
        public int[] Categories => new int[0];
        public string[] Families => new string[0];
        public string Custom => string.Empty;
    }

    class TestDescription : IDeviceDescription2
    {
        public IDeviceAttributesCollection Attributes => null;
        public IDeviceIdentification DeviceIdentification { get; set; }
        public Info Info;
        public IDeviceInfo DeviceInfo => Info;
        public bool AllowTopLevel => true;
        public bool HideInCatalogue => false;
        public IConnectorCollection Connectors { get; set; }
    }

    class DescriptionConnector : IConnector
    {
        public DescriptionConnector(int nId, ConnectorRole role, int nModuleType) { ConnectorId = nId; ConnectorRole = role; ModuleType = nModuleType; }
        public int ConnectorId { get; }
        public int HostPath => -1;
        public int ModuleType { get; }
        public string Interface => "Common.EtherCAT";
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole { get; }
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet => null;
        public IDeviceObject GetDeviceObject() => null;
    }

    class DescriptionConnectors : List<IConnector>, IConnectorCollection
    {
        public bool IsSynchronized => false;
        public object SyncRoot => this;
        public void CopyTo(Array array, int index) => ((ICollection)this).CopyTo(array, index);
    }

    class MessageRecorder : IMessageService
    {
        internal readonly List<string> Shown = new List<string>();
        public void Error(string stMessage) { Shown.Add(stMessage); }
        public void Warning(string stMessage) { Shown.Add(stMessage); }
        public void Information(string stMessage) { Shown.Add(stMessage); }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { Shown.Add(stMessage); return defaultResult; }
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { Shown.Add(stMessage); selection = null; return defaultResult; }
    }
}
