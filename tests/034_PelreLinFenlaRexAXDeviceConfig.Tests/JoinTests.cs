using System.Collections.Generic;
using PELTELOR.ElreVia.Core.ComponentModel;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using Xunit;

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>034 joined to the core: the family core (044) reaches the rule file through 034's config data factory.</summary>
    public class JoinTests
    {
        /// <summary>What 044 injects (its StationIdParamsSynchronizer reads the station parameters through it).</summary>
        class ConfigDataFactoryUser : IDependencyInjectable
        {
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IConfigDataFactory> Provider { get; private set; }
            public void InjectionComplete() { }
        }

        [Fact]
        public void CoreFindsTheConfigDataFactory_AndReadsTheStationParametersOfTheRuleFile()
        {
            Host.Start();
            var user = new ConfigDataFactoryUser();
            ComponentModel.Singleton.InjectDependencies(user, typeof(ConfigDataFactoryUser));

            Assert.True(user.Provider.Value.CreateDeviceConfigData().GetData("station_params", out List<Dictionary<string, string>> stations));
            Dictionary<string, string> station = Assert.Single(stations);
            Assert.Equal(Host.STATION_MODULE_TYPE.ToString(), station["type"]);
            Assert.Equal(Host.STATION_PARAM_ID.ToString(), station["id"]);
        }
    }
}
