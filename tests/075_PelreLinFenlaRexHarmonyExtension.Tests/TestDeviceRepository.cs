using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatScanFactoryPatch.Tests
{
    /// <summary>The host's device repository with the descriptions the test installs (part 176 is not in this test's program).</summary>
    [TypeGuid("{3F6A1D92-7C4E-4B08-A5E3-2D9B8C1F7064}")]
    public class TestDeviceRepository : IDeviceRepository7
    {
        static readonly List<IDeviceDescription> s_devices = new List<IDeviceDescription>();

        internal static void Install(IDeviceDescription description) => s_devices.Add(description);

        class Collection : ArrayList, IDeviceCollection
        {
            public Collection(ICollection devices) : base(devices) { }
        }

        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) => throw new NotSupportedException();
        public IDeviceCollection GetAllDevices() => new Collection(s_devices);
        public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId) => new Collection(s_devices);
        public IRepositorySourceCollection Sources => throw new NotSupportedException();
        public IDeviceCollection GetAllDevices(IRepositorySource source) => new Collection(s_devices);
        public IDeviceDescription GetDevice(IDeviceIdentification deviceId) => null;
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

    /// <summary>An installed description of an EtherCAT slave: identification, name and its connector's host parameters.</summary>
    class SlaveDescription : IDeviceDescription2, IDeviceInfo
    {
        public IDeviceIdentification DeviceIdentification { get; set; }
        public IDeviceInfo DeviceInfo => this;
        public bool AllowTopLevel => false;
        public bool HideInCatalogue => false;
        public IDeviceAttributesCollection Attributes => null;
        public IConnectorCollection Connectors { get; set; }
        public string Name { get; set; }
        public string Description => Name;
        public string Vendor => "Test vendor";
        public string OrderNumber => string.Empty;
        public int[] Categories => new int[0];
        public string[] Families => new string[0];
        public string Custom => null;
    }

    class SlaveConnector : IConnector
    {
        public int ConnectorId => 1;
        public int HostPath => -1;
        public int ModuleType => 65;
        public string Interface => "Common.EtherCAT";
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole => ConnectorRole.Child;
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet { get; set; }
        public IDeviceObject GetDeviceObject() => null;
    }

    class Connectors : List<IConnector>, IConnectorCollection
    {
        public bool IsSynchronized => false;
        public object SyncRoot => this;
        public void CopyTo(Array array, int index) => ((ICollection)this).CopyTo(array, index);
    }
}
