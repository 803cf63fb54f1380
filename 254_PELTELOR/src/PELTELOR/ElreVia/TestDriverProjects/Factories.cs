/*
 * Creates the test configuration factory from the component manager on the first read of
 * ConfigEntry and caches it in a static field, so every later read returns that same instance.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Factories;

namespace PELTELOR.ElreVia.TestDriverProjects
{
    static class Factories
    {
        static ITestConfigurationFactory _configEntryFactory;

        public static ITestConfigurationFactory ConfigEntry
        {
            get
            {
                if (_configEntryFactory == null)
                {
                    _configEntryFactory = ComponentManager.Singleton.CreateInstance<ITestConfigurationFactory>(Guids.TestConfigurationFactory);
                }
                return _configEntryFactory;
            }
        }
    }
}
