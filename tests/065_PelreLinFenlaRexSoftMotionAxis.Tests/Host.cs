using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

// The tests share one host (its system instances): they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreLin.FenlaRex.SoftMotionAxis.Tests
{
    /// <summary>The program as these tests run it: the host started in the default profile with its system instances.</summary>
    static class Host
    {
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        /// <summary>The product line's device list beside the program: the controller the tests put drives under.</summary>
        const string DEVICE_LIST =
            "<DeviceList><Device Type='4096' Id='7002 0001' Version='1.0.0.0' Series='AX-8'><ProdType>Plc</ProdType><Name>Controller</Name></Device></DeviceList>";

        static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
            string folder = System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device");
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Device.xml"), DEVICE_LIST);
            ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
            return true;
        });

        public static void Start()
        {
            _ = s_started.Value;
        }

        public static T Create<T>(string typeGuid) where T : class
        {
            Start();
            return ComponentManager.Singleton.CreateInstance<T>(new Guid(typeGuid));
        }

        /// <summary>A device object (the host's device object plug-in) of that identification.</summary>
        public static IDeviceObject5 Device(int type, string id)
        {
            Start();
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
            return (IDeviceObject5)factory.Create(new[] { type.ToString(), id, "1.0.0.0" });
        }

        public static IDeviceIdentification Id(int type, string id) => new Identification { Type = type, Id = id, Version = "1.0.0.0" };

        class Identification : IDeviceIdentification
        {
            public int Type { get; set; }
            public string Id { get; set; }
            public string Version { get; set; }
        }
    }
}
