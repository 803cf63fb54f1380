/*
 * Lazy access points to the test manager components this assembly works with. Each property
 * creates its component through the component manager on the first read and keeps it in a static
 * field for later reads. CreateTestDataAccess and CreateMultiPartDataAccess instead return a new
 * instance on every call. MonitoringUtilities also chooses, by assembly version, between an
 * external component and the built-in one.
 */
using System;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Factories;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
	static class Helpers
	{
		public static ITestDataAccess CreateTestDataAccess(ITestAction action)
		{
			// Each call creates its own data access object and binds it to the given action, so
			// every action gets a separate instance.
			ITestDataAccess data = ComponentManager.Singleton.CreateInstance<ITestDataAccess>(Guids.TestDataAccess);
			data.TestAction = action;
			return data;
		}

		public static IMultipartDataAccess CreateMultiPartDataAccess()
		{
			return ComponentManager.Singleton.CreateInstance<IMultipartDataAccess>(Guids.MultiPartDataAccess);
		}

		public static IArgumentsHelper Arguments
		{
			get
			{
				// If CreateInstance throws, the field stays null and the next read tries again;
				// the same holds for the other cached properties.
				if (null == _argumentsHelper)
				{
					_argumentsHelper = ComponentManager.Singleton.CreateInstance<IArgumentsHelper>(Guids.ArgumentsHelper);
				}
				return _argumentsHelper;
			}
		}
		private static IArgumentsHelper _argumentsHelper = null;

		public static ITestConfigurationHelper Configuration
		{
			get
			{
				if (null == _configHelper)
				{
					_configHelper = ComponentManager.Singleton.CreateInstance<ITestConfigurationHelper>(Guids.TestConfigurationHelper);
				}
				return _configHelper;
			}
		}
		private static ITestConfigurationHelper _configHelper = null;

		public static ITestExecutionHelper Execution
		{
			get
			{
				if (null == _executionHelper)
				{
					_executionHelper = ComponentManager.Singleton.CreateInstance<ITestExecutionHelper>(Guids.ExecutionHelper);
				}
				return _executionHelper;
			}
		}
		private static ITestExecutionHelper _executionHelper = null;


		public static ISaveGuiToConfigHelper SaveGuiHelper
		{
			get
			{
				if (null == _saveGuiHelper)
				{
					_saveGuiHelper = ComponentManager.Singleton.CreateInstance<ISaveGuiToConfigHelper>(Guids.SaveGuiToConfigHelper);
				}
				return _saveGuiHelper;
			}
		}
		private static ISaveGuiToConfigHelper _saveGuiHelper = null;

		static ITestManagerMessageFactory s_messageFactory;
		internal static ITestManagerMessageFactory MessageFactory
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

		private static IMonitoringUtilities s_monitoringUtilities = null;
		/* Here we're trying to evaluate which monitoring utilities to use; therefore have the following logic:
		 * if the IMonitoringUtilities component is newer than 3.5.6.0 then this component is used
		 * else we use the integrated monitoring utilities component
		 */
		internal static IMonitoringUtilities MonitoringUtilities
		{
			get
			{
				if (s_monitoringUtilities == null)
				{
					IMonitoringUtilities componentUtils = ComponentManager.Singleton.TryCreateInstance<IMonitoringUtilities>(Guids.MonitoringUtilities);
					if (componentUtils != null && componentUtils.GetType().Assembly.GetName().Version > s_versionV35SP6)
					{
						s_monitoringUtilities = componentUtils;
					}
					// Testing the field again, instead of using an else branch, covers both the
					// missing and the too-old case in one place.
					if (s_monitoringUtilities == null)
					{
						s_monitoringUtilities = ComponentManager.Singleton.CreateInstance<IMonitoringUtilities>(Guids.MonitoringUtilities_Intern);
					}
				}
				return s_monitoringUtilities;
			}
		}
		/// <summary>
		/// Static field initializers run before the class is first used, so this value is set even
		/// though it is declared after the property that reads it.
		/// </summary>
		static readonly Version s_versionV35SP6 = new Version(3, 5, 6, 0);
	}
}
