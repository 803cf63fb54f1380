/*
 * Gives one shared test configuration factory, created on first use from the component manager by
 * its Guid and cached for every later read.
 */
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.TestDriverScripting {
    internal static class Factories {

        #region members

        private static ITestConfigurationFactory _configEntryFactory;

        #endregion members

        #region properties

        public static ITestConfigurationFactory ConfigEntry {
            get {
                // The instance is cached only when CreateInstance returns non-null; a null result
                // is requested again on the next read.
                if (_configEntryFactory == null)
                    _configEntryFactory = ComponentManager.Singleton.CreateInstance<ITestConfigurationFactory>(Guids.TestConfigurationFactory);

                return _configEntryFactory;
            }
        }

        #endregion properties

    }
}
