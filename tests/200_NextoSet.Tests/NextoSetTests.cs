using System.Linq;
using NextoSet;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NextoSet.Tests
{
    public class NextoSetTests
    {
        [Fact]
        public void SetFindsTheDevicesFromAnyObjectAndListsFittingProcessors()
        {
            var stubs = VickieFamily.MakeProject();
            var repository = ComponentManager.Singleton.GetSystemInstance<INextoSetRepository>();

            INextoSet set = repository.GetNextoSet<TestVickieTag>();

            Assert.Same(set, repository.GetNextoSet<TestVickieTag>());
            Assert.IsType<TestVickieTag>(set.Tags.Single());
            Assert.Equal(stubs["PLC"].ObjectGuid, set.GetTargetDeviceFrom(stubs["IO"]).ObjectGuid);
            Assert.Equal(stubs["Bus"].ObjectGuid, set.GetBusDeviceFrom(stubs["Special"]).ObjectGuid);
            Assert.Equal(stubs["CPU"].ObjectGuid, set.GetCpuDeviceFrom(stubs["PLC"]).ObjectGuid);
            Assert.Equal(new[] { "CPU", "IO", "Special" }, set.GetModulesFrom(stubs["Bus"]).Select(s => s.Name));
            Assert.True(set.Looks.Cpu.IsDevice(stubs["CPU"]));

            var plc = VickieFamily.Ident(4096, "T1");
            Assert.Equal(new[] { "CPU1" }, set.Service.GetAllCpus(plc, (TargetCpuFeatures)0b10).Select(c => c.Id));
            Assert.Equal(new[] { "CPU1", "CPU2" }, set.Service.GetAllCpus(plc, TargetCpuFeatures.Unknown).Select(c => c.Id));
            Assert.Empty(set.Service.GetAllCpus(plc, TargetCpuFeatures.NotAssigned));
        }

        [Fact]
        public void ObjectsBelowAControllerOfNoDefinitionHaveNoDevices()
        {
            var stubs = VickieFamily.MakeProject();
            INextoSet set = ComponentManager.Singleton.GetSystemInstance<INextoSetRepository>().GetNextoSet<TestVickieTag>();
            var objectManager = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>();
            System.Guid unknown = objectManager.AddObject(stubs["PLC"].ProjectHandle, System.Guid.Empty, System.Guid.NewGuid(), new TestDevice(VickieFamily.Ident(4096, "T9")), "PLC9", -1);
            var unknownStub = objectManager.GetMetaObjectStub(stubs["PLC"].ProjectHandle, unknown);

            Assert.Null(set.GetTargetDeviceFrom(unknownStub));
            Assert.Null(set.GetCpuDeviceFrom(unknownStub));
            Assert.Empty(set.GetModulesFrom(unknownStub));
        }
    }
}
