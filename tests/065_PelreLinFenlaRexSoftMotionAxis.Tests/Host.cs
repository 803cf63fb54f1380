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

        static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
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
