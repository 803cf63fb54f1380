/*
 * Implements a test action that records a name and version pair in the report helper's
 * TesteeVersions collection. Its two configuration entries are described for the editor, edited on
 * one AddVersionInformationPage, validated as strings by ValidateConfiguration, and read by
 * Execute at run time.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestDriverTestreport.ConfigPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverTestreport {

	internal class TestActionAddVersionInformation : TestActionBase {

		#region declarations
		public const string VERB = "AddVersionInformation";

		public const string CFG_NAME = "Name";
		public const string CFG_VERSION = "Version";
		#endregion

		#region fields
		private ITestConfigurationEntryDescription[] _configDescriptions =
		new ITestConfigurationEntryDescription[] {
				Factories.ConfigEntry.CreateDescription(CFG_NAME, Strings.Description_CFG_NAME),
				Factories.ConfigEntry.CreateDescription(CFG_VERSION, Strings.Description_CFG_VERSION),
			};
		#endregion

		#region properties
		public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions {
			get {
				return this._configDescriptions;
			}
		}
		#endregion

		#region methods
		public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action) {
			ITestCaseConfiguratorPage[] testCaseConfiguratorPages = new ITestCaseConfiguratorPage[] {
				new AddVersionInformationPage(action)
			};
			return testCaseConfiguratorPages;	
		}

		public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context) {
			string stName = Helpers.Configuration.GetStringParameterValue(action, CFG_NAME, true, inputArgs);
			string stVersion = Helpers.Configuration.GetStringParameterValue(action, CFG_VERSION, true, inputArgs);
			// Name and version go in as read from configuration; no format check is applied to the
			// version text here.
			context.ReportHelper.TesteeVersions.Add(stName, stVersion);
		}

		/// <summary>
		/// Each entry is checked on its own, so a configuration missing both values returns two
		/// messages; the out message is only read when validation fails.
		/// </summary>
		public override ICollection<IMessage> ValidateConfiguration(ITestAction action) {
			ITestConfigurationHelper2 cfgHelper = Helpers.Configuration as ITestConfigurationHelper2;
			var messages = new List<IMessage>();
			IConfigurationMessage message;
			if (!cfgHelper.ValidateStringParameterValue(action, CFG_NAME, true, out message)) { messages.Add(message); }
			if (!cfgHelper.ValidateStringParameterValue(action, CFG_VERSION, true, out message)) { messages.Add(message); }
			return messages;
		}

		#endregion
	}
}
