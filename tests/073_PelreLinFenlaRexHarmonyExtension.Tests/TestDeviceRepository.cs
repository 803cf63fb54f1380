using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HarmonyExtension.ECATCycleTimeValidatorPatch.Tests
{
    /// <summary>The host's device repository with the descriptions the test installs (part 176 is not in this test's program).</summary>
    [TypeGuid("{5D0A7C3E-2B41-4F9A-8E16-C37B90A4D2F5}")]
    public class TestDeviceRepository : IDeviceRepository7
    {
        static readonly List<IDeviceDescription> s_devices = new List<IDeviceDescription>();

        internal static void Install(IDeviceDescription description) => s_devices.Add(description);

        static bool Same(IDeviceIdentification a, IDeviceIdentification b) => a.Type == b.Type && a.Id == b.Id && a.Version == b.Version;

        class Collection : ArrayList, IDeviceCollection
        {
            public Collection(ICollection devices) : base(devices) { }
        }

        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) => throw new NotSupportedException();
        public IDeviceCollection GetAllDevices() => new Collection(s_devices);
        public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId) => new Collection(s_devices);
        public IRepositorySourceCollection Sources => throw new NotSupportedException();
        public IDeviceCollection GetAllDevices(IRepositorySource source) => new Collection(s_devices);
        public IDeviceDescription GetDevice(IDeviceIdentification deviceId) => s_devices.Find(d => Same(d.DeviceIdentification, deviceId));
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

    /// <summary>An installed description: its identification and connectors.</summary>
    class TestDescription : IDeviceDescription2
    {
        public IDeviceAttributesCollection Attributes => null;
        public IDeviceIdentification DeviceIdentification { get; set; }
        public IDeviceInfo DeviceInfo => null;
        public bool AllowTopLevel => true;
        public bool HideInCatalogue => false;
        public IConnectorCollection Connectors { get; set; }
    }

    /// <summary>A connector of a description, with the host parameters the description gives it.</summary>
    class DescriptionConnector : IConnector
    {
        public int ConnectorId { get; set; }
        public int HostPath => -1;
        public int ModuleType { get; set; }
        public string Interface => "Common.EtherCAT";
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole => ConnectorRole.Parent;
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
}
