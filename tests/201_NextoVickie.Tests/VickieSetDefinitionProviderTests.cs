using System;
using System.Linq;
using NextoSet;
using NextoSet.Tests;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NextoVickie.Tests
{
    public class VickieSetDefinitionProviderTests
    {
        [Fact]
        public void ProviderBuildsTheFamiliesOfTheInitializersWithTheirCriteriaAndAccesses()
        {
            var stubs = VickieFamily.MakeProject();
            var provider = ComponentManager.Singleton.CreateInstance<INextoSetDefinitionProvider>(new Guid("{CCB989E9-9A90-4FD8-864D-23E2F9CC500B}"));

            INextoSetDefinition definition = provider.GetDefinitions().Single();

            Assert.IsType<TestVickieTag>(definition.Tag);
            Assert.True(definition.Criteria.IsTargetDevice(VickieFamily.Ident(4096, "T1")));
            Assert.False(definition.Criteria.IsTargetDevice(VickieFamily.Ident(4096, "T9")));
            Assert.True(definition.Criteria.IsBusDevice(VickieFamily.Ident(VickieFamily.BusType, "BUS")));
            Assert.False(definition.Criteria.IsCpuDevice(VickieFamily.Ident(VickieFamily.CpuType, "IO1")));
            Assert.True(definition.Criteria.IsModuleDevice(VickieFamily.Ident(VickieFamily.SpecialType, "S1")));
            Assert.Equal(stubs["CPU"].ObjectGuid, definition.Accesses.GetCpuDevice(stubs["PLC"]).ObjectGuid);
            Assert.Equal(new[] { "CPU", "IO", "Special" }, definition.Accesses.GetModuleDevices(stubs["PLC"]).Select(s => s.Name));
        }
    }
}
