using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HarmonyExtension.ShowIPMACAddressPatch.Tests
{
    /// <summary>The host's device repository: it describes no device (part 176 is not in this test's program).</summary>
    [TypeGuid("{B7D24E19-5C8A-4F36-9E02-7A1C3D6F8E45}")]
    public class EmptyDeviceRepository : IDeviceRepository7
    {
        class Collection : ArrayList, IDeviceCollection { }
        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) => throw new NotSupportedException();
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
