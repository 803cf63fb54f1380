/*
 * Switches the primary project's working copy to a configured repository URL at a configured
 * revision. Execute reads both parameters, parses the URL and the revision text, and hands them to
 * the project services together with the common reporter. ValidateConfiguration repeats the same
 * parsing ahead of time and turns any parse exception into a configuration error for the parameter
 * that caused it.
 */
namespace PELTELOR.ElreVia.TestDriverSvn.TestActions {
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.SubversionIntegration;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Editor;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;
	using System;
	using System.Collections.Generic;

	internal class Switch : AbstractTestAction {

		internal const string REPOSITORY_URL = "RepositoryUrl";
		internal const string REVISION = "Revision";

		/// <inheritdoc />
		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context) {
			// Only the URL is read with inputArgs, so the URL can come from input arguments while
			// the revision text cannot. The Uri constructor throws here on a malformed or relative
			// string.
			string uri = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, REPOSITORY_URL, true, inputArgs);
			var url = new Uri(uri);
			string revisionArgument = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, REVISION, true);
			// The revision text is converted by the command helper. Validation runs the same
			// conversion, so text that passes validation also converts here.
			var revision = Common.CommandHelper.RevisionFromCommandParameterRepresentation(revisionArgument);
			Common.ProjectServices.Switch(Common.PrimaryProjectHandle, url, revision, Common.Reporter);
		}

		/// <summary>
		/// Configuration entry default values
		/// </summary>
		private static ITestConfigurationEntryDescription[] s_ConfigEntries;

		/// <inheritdoc/>
		internal override ITestConfigurationEntryDescription[] ConfigEntries {
			get {
				if (s_ConfigEntries == null) {
					s_ConfigEntries = new ITestConfigurationEntryDescription[]
					{
						ConfigDesc(REPOSITORY_URL, "The Repository URL to check out"),
						ConfigDesc(REVISION, "The revision to check out"),
					};
				}

				return s_ConfigEntries;
			}
		}

		/// <inheritdoc/>
		internal override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action) {
			return new ITestCaseConfiguratorPage[]
			{
				new TestConfigPages.SwitchConfigPage(action)
			};
		}

		/// <inheritdoc />
		internal override ICollection<IMessage> ValidateConfiguration(ITestAction action) {
			var messages = new List<IMessage>();
			APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, REPOSITORY_URL, true, out string contentUri, out var message);
			if (message != null) {
				messages.Add(message);
			}
			// Only a literal value is parsed. A value that the check marks as an expression is
			// left until Execute resolves it with inputArgs.
			Common.CheckForTestManagerExpression(contentUri, out var isExpression, out string expressionMessage);
			if (!isExpression) {

				try {
					// The Uri is built only to test parsing. On failure, the exception message
					// becomes an error that is tied to REPOSITORY_URL and the offending text.
					var url = new Uri(contentUri);
				}
				catch (Exception e) {
					messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, e.Message, REPOSITORY_URL, contentUri));
				}
			}
			APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, REVISION, true, out string rev, out message);
			if (message != null) {
				messages.Add(message);
			}
			// An empty revision is not parsed, so any problem with it is reported only by the
			// message from the check above.
			if (!string.IsNullOrEmpty(rev)) {
				try {
					var revision = Common.CommandHelper.RevisionFromCommandParameterRepresentation(rev);
				}
				catch (Exception e) {
					messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, e.Message, REVISION, rev));
				}
			}

			return messages;
		}
	}
}
