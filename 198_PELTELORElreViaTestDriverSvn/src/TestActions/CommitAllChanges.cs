/*
 * Commits all changes of the primary project to the repository and can update it to the head
 * revision afterwards. Execute reads a commit message and three optional booleans, filling in a
 * default message when none is given. It then calls Commit and, if requested, Update on the same
 * single-element project list. ValidateConfiguration checks only the three boolean parameters and
 * leaves the message unchecked.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.TestDriverSvn.Properties;
using PELTELOR.ElreVia.TestDriverSvn.TestConfigPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverSvn.TestActions
{
	internal class CommitAllChanges : AbstractTestAction
	{
		internal const string COMMIT_MESSAGE = "CommitMessage";
		internal const string COMMIT_KEEP_LOCKS = "CommitKeepLocks";
		internal const string COMMIT_KEEP_CHANGELISTS = "CommitKeepChangelists";
		internal const string COMMIT_UPDATE_AFTER = "CommitUpdateAfter";

		static ITestConfigurationEntryDescription[] s_ConfigEntries;
		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			var msg = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, COMMIT_MESSAGE, inputArgs);
			// A null, empty or whitespace-only message is replaced by a text formatted with the
			// operating-system user name of the current process.
			if (string.IsNullOrWhiteSpace(msg))
				msg = string.Format(Resources.AutoCommitByTestManagerUserX0, Environment.UserName);
			var keepChangelist = APEnvironment.TestConfigurationHelper.GetOptionalBoolParameterValue(action, COMMIT_KEEP_CHANGELISTS);
			var keepLocks = APEnvironment.TestConfigurationHelper.GetOptionalBoolParameterValue(action, COMMIT_KEEP_LOCKS);
			var doUpdate = APEnvironment.TestConfigurationHelper.GetOptionalBoolParameterValue(action, COMMIT_UPDATE_AFTER);

			// Only the primary project is committed and updated, over its whole depth.
			var ids = new[] { Common.PrimaryProjectId };

			// Note the argument order: keepLocks comes before keepChangelist, the reverse of the
			// order in which they are read above.
			Common.ProjectServices.Commit(ids, msg, keepLocks, keepChangelist, SvnDepth.Infinity, null, Common.Reporter);
			// The update runs only after Commit returns, so a commit that throws skips it.
			if (doUpdate)
				Common.ProjectServices.Update(ids, Common.HeadRevision, SvnDepth.Infinity, false, Common.Reporter);
		}

		internal override ITestConfigurationEntryDescription[] ConfigEntries
		{
			get
			{
				if (s_ConfigEntries == null)
					s_ConfigEntries = new[]{
						ConfigDesc(COMMIT_MESSAGE, "The commit message."),
						ConfigDesc(COMMIT_KEEP_CHANGELISTS, "Whether to keep assigned changelists."),
						ConfigDesc(COMMIT_KEEP_LOCKS, "Whether to keep locks on committed files."),
						ConfigDesc(COMMIT_UPDATE_AFTER, "Whether to update after commit.")
					};
				return s_ConfigEntries;
			}
		}

		internal override ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			var msgs = new List<IMessage>();
			IConfigurationMessage message;

			APEnvironment.TestConfigurationHelper.ValidateBoolParameterValue(action, COMMIT_KEEP_CHANGELISTS, out message);
			if (message != null)
				msgs.Add(message);

			APEnvironment.TestConfigurationHelper.ValidateBoolParameterValue(action, COMMIT_KEEP_LOCKS, out message);
			if (message != null)
				msgs.Add(message);

			APEnvironment.TestConfigurationHelper.ValidateBoolParameterValue(action, COMMIT_UPDATE_AFTER, out message);
			if (message != null)
				msgs.Add(message);

			return msgs;
		}

		internal override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			return new[] { (ITestCaseConfiguratorPage)new CommitAllChangesConfigPage(action) };
		}
	}
}
