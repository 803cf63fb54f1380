/*
 * Implements a test action that attaches a piece of text to the test report at a chosen scope and
 * severity. Its three configuration entries are described for the editor, edited on a single
 * AddResultInformationPage, checked by ValidateConfiguration at design time and read again by
 * Execute at run time. Execute parses scope and severity into their enums, throws a
 * configuration-entry exception naming the bad entry if either fails, and then hands the text and
 * scope to the context's report helper.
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

	internal class TestActionAddResultInformation : TestActionBase {

		#region declarations
		public const string VERB = "AddResultInformation";
		public const string CFG_SELECTED_SCOPE = "SelectedScope";
		public const string CFG_SEVERITY = "Severity";
		public const string CFG_INFORMATION = "Information";
		#endregion

		#region fields
		/// <summary>
		/// Built once per instance; each description pairs a configuration key with its localized
		/// help text from Strings.
		/// </summary>
		private ITestConfigurationEntryDescription[] _configDescriptions =
			new ITestConfigurationEntryDescription[] {
				Factories.ConfigEntry.CreateDescription(CFG_SELECTED_SCOPE, Strings.Description_CFG_SELECTED_SCOPE),
				Factories.ConfigEntry.CreateDescription(CFG_SEVERITY, Strings.Description_CFG_SEVERITY),
				Factories.ConfigEntry.CreateDescription(CFG_INFORMATION, Strings.Description_CFG_INFORMATION),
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
				new AddResultInformationPage(action)
			};
			return testCaseConfiguratorPages;	
		}

		public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context) {
			string stSelectedScope = Helpers.Configuration.GetStringParameterValue(action, CFG_SELECTED_SCOPE, true, inputArgs);
			Scope selectedScope;
			// Enum.TryParse without ignoreCase is case-sensitive and also accepts numeric text, so
			// the configured value must match a member name exactly or be a number.
			if (!Enum.TryParse(stSelectedScope, out selectedScope)) {
				throw new TestActionConfigurationEntryException(Strings.Error_InvalidScope + stSelectedScope, CFG_SELECTED_SCOPE);
			}

			string stSeverity = Helpers.Configuration.GetStringParameterValue(action, CFG_SEVERITY, true, inputArgs);
			Severity selectedSeverity;
			if (!Enum.TryParse(stSeverity, out selectedSeverity)) {
				throw new TestActionConfigurationEntryException(Strings.Error_InvalidSeverity + stSeverity, CFG_SEVERITY);
			}

			string stInformation = Helpers.Configuration.GetStringParameterValue(action, CFG_INFORMATION, true, inputArgs);

			// A false return from the report helper becomes a test failure whose message is
			// formatted with the scope text as read from configuration.
			if (!context.ReportHelper.AddResultInformation(stInformation, selectedScope)) {
				throw new TestFailedException(string.Format(Strings.ADD_RESULT_INFO_FAILED,stSelectedScope));
			}
		}

		/// <summary>
		/// Mirrors the checks in Execute but collects messages instead of throwing, so every faulty
		/// entry is reported at once; an empty list means the configuration passed.
		/// </summary>
		public override ICollection<IMessage> ValidateConfiguration(ITestAction action) {
			ITestConfigurationHelper2 cfgHelper = Helpers.Configuration as ITestConfigurationHelper2;
			var messages = new List<IMessage>();
			IConfigurationMessage message;
			string stValue;

			// The enum parse runs only when the helper accepted the string; otherwise the helper's
			// own message is added, so each entry yields at most one message.
			if (cfgHelper.ValidateStringParameterValue(action, CFG_SELECTED_SCOPE, true, out stValue, out message)) {
				Scope selectedScope;
				if (!Enum.TryParse(stValue, out selectedScope)) {
					messages.Add(Factories.MessageFactory.CreateConfigurationMessage(Severity.Error,
						Strings.Error_InvalidScope + stValue, CFG_SELECTED_SCOPE, stValue));
				}
			} else { messages.Add(message); }

			if (cfgHelper.ValidateStringParameterValue(action, CFG_SEVERITY, true, out stValue, out message)) {
				Severity selectedSeverity;
				if (!Enum.TryParse(stValue, out selectedSeverity)) {
					messages.Add(Factories.MessageFactory.CreateConfigurationMessage(Severity.Error,
						Strings.Error_InvalidSeverity + stValue, CFG_SEVERITY, stValue));
				}
			} else { messages.Add(message); }
			if (!cfgHelper.ValidateStringParameterValue(action, CFG_INFORMATION, true, out stValue, out message)) { messages.Add(message); }

			return messages;	
		}
		#endregion
	}
}
