using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceEditorJ1939.Tests
{
    /// <summary>
    /// The running program: the host, the device repository (176) reading a folder of this run that holds a controller
    /// with a J1939 manager connector (module type 1939) and a J1939 device, an ECU (module type 1940), and a project per test.
    /// </summary>
    static class Host
    {
        internal const int MANAGER = 1939;
        internal const int ECU = 1940;
        internal const long TX_FIRST = 0x10000;
        internal const long RX_FIRST = 0x20000;
        internal const long FIRST_CHANNEL = 0x1000;
        internal static readonly Guid EDITOR_FACTORY = new Guid("{585CEBC8-8E34-4987-810F-04A2A9A996D5}");
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
            string folder = Path.Combine(Path.GetTempPath(), "devrepo024-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var entry = new ArrayList { "Test Repository", new Uri(folder).ToString(), "True" };
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey("{A7749CBB-5959-468e-90E4-DA809585CDE3}")["DeviceRepositories"] = new ArrayList { entry };
            Install(folder, 4096, "J1939-PLC", @"<Connector moduleType=""1939"" interface=""Common.J1939"" role=""parent"" connectorId=""1"" hostpath=""-1""><InterfaceName name=""s:bus"">J1939</InterfaceName></Connector>");
            Install(folder, 8192, "J1939-ECU", @"<Connector moduleType=""1940"" interface=""Common.J1939"" role=""child"" connectorId=""0"" hostpath=""-1"" />");
            return true;
        });

        static void Install(string folder, int nType, string id, string connector)
        {
            string xml = $@"<DeviceDescription>
  <Strings namespace=""s""><Language lang=""en""><String identifier=""name"">{id}</String><String identifier=""bus"">J1939</String></Language></Strings>
  <Device>
    <DeviceIdentification><Type>{nType}</Type><Id>{id}</Id><Version>1.0.0.0</Version></DeviceIdentification>
    <DeviceInfo><Name name=""s:name"">{id}</Name><Description name=""s:d"">-</Description><Vendor name=""s:v"">-</Vendor></DeviceInfo>
    {connector}
  </Device>
</DeviceDescription>";
            var repository = (PELTELOR.ElreVia.DeviceRepository.DeviceRepository)ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            repository.ImportDevice(new MemoryStream(Encoding.UTF8.GetBytes(xml)), repository.Sources[0], folder);
        }

        internal static IObjectManager ObjectMgr => SystemInstances.ObjectMgr;

        /// <summary>A new primary project with the controller (its J1939 manager connector) at the top.</summary>
        internal static int NewProject(out Guid plcGuid)
        {
            _ = s_started.Value;
            int nProject = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".project"), true).Handle;
            plcGuid = Add(nProject, Guid.Empty, "4096", "J1939-PLC", "PLC");
            return nProject;
        }

        static Guid Add(int nProject, Guid parent, string stType, string stId, string stName)
        {
            IObject device = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY).Create(new[] { stType, stId, "1.0.0.0" });
            return ObjectMgr.AddObject(nProject, parent, Guid.NewGuid(), device, stName, -1);
        }

        /// <summary>
        /// An ECU below the controller, the controller itself (local) or another device; its transmitted groups as a
        /// previous save of the editor left them in its connector: a group's settings and its signals as XML.
        /// </summary>
        internal static Guid AddEcu(int nProject, Guid plc, string stName, bool bLocal, params (string group, string signals)[] txGroups)
        {
            Guid ecu = Add(nProject, plc, "8192", "J1939-ECU", stName);
            IMetaObject meta = ObjectMgr.GetObjectToModify(nProject, ecu);
            IParameterSet set = Connector(meta.Object, ECU).HostParameterSet;
            set.AddParameter(1, "LocalDevice", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:BOOL").Value = bLocal ? "TRUE" : "FALSE";
            for (int i = 0; i < txGroups.Length; i++)
            {
                set.AddParameter(TX_FIRST + 4 * i, "PG", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:STRING").Value = txGroups[i].group;
                set.AddParameter(TX_FIRST + 4 * i + 1, "Signals", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:STRING").Value = txGroups[i].signals;
            }
            ObjectMgr.SetObject(meta, true, null);
            return ecu;
        }

        internal static IConnector Connector(IObject device, int nModuleType)
        {
            return ((IDeviceObject)device).Connectors.Cast<IConnector>().First(c => c.ModuleType == nModuleType);
        }

        internal static IConnector Connector(int nProject, Guid device, int nModuleType, bool bToModify)
        {
            IMetaObject meta = bToModify ? ObjectMgr.GetObjectToModify(nProject, device) : ObjectMgr.GetObjectToRead(nProject, device);
            return Connector(meta.Object, nModuleType);
        }

        /// <summary>The editor of the ECU's J1939 connector as the device editor makes it: by the factory the component model creates, in a frame.</summary>
        internal static IConnectorEditor OpenEditor(int nProject, Guid ecu, out Frame frame)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(EDITOR_FACTORY);
            IDeviceObject device = (IDeviceObject)ObjectMgr.GetObjectToRead(nProject, ecu).Object;
            IConnectorEditor editor = factory.Create(device, Connector(device, ECU), null);
            frame = new Frame(nProject, ecu, ECU);
            editor.ConnectorEditorFrame = frame;
            editor.Reload();
            return editor;
        }

        /// <summary>The frame of a device's editor: its connector of the module type, of the device to read or to modify.</summary>
        internal class Frame : IConnectorEditorFrame
        {
            readonly int _nProject;
            readonly Guid _device;
            readonly int _nModuleType;
            IMetaObject _toModify;

            internal Frame(int nProject, Guid device, int nModuleType)
            {
                _nProject = nProject;
                _device = device;
                _nModuleType = nModuleType;
            }

            public event ParameterChangedEventHandler ParameterChanged { add { } remove { } }
            public event EventHandler OnlineStateChanged { add { } remove { } }
            public IBaseDeviceEditor Editor => null;

            public IConnector GetConnector(int nConnectorId, bool bToModify)
            {
                if (!bToModify)
                    return _toModify != null ? Connector(_toModify.Object, _nModuleType) : Connector(_nProject, _device, _nModuleType, false);
                if (_toModify == null)
                    _toModify = ObjectMgr.GetObjectToModify(_nProject, _device);
                return Connector(_toModify.Object, _nModuleType);
            }

            public IDeviceObject GetAssociatedDeviceObject(bool bToModify) => (IDeviceObject)ObjectMgr.GetObjectToRead(_nProject, _device).Object;

            /// <summary>Writes the device changed through the frame into the project.</summary>
            internal void Commit()
            {
                if (_toModify != null)
                    ObjectMgr.SetObject(_toModify, true, null);
                _toModify = null;
            }
        }

        internal static T Find<T>(Control control) where T : Control
        {
            foreach (Control child in control.Controls)
            {
                if (child is T)
                    return (T)child;
                T found = Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
