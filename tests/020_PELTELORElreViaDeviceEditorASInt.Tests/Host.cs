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

namespace DeviceEditorASInterface.Tests
{
    /// <summary>
    /// The running program: the host, the device repository (176) reading a folder of this run that holds a controller
    /// with an AS-i master connector (module type 130) and an AS-i slave (module type 131), and a project per test.
    /// </summary>
    static class Host
    {
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
            string folder = Path.Combine(Path.GetTempPath(), "devrepo020-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var entry = new ArrayList { "Test Repository", new Uri(folder).ToString(), "True" };
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey("{A7749CBB-5959-468e-90E4-DA809585CDE3}")["DeviceRepositories"] = new ArrayList { entry };
            Install(folder, 4096, "ASi-PLC", @"<Connector moduleType=""130"" interface=""Common.ASi"" role=""parent"" connectorId=""1"" hostpath=""-1""><InterfaceName name=""s:bus"">AS-i</InterfaceName></Connector>");
            Install(folder, 131, "ASi-Slave", @"<Connector moduleType=""131"" interface=""Common.ASi"" role=""child"" connectorId=""0"" hostpath=""-1"" />");
            return true;
        });

        static void Install(string folder, int nType, string id, string connector)
        {
            string xml = $@"<DeviceDescription>
  <Strings namespace=""s""><Language lang=""en""><String identifier=""name"">{id}</String><String identifier=""bus"">AS-i</String></Language></Strings>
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

        /// <summary>A new primary project with the controller (its AS-i master connector) at the top.</summary>
        internal static int NewProject(out Guid plcGuid)
        {
            _ = s_started.Value;
            int nProject = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".project"), true).Handle;
            plcGuid = Add(nProject, Guid.Empty, "4096", "ASi-PLC", "PLC");
            return nProject;
        }

        internal static Guid Add(int nProject, Guid parent, string stType, string stId, string stName)
        {
            IObject device = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY).Create(new[] { stType, stId, "1.0.0.0" });
            return ObjectMgr.AddObject(nProject, parent, Guid.NewGuid(), device, stName, -1);
        }

        /// <summary>A slave below the controller whose configuration (address, parameter, profile) is set as given.</summary>
        internal static Guid AddSlave(int nProject, Guid plc, string stName, string stAddress, string stParameter, string stProfile)
        {
            Guid slave = Add(nProject, plc, "131", "ASi-Slave", stName);
            IMetaObject meta = ObjectMgr.GetObjectToModify(nProject, slave);
            IConnector connector = Connector(meta.Object, 131);
            IParameter config = connector.HostParameterSet.AddParameter(256, "ASISlave", AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.NoChannel, "localTypes:ASISlaveParameters");
            config.SubElements["Address"].Value = stAddress;
            config.SubElements["Parameter"].Value = stParameter;
            config.SubElements["Profile"].Value = stProfile;
            ObjectMgr.SetObject(meta, true, null);
            return slave;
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
                    return Connector(_nProject, _device, _nModuleType, false);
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
