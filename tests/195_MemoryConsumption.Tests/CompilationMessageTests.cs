using System;
using System.Linq;
using CodeBase.Messages;
using MemoryConsumption;
using NextoSet;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MemoryConsumption.Tests
{
    public class CompilationMessageTests
    {
        [Fact]
        public void AfterCodeGenerationTheTargetDeviceGetsTheInformationMessage()
        {
            Guid plc;
            Guid application = MakeProject("T1", out plc);

            SystemInstances.LanguageModelMgr.Compile(application);

            IMessage message = CompilationMessageStore.GetMessages().Single(m => m.ObjectGuid == plc);
            Assert.Equal(Severity.Information, message.Severity);
            Assert.False(string.IsNullOrEmpty(message.Text));
        }

        [Fact]
        public void NoMessageWhenNoConstraintEnablesTheController()
        {
            Guid plc;
            Guid application = MakeProject("T2", out plc);

            SystemInstances.LanguageModelMgr.Compile(application);

            Assert.DoesNotContain(CompilationMessageStore.GetMessages(), m => m.ObjectGuid == plc);
        }

        /// <summary>A primary project: controller (the id given) &gt; application; the application's guid.</summary>
        static Guid MakeProject(string plcId, out Guid plc)
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            int handle = SystemInstances.Engine.Projects.CreateProject("memory" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            IObjectManager objectManager = SystemInstances.ObjectMgr;
            var identification = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(4096, plcId, "1.0.0.0");
            plc = objectManager.AddObject(handle, Guid.Empty, Guid.NewGuid(), new TestDevice(identification), "PLC", -1);
            return objectManager.AddObject(handle, plc, Guid.NewGuid(), new TestApplication(), "Application", -1);
        }
    }

    /// <summary>The controller family of the test, found by the set service as the host finds plug-ins.</summary>
    public class TestTag : INextoVickieTag
    {
    }

    [TypeGuid("{3c9d1a6e-5b1f-4f0a-9d2e-195000000001}")]
    public class TestSetInitializer : IVickieSetDefinitionInitializer
    {
        public void Initialize(IVickieSetDefinitionBuilder builder)
        {
            builder.Add("BUS", new TestTag(), new[]
            {
                new TargetCpuPair("T1", 40065, "CPU1", TargetCpuFeatures.Unknown),
                new TargetCpuPair("T2", 40065, "CPU1", TargetCpuFeatures.Unknown)
            });
        }
    }

    /// <summary>Enables the feature for controller T1 only.</summary>
    [TypeGuid("{3c9d1a6e-5b1f-4f0a-9d2e-195000000002}")]
    public class TestConstraint : IMemoryConsumptionConstraint
    {
        public bool ShouldEnableMemoryConsumptionFeature(IDeviceIdentification plcDeviceIdentification)
        {
            return plcDeviceIdentification != null && plcDeviceIdentification.Id == "T1";
        }
    }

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

    public class TestApplication : IObject
    {
        public IMetaObject MetaObject { get; set; }
    }
}
