/*
 * Lazily obtains two shared component instances from ComponentManager.Singleton, using keys from
 * Guids, and caches each one in a static field so that later reads return the same object.
 * TestActionFindMessage uses ConfigEntry to build its entry descriptions and MessageFactory to
 * create validation messages.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Factories;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    static class Factories
    {
        static ITestConfigurationFactory _configEntryFactory = null;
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

        static ITestManagerMessageFactory s_messageFactory = null;
        public static ITestManagerMessageFactory MessageFactory
        {
            get
            {
                if (s_messageFactory == null)
                {
                    s_messageFactory = ComponentManager.Singleton.CreateInstance<ITestManagerMessageFactory>(Guids.TestManagerMessageFactory);
                }
                return s_messageFactory;
            }
        }
    }
}
