using System;
using System.Collections.Generic;
using NextoSet;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace NextoSet.Tests
{
    /// <summary>Test input: one controller family of the Vickie kind, registered as the host finds plug-ins.</summary>
    public class TestVickieTag : INextoVickieTag
    {
    }

    [TypeGuid("{6f1b2f53-0c61-4d0e-9a57-3d2a8b4c7e01}")]
    public class TestVickieInitializer : IVickieSetDefinitionInitializer
    {
        public void Initialize(IVickieSetDefinitionBuilder builder)
        {
            builder.Add("BUS", new TestVickieTag(), new[]
            {
                new TargetCpuPair("T1", VickieFamily.CpuType, "CPU1", (TargetCpuFeatures)0b11),
                new TargetCpuPair("T1", VickieFamily.CpuType, "CPU2", (TargetCpuFeatures)0b01)
            });
        }
    }

    [TypeGuid("{6f1b2f53-0c61-4d0e-9a57-3d2a8b4c7e02}")]
    public class TestSpecialModule : INextoSpecialModule
    {
        public bool IsSpecialModule(IDeviceIdentification deviceIdentification)
        {
            return deviceIdentification.Type == VickieFamily.SpecialType;
        }
    }

    /// <summary>A device of the project tree (the test's own object type).</summary>
    public class TestDevice : IDeviceObject
    {
        public TestDevice(IDeviceIdentification identification)
        {
            DeviceIdentification = identification;
        }

        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification { get; }
        public IDeviceInfo DeviceInfo => null;
        public IConnectorCollection Connectors => null;
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
    }

    public static class VickieFamily
    {
        public const int BusType = 40064;
        public const int CpuType = 40065;
        public const int SpecialType = 7777;

        public static IDeviceIdentification Ident(int type, string id)
        {
            return ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(type, id, "1.0.0.0");
        }

        /// <summary>A project: controller T1 &gt; bus &gt; CPU1 &gt; (IO module, special module); the stubs by name.</summary>
        public static Dictionary<string, IMetaObjectStub> MakeProject()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            int handle = SystemInstances.Engine.Projects.CreateProject("vickie" + Guid.NewGuid().ToString("N") + ".project", false).Handle;
            var objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            var stubs = new Dictionary<string, IMetaObjectStub>();
            Guid Add(Guid parent, string name, int type, string id)
            {
                Guid guid = objectManager.AddObject(handle, parent, Guid.NewGuid(), new TestDevice(Ident(type, id)), name, -1);
                stubs[name] = objectManager.GetMetaObjectStub(handle, guid);
                return guid;
            }
            Guid plc = Add(Guid.Empty, "PLC", 4096, "T1");
            Guid bus = Add(plc, "Bus", BusType, "BUS");
            Guid cpu = Add(bus, "CPU", CpuType, "CPU1");
            Add(cpu, "IO", CpuType, "IO1");
            Add(cpu, "Special", SpecialType, "S1");
            Add(cpu, "Other", 5, "X");
            return stubs;
        }
    }
}
