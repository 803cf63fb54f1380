using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Commission.Tests
{
    /// <summary>The host's device repository: it describes no device (the tests make their devices themselves).</summary>
    [TypeGuid("{3B8E5D21-7A4C-4E9B-A1F6-0C9D2E7B5A13}")]
    public class EmptyDeviceRepository : IDeviceRepository7
    {
        class Collection : System.Collections.ArrayList, IDeviceCollection { }
        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) { throw new NotSupportedException(); }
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
