using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Diagnosis.Tests
{
    /// <summary>The host's device repository, empty (part 176 is not in this test's program; the family's core reads it at start).</summary>
    [TypeGuid("{9B41E2D7-5C63-4A18-B0F2-7D3E81A6C529}")]
    public class TestDeviceRepository : IDeviceRepository7
    {
        class Identification : IDeviceIdentification
        {
            public int Type { get; set; }
            public string Id { get; set; }
            public string Version { get; set; }
        }

        class Collection : ArrayList, IDeviceCollection
        {
        }

        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) => new Identification { Type = nType, Id = stId, Version = stVersion };
        public IDeviceCollection GetAllDevices() => new Collection();
        public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId) => new Collection();
        public IRepositorySourceCollection Sources => throw new NotSupportedException();
        public IDeviceCollection GetAllDevices(IRepositorySource source) => new Collection();
        public IDeviceDescription GetDevice(IDeviceIdentification deviceId) => null;
        public event DescriptionEventHandler DescriptionInstalled { add { } remove { } }
        public event DescriptionEventHandler DescriptionUninstalled { add { } remove { } }
        public event DescriptionEventHandler DescriptionUpdated { add { } remove { } }
    }
}
