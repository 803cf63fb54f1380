using System;
using ALDARIO.Configurator.Interfaces;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ALDARIO.Configurator.Interfaces.Tests
{
    // A configurator (IConfiguratorDataAccess) names WPF's DataObject, which Mono does not have, so
    // no configurator can be loaded here: the test runs the helper as the toolbox meets it without one.
    public class ConfiguratorInterfacesHelperTests
    {
        [Fact]
        public void WithoutAConfiguratorPlugIn_ReportsItMissingAndRefusesAccess()
        {
            if (PELTELOR.ElreVia.Core.SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);

            Assert.False(ConfiguratorInterfacesHelper.ConfiguratorAvailable);
            Assert.Throws<InvalidOperationException>(() => ConfiguratorInterfacesHelper.ConfiguratorDataAccess);
        }
    }
}
