using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HarmonyExtension.LanguageModelManagerPatch.Tests
{
    /// <summary>The host's device repository with the descriptions the test installs (part 176 is not in this test's program).</summary>
    [TypeGuid("{9E3B7C25-4A61-4D08-B2F9-1C5E8A7D3064}")]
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

    /// <summary>An installed description: its identification and its info (with the custom settings).</summary>
    class TestDescription : IDeviceDescription, IDeviceInfo
    {
        public IDeviceIdentification DeviceIdentification { get; set; }
        public IDeviceInfo DeviceInfo => this;
        public bool AllowTopLevel => true;
        public bool HideInCatalogue => false;
        public string Name => "Test controller";
        public string Description => Name;
        public string Vendor => "Test vendor";
        public string OrderNumber => string.Empty;
        public int[] Categories => new int[0];
        public string[] Families => new string[0];
        public string Custom { get; set; }
    }
}
