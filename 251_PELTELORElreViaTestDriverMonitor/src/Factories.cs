/*
 * Provides the test configuration factory. It is created through the component manager on the
 * first read of ConfigEntry and returned from the cached field on every later read.
 */
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	static class Factories
	{
		private static ITestConfigurationFactory _configEntryFactory;
		public static ITestConfigurationFactory ConfigEntry
		{
			get
			{
				if (null == _configEntryFactory)
				{
					_configEntryFactory = ComponentManager.Singleton.CreateInstance<ITestConfigurationFactory>(Guids.TestConfigurationFactory);
				}
				return _configEntryFactory;
			}
		}
	}
}
