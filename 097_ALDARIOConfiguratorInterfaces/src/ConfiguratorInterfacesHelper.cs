using ALDARIO.Configurator.Interfaces.DataAccess;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Configurator.Interfaces
{
    /// <summary>
    /// Static helper class for easier access to general interfaces in ELREVIA
    /// </summary>
    public static class ConfiguratorInterfacesHelper
    {
        /// <summary>
        /// Static private storage for <see cref="ConfiguratorAvailable" />, since it can be requested very often
        /// </summary>
        private static IConfiguratorDataAccess _dataAccess;

        /// <summary>
        /// Indicates if the configurator is available, since we (ToolBox) can be running with and without it
        /// </summary>
        public static bool ConfiguratorAvailable
        {
            get
            {
                // Only a found instance is cached. While the lookup returns null it is repeated on
                // every read, so a configurator registered later is still detected.
                if (_dataAccess == null)
                    _dataAccess = ComponentManager.Singleton.TryGetSystemInstance<IConfiguratorDataAccess>();

                // After the first successful lookup this stays true without asking the component
                // manager again, which keeps frequent checks cheap.
                return _dataAccess != null;
            }
        }

        /// <summary>
        /// Gets the configurator data access interface.
        /// </summary>
        public static IConfiguratorDataAccess ConfiguratorDataAccess
        {
            get
            {
                // This shares its cache with ConfiguratorAvailable, so once either getter has
                // found an instance, both return that same instance.
                if (_dataAccess == null)
                    _dataAccess = ComponentManager.Singleton.GetSystemInstance<IConfiguratorDataAccess>();

                return _dataAccess;
            }
        }
    }
}
