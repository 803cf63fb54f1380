/*
 * Adds engineering tool version details to the test report's testee versions. Execute reads a
 * version name, a plug-in logging flag, an optional package logging flag and, when plug-ins are
 * logged, a plug-in filter. It always adds two entries: the main entry, built from the active
 * profile name and the installed versions, and a platform entry. A plug-in list and a package list
 * are added when their flags are set. Each extra entry is keyed by the version name plus a space
 * and a text part. ValidateConfiguration checks the version name and the plug-in flag, and checks
 * the filter only when the flag is valid and true.
 */
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestDriverShared.TestReport;
using PELTELOR.ElreVia.TestDriverTestreport.ConfigPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverTestreport
{
	internal class TestActionAddEngineeringToolInformation : TestActionBase
	{
		public const string VERB = "AddEngineeringToolInformation";

		/// <summary>
		/// Keys of the configuration entries read in Execute and checked in ValidateConfiguration.
		/// </summary>
		public const string CFG_VERSIONNAME = "VersionName";
		public const string CFG_LOGPLUGINS = "LogPlugIns";
		public const string CFG_PLUGINSFILTER = "PlugInsFilter";
        public const string CFG_LOGPACKAGES = "LogPackages";

		public const string INIFILE_VERSION = "VersionKey.ini";
		
		/// <summary>AP Add on file</summary>
		public const string APADDON_FILE = ".addon";

		public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions { get { return _configDescriptions; } }

		public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			return new ITestCaseConfiguratorPage[]
			{
				new AddEngineeringToolInformationPage(action)
			};
		}

		public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			string versionName = Helpers.Configuration.GetStringParameterValue(action, CFG_VERSIONNAME, true, inputArgs);
			bool logPlugIns = Helpers.Configuration.GetBoolParameterValue(action, CFG_LOGPLUGINS, inputArgs);
            bool logPackages = Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_LOGPACKAGES, inputArgs);
			// The filter stays null unless plug-ins are logged, so it is only read from the
			// configuration when it will be used.
			string plugInsFilter = null;
			if (logPlugIns)
			{
				plugInsFilter = Helpers.Configuration.GetStringParameterValue(action, CFG_PLUGINSFILTER, false, inputArgs);
			}

			// version info
			var engineeringToolInformation = new StringBuilder();
			// The formatted main line is followed directly by the installed versions text, and
			// both go under the plain version name key.
			engineeringToolInformation.AppendFormat(Strings.VERSION_INFO_ENGINEERING_MAIN, ComponentManager.Singleton.ActiveProfileName);
            engineeringToolInformation.AppendLine(Helper.GetInstalledVersions());
            context.ReportHelper.TesteeVersions.Add(versionName, engineeringToolInformation.ToString());

            // Keys are derived from the version name, so a name "Tool" gives "Tool " followed by
            // the platform text part.
            context.ReportHelper.TesteeVersions.Add(versionName + " " + Strings.TextPart_Platform, Helper.GetPlatformInformation());

			if (logPlugIns)
			{
				context.ReportHelper.TesteeVersions.Add(versionName + " " + Strings.TextPart_PlugIns, Helper.GetPlugInsAsHtmlList(plugInsFilter));
			}
            
            //Package Information
            if (logPackages)
            {
                context.ReportHelper.TesteeVersions.Add(versionName + " " + Strings.TextPart_Packages, Helper.GetInstalledPackagesAsHtmlList());
            }
		}

       	/// <summary>
       	/// CFG_LOGPACKAGES is not checked here; Execute reads it with the optional getter.
       	/// </summary>
       	public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			var validationHelper = Helpers.Configuration as ITestConfigurationHelper2;

			var messageList = new List<IMessage>();

            IConfigurationMessage configMsg;
			if (!validationHelper.ValidateStringParameterValue(action, CFG_VERSIONNAME, true, out configMsg))
				messageList.Add(configMsg);

            bool logPlugIns;
			// The filter is validated only when the flag itself is valid and true. An invalid flag
			// adds its own message, and the filter check is skipped.
			if (validationHelper.ValidateBoolParameterValue(action, CFG_LOGPLUGINS, out logPlugIns, out configMsg))
			{
                if(logPlugIns)
                {
                    if (!validationHelper.ValidateStringParameterValue(action, CFG_PLUGINSFILTER, false, out configMsg))
                        messageList.Add(configMsg);
                }
			}
			else
            {
                messageList.Add(configMsg);
            }

			return messageList;
		}

		/// <summary>
		/// Describes the four configuration entries that Execute reads.
		/// </summary>
		private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[]
		{
			Factories.ConfigEntry.CreateDescription(CFG_VERSIONNAME, Strings.Description_CFG_VERSIONNAME),
			Factories.ConfigEntry.CreateDescription(CFG_LOGPLUGINS, Strings.Description_CFG_LOGPLUGINS),
			Factories.ConfigEntry.CreateDescription(CFG_PLUGINSFILTER, Strings.Description_CFG_PLUGINSFILTER),
			Factories.ConfigEntry.CreateDescription(CFG_LOGPACKAGES, Strings.Description_CFG_LOGPACKAGES)
		};
	}
}
