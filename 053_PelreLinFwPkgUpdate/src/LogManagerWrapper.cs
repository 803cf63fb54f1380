/*
 * Hands out log4net loggers. When no logger exists yet, it first tries to load and watch a
 * configuration file from the host's common folder. If the host singleton or the file is missing,
 * loggers are returned without that configuration.
 */
using System.IO;

using log4net;
using log4net.Config;

using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FwPkg.Update
{
	public static class LogManagerWrapper
	{
		private static readonly string LOG_CONFIG_FILE = "FwUpdaterLogger.config";
		public static ILog GetLogger(System.Type type)
		{
			//In case if the logger is requested before the configs are loaded properly
			if (LogManager.GetCurrentLoggers().Length == 0)
			{
				LoadConfig();
			}
			return LogManager.GetLogger(type);
		}

		private static void LoadConfig()
		{
			string cnfgPath = string.Empty;
			if (ComponentManager.Singleton == null)
			{
				return;
			}
			cnfgPath = Path.Combine(ComponentManager.Singleton.CommonFolder, LOG_CONFIG_FILE);
			if (!File.Exists(cnfgPath))
			{
				return;
			}
			XmlConfigurator.ConfigureAndWatch(new FileInfo(cnfgPath));
		}

	}
}
