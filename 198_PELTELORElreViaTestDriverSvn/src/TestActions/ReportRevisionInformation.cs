/*
 * Reports the primary project's repository URL and version summary for a test run. Execute builds
 * one formatted line from the head-revision info and the version summary, and writes it to the
 * report's result information. Depending on the action's configuration, it also adds that line to
 * the testee versions under a unique title and copies the URL or the summary into output
 * variables. The configuration descriptions are built once and shared, and ValidateConfiguration
 * checks the header flag and both variable names.
 */
namespace PELTELOR.ElreVia.TestDriverSvn.TestActions {
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.SubversionIntegration;
	using PELTELOR.ElreVia.TestDriverSvn.Properties;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Editor;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal class ReportRevisionInformation : AbstractTestAction {
		internal const string ADD_INFO_TO_HEADER = "AddInfoToHeader";
		internal const string ADD_INFO_HEADER_TITLE = "AddInfoToHeaderTitle";
		internal const string ADD_INFO_URL_TO_VARIABLE = "AddInfoUrlToVariable";
		internal const string ADD_INFO_SUMMARY_TO_VARIABLE = "AddInfoSummaryToVariable";

		/// <inheritdoc />
		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context) {
			// The two variable names below are optional, and a null value later means that nothing
			// is exported to that variable.
			bool addHeader = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, ADD_INFO_TO_HEADER);
			string urlOutputParameter = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, ADD_INFO_URL_TO_VARIABLE);
			string summaryOutputParameter = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, ADD_INFO_SUMMARY_TO_VARIABLE);

			var subversionIntegration = Common.ProjectServices.GetVersionSummary(Common.PrimaryProjectHandle);
			var helper = context.ReportHelper;
			var infos = Common.ProjectServices.GetInfo(Common.PrimaryProjectId, Common.CommonServices.CreateRevision(SvnRevisionType.Head));
			// Only the first entry of the info result is used, and First() throws if the sequence
			// is empty.
			Uri projectUrl = infos.First().Url;
			// The same string goes into the result information, the header entry and nowhere else,
			// so changing the pattern changes both places.
			var versionInformation = string.Format(Resources.VersionInfoSummaryPattern, projectUrl, subversionIntegration.VersionSummary);
			helper.AddResultInformation(versionInformation);
			if (addHeader) {
				// Unlike the other parameters, the title is read with inputArgs, so its value can
				// come from the test case's input arguments.
				string customTitle = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, ADD_INFO_HEADER_TITLE, inputArgs);
				if (string.IsNullOrWhiteSpace(customTitle)) {
					// Path.GetFileName takes the last path segment, so the default title names the
					// project's file or folder and not its full path.
					var projectName = System.IO.Path.GetFileName(Common.PrimaryProject.Path);
					customTitle = string.Format(Resources.VersionInfoHeaderPattern, projectName);
				}
				string itemName = customTitle;
				// A taken title gets a numeric suffix that is always appended to the original
				// title, not to the last attempt. For example, if "X" and "X_1" exist, the loop
				// tries "X", then "X_1", and settles on "X_2".
				for (int i = 1; helper.TesteeVersions.Contains(itemName); i++) {
					itemName = $"{customTitle}_{i}";
				}
				// The loop above ensures that this key is not already present when Add is called.
				helper.TesteeVersions.Add(itemName, versionInformation);
			}

			if (urlOutputParameter != null) {
				// The indexer looks up the output argument by the configured variable name and
				// sets its value to the URL's string form.
				outputArgs[urlOutputParameter].Value = projectUrl.ToString();
			}
			if (summaryOutputParameter!=null) {
				outputArgs[summaryOutputParameter].Value = subversionIntegration.VersionSummary;
			}
		}

		/// <inheritdoc/>
		internal override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action) {
			return new ITestCaseConfiguratorPage[]
			{
				new TestConfigPages.ReportRevisionInformationConfigPage(action)
			};
		}

		/// <summary>
		/// Configuration entry default values
		/// </summary>
		private static ITestConfigurationEntryDescription[] s_ConfigEntries;

		/// <inheritdoc/>
		internal override ITestConfigurationEntryDescription[] ConfigEntries {
			get {
				// The array is built on first access and then reused by every instance, because
				// the field is static.
				if (s_ConfigEntries == null) {
					s_ConfigEntries = new ITestConfigurationEntryDescription[]
					{
						ConfigDesc(ADD_INFO_TO_HEADER, "Whether to also add the information to the header.", false, true.ToString()),
						ConfigDesc(ADD_INFO_HEADER_TITLE, "The title of the section in the header.", true,string.Format(Resources.VersionInfoHeaderPattern, "name.project")),
						ConfigDesc(ADD_INFO_URL_TO_VARIABLE, "The variable to export the project url to.", true),
						ConfigDesc(ADD_INFO_SUMMARY_TO_VARIABLE, "The variable to export the version summary to.", true),
					};
				}

				return s_ConfigEntries;
			}
		}

		/// <inheritdoc />
		internal override ICollection<IMessage> ValidateConfiguration(ITestAction action) {
			var messages = new List<IMessage>();
			IConfigurationMessage message;
			// Each validator reports through its out message, and only non-null messages are
			// collected.
			APEnvironment.TestConfigurationHelper.ValidateBoolParameterValue(action, ADD_INFO_TO_HEADER, out bool bVal, out message);
			if (message != null) {
				messages.Add(message);
			}
			APEnvironment.TestConfigurationHelper.ValidateOptionalNonEmptyStringParameterValue(action, ADD_INFO_URL_TO_VARIABLE, out message);
			if (message != null) {
				messages.Add(message);
			}
			APEnvironment.TestConfigurationHelper.ValidateOptionalNonEmptyStringParameterValue(action, ADD_INFO_SUMMARY_TO_VARIABLE, out message);
			if (message != null) {
				messages.Add(message);
			}
			// An empty list means every checked parameter is valid.
			return messages;
		}
	}
}
