using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HighSpeedIO.Tests
{
    class Identification : IDeviceIdentification
    {
        public int Type { get; set; }
        public string Id { get; set; }
        public string Version { get; set; }
    }

    class ModuleIdentification : Identification, IModuleIdentification
    {
        public string ModuleId { get; set; }
    }

    /// <summary>The host's device repository with the descriptions the tests install (part 176 is not in this test's program).</summary>
    [TypeGuid("{2C6F8B14-7D3E-4A59-B0C2-9E1A5D7F3B68}")]
    public class TestDeviceRepository : IDeviceRepository7
    {
        static readonly List<IDeviceDescription> s_devices = new List<IDeviceDescription>();

        internal static void Install(IDeviceDescription description)
        {
            s_devices.RemoveAll(d => Same(d.DeviceIdentification, description.DeviceIdentification));
            s_devices.Add(description);
        }

        static bool Same(IDeviceIdentification a, IDeviceIdentification b) =>
            a.Type == b.Type && a.Id == b.Id && a.Version == b.Version
            && ((a as IModuleIdentification)?.ModuleId ?? string.Empty) == ((b as IModuleIdentification)?.ModuleId ?? string.Empty);

        class Collection : ArrayList, IDeviceCollection
        {
            public Collection(ICollection devices) : base(devices) { }
        }

        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) => new Identification { Type = nType, Id = stId, Version = stVersion };
        public IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId) =>
            new ModuleIdentification { Type = nType, Id = stId, Version = stVersion, ModuleId = stModuleId };
        public IDeviceCollection GetAllDevices() => new Collection(s_devices);
        public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId) => new Collection(s_devices);
        public IRepositorySourceCollection Sources => throw new NotSupportedException();
        public IDeviceCollection GetAllDevices(IRepositorySource source) => new Collection(s_devices);
        public IDeviceDescription GetDevice(IDeviceIdentification deviceId) => s_devices.Find(d => Same(d.DeviceIdentification, deviceId));
        public event DescriptionEventHandler DescriptionInstalled { add { } remove { } }
        public event DescriptionEventHandler DescriptionUninstalled { add { } remove { } }
        public event DescriptionEventHandler DescriptionUpdated { add { } remove { } }
    }

    /// <summary>An installed device description: its identification and connectors.</summary>
    class TestDescription : IDeviceDescription2
    {
        public IDeviceIdentification DeviceIdentification { get; set; }
        public IDeviceInfo DeviceInfo { get; set; }
        public bool AllowTopLevel => true;
        public bool HideInCatalogue => false;
        public IDeviceAttributesCollection Attributes => null;
        public IConnectorCollection Connectors { get; set; }
    }

    class TestDeviceInfo : IDeviceInfo4
    {
        public string Name { get; set; }
        public string Description => Name;
        public string Vendor => "Test vendor";
        public string OrderNumber => string.Empty;
        public int[] Categories => new int[0];
        public string[] Families => new string[0];
        public string Custom { get; set; } = string.Empty;
        public string DefaultInstanceName => Name;
        public System.Drawing.Icon Icon => null;
        public System.Drawing.Image Image => null;
        public IRepositoryFileReferenceCollection AdditionalFiles { get; } = new Files();

        class Files : IRepositoryFileReferenceCollection
        {
            public IRepositoryFileReference this[string stKey] => null;
            public string[] FileRefKeys => new string[0];
        }
    }

    /// <summary>A connector of a description, with the host parameters the description gives it.</summary>
    class DescriptionConnector : IConnector
    {
        public int ConnectorId { get; set; }
        public int HostPath => -1;
        public int ModuleType { get; set; }
        public string Interface { get; set; } = "Common.HSIO";
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole { get; set; } = ConnectorRole.Child;
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet { get; set; }
        public IDeviceObject GetDeviceObject() => null;
    }

    class DescriptionConnectors : List<IConnector>, IConnectorCollection
    {
        public bool IsSynchronized => false;
        public object SyncRoot => this;
        public void CopyTo(Array array, int index) => ((ICollection)this).CopyTo(array, index);
    }

    /// <summary>The host's device editor of a device of the project, as the frame of its connector editors.</summary>
    public class TestEditorFrame : IConnectorEditorFrame2
    {
        readonly int _nProjectHandle;
        readonly Guid _objectGuid;

        public TestEditorFrame(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        public event ParameterChangedEventHandler ParameterChanged { add { } remove { } }
        public event EventHandler OnlineStateChanged { add { } remove { } }
        public IConnector GetConnector(int nConnectorId, bool bToModify)
        {
            foreach (IConnector connector in GetAssociatedDeviceObject(bToModify).Connectors)
                if (connector.ConnectorId == nConnectorId)
                    return connector;
            return null;
        }
        public IDeviceObject GetAssociatedDeviceObject(bool bToModify) =>
            (IDeviceObject)(bToModify ? SystemInstances.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid)
                                      : SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid)).Object;
        public IBaseDeviceEditor Editor => null;
    }

    /// <summary>
    /// A controller of the AX-3 series with its built-in high-speed IO, as the tests' program knows them (the
    /// identifications 056's editor configuration names: type 4096, id "7002 0332", the built-in IO its module "HSIO",
    /// the digital IO the module "DIO" below it): the descriptions (the built-in IO's connector 1, the digital IO's
    /// connector 0 with its parameters) and a project with the devices. The built-in IO's parameter -1 holds the
    /// function enable flags, one member per logical function ("Cnt0_FunctionEnable", ...).
    /// </summary>
    class Hsio
    {
        internal const int TYPE = 4096;
        internal const string ID = "7002 0332";
        internal const string OTHER_ID = "7002 0900";
        internal const string VERSION = "1.0.0.0";
        internal const long FUNCTION_ENABLE = -1L;

        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        internal readonly IProject Project;
        internal readonly Guid Controller;
        internal readonly Guid BuiltInIO;

        static Hsio()
        {
            foreach (string id in new[] { ID, OTHER_ID })
            {
                Install(new Identification { Type = TYPE, Id = id, Version = VERSION });
                foreach (string module in new[] { "PE", "CNT", "TMR", "CC", "CAP", "CMP", "PO", "POAX", "SSI", "ENCAX" })
                    Install(new ModuleIdentification { Type = TYPE, Id = id, Version = VERSION, ModuleId = module });
                Install(new ModuleIdentification { Type = TYPE, Id = id, Version = VERSION, ModuleId = "HSIO" },
                    new DescriptionConnector { ConnectorId = 1, ConnectorRole = ConnectorRole.Parent, HostParameterSet = Parameters() });
                Install(new ModuleIdentification { Type = TYPE, Id = id, Version = VERSION, ModuleId = "DIO" },
                    new DescriptionConnector { ConnectorId = 0, HostParameterSet = Parameters() });
            }
        }

        static void Install(IDeviceIdentification id, params IConnector[] connectors)
        {
            var list = new DescriptionConnectors();
            list.AddRange(connectors);
            TestDeviceRepository.Install(new TestDescription
            {
                DeviceIdentification = id,
                DeviceInfo = new TestDeviceInfo { Name = (id as IModuleIdentification)?.ModuleId ?? "Test controller" },
                Connectors = list
            });
        }

        /// <param name="controllerId">the controller's id (another id: a controller of another series)</param>
        /// <param name="enabled">the logical functions enabled on the built-in IO (their identifiers)</param>
        internal Hsio(string controllerId = ID, params string[] enabled)
        {
            Project = Host.NewProject();
            Controller = Add(Guid.Empty, New(controllerId, null), "PLC");
            IDeviceObject builtInIO = New(controllerId, "HSIO");
            IParameter flags = ((IParameterSet2)builtInIO.DeviceParameterSet).AddParameter(FUNCTION_ENABLE, null, null,
                AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "localTypes:HSIO_FunctionEnable", null);
            foreach (string function in enabled)
                flags.SubElements[function].Value = "TRUE";
            BuiltInIO = Add(Controller, builtInIO, "HSIO");
        }

        internal Guid Add(Guid parent, IDeviceObject device, string stName) =>
            SystemInstances.ObjectMgr.AddObject(Project.Handle, parent, Guid.NewGuid(), device, stName, -1);

        /// <summary>A sub-device of the built-in IO (a module of the controller: "PE" pulse encoder, "CNT" counter, ...).</summary>
        internal Guid AddModule(Guid parent, string stModuleId, string stName) => Add(parent, New(ID, stModuleId), stName);

        static IParameterSet Parameters(params (long id, string value, string type)[] parameters)
        {
            IDeviceObject holder = New("holder", null);
            foreach (var (id, value, type) in parameters)
                ((IParameterSet2)holder.DeviceParameterSet).AddParameter(id, null, null, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, type, value);
            return holder.DeviceParameterSet;
        }

        internal static IDeviceObject New(string stId, string stModuleId)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
            return (IDeviceObject)factory.Create(stModuleId == null ? new[] { TYPE.ToString(), stId, VERSION } : new[] { TYPE.ToString(), stId, VERSION, stModuleId });
        }

        internal IDeviceObject Read(Guid guid) => (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(Project.Handle, guid).Object;

        internal IConnector Connector(Guid device, int nConnectorId)
        {
            foreach (IConnector connector in Read(device).Connectors)
                if (connector.ConnectorId == nConnectorId)
                    return connector;
            return null;
        }

        internal TestEditorFrame Frame(Guid device) => new TestEditorFrame(Project.Handle, device);
    }
}
