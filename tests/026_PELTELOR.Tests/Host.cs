using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;

namespace ProfinetIO.Tests
{
    /// <summary>
    /// The running program: the host, the device repository (176) reading a folder of this run that holds a PROFINET
    /// controller (connector of module type 80), a PROFINET device (81) and a module, and a project per test.
    /// </summary>
    static class Host
    {
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
            string folder = Path.Combine(Path.GetTempPath(), "devrepo026-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var entry = new ArrayList { "Test Repository", new Uri(folder).ToString(), "True" };
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey("{A7749CBB-5959-468e-90E4-DA809585CDE3}")["DeviceRepositories"] = new ArrayList { entry };
            Install(folder, 4096, "PN-PLC", @"<Connector moduleType=""80"" interface=""Common.PROFINET"" role=""parent"" connectorId=""1"" hostpath=""-1""><InterfaceName name=""s:bus"">PROFINET</InterfaceName></Connector>");
            Install(folder, 81, "PN-Device", @"<Connector moduleType=""81"" interface=""Common.PROFINET"" role=""child"" connectorId=""0"" hostpath=""-1"" />");
            Install(folder, 81, "0x002A_0x0101_DAP1", @"<Connector moduleType=""81"" interface=""Common.PROFINET"" role=""child"" connectorId=""0"" hostpath=""-1"" />");
            Install(folder, 82, "PN-Module", @"<Connector moduleType=""82"" interface=""Common.PROFINET.Module"" role=""child"" connectorId=""0"" hostpath=""-1"" />");
            return true;
        });

        static void Install(string folder, int nType, string id, string connector)
        {
            string xml = $@"<DeviceDescription>
  <Strings namespace=""s""><Language lang=""en""><String identifier=""name"">{id}</String><String identifier=""bus"">PROFINET</String></Language></Strings>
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

        /// <summary>A new primary project (close it at the end of the test: the configurations span the open projects).</summary>
        internal static IProject NewProject()
        {
            _ = s_started.Value;
            return SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".project"), true);
        }

        internal static Guid AddController(int nProject, string stName, string stStationName = null)
        {
            Guid plc = Add(nProject, Guid.Empty, "4096", "PN-PLC", stName);
            if (stStationName != null)
                AddParameter(nProject, plc, 80, 130, "StationName", ChannelType.None, "std:STRING", stStationName);
            return plc;
        }

        internal static Guid AddDevice(int nProject, Guid parent, string stName, string stStationName = null)
        {
            Guid device = Add(nProject, parent, "81", "PN-Device", stName);
            if (stStationName != null)
                AddParameter(nProject, device, 81, 130, "StationName", ChannelType.None, "std:STRING", stStationName);
            return device;
        }

        internal static Guid AddModule(int nProject, Guid parent, string stName)
        {
            return Add(nProject, parent, "82", "PN-Module", stName);
        }

        internal static Guid Add(int nProject, Guid parent, string stType, string stId, string stName)
        {
            IObject device = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY).Create(new[] { stType, stId, "1.0.0.0" });
            return ObjectMgr.AddObject(nProject, parent, Guid.NewGuid(), device, stName, -1);
        }

        /// <summary>The controls of the type below the control (deeply).</summary>
        internal static System.Collections.Generic.IEnumerable<T> FindAll<T>(System.Windows.Forms.Control control) where T : System.Windows.Forms.Control
        {
            foreach (System.Windows.Forms.Control child in control.Controls)
            {
                if (child is T found)
                    yield return found;
                foreach (T inner in FindAll<T>(child))
                    yield return inner;
            }
        }

        /// <summary>Adds a parameter (an IO channel, or a setting) to the device's connector of the module type.</summary>
        internal static void AddParameter(int nProject, Guid device, int nModuleType, long lId, string stName, ChannelType channel, string stType, string stValue = null)
        {
            IMetaObject meta = ObjectMgr.GetObjectToModify(nProject, device);
            IConnector connector = ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().First(c => c.ModuleType == nModuleType);
            IParameter parameter = connector.HostParameterSet.AddParameter(lId, stName, AccessRight.ReadWrite, AccessRight.ReadWrite, channel, stType);
            if (stValue != null)
                parameter.Value = stValue;
            ObjectMgr.SetObject(meta, true, null);
        }
    }
}
