/*
 * Compares the primary project's working copy with the repository and reacts according to a
 * configured mode. The mode either fails when incoming changes exist, fails when none exist, or
 * stores the result in an output variable. CheckForIncomingChanges scans a status list that
 * includes remote details. Execute applies the mode to that boolean and then adds a result line to
 * the report. ValidateConfiguration checks the mode name and, only for the output mode, the
 * variable name.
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
	internal class CheckForUpdates : AbstractTestAction
	{
		internal const string CHECK_UPDATES_MODE = "CheckForUpdatesMode";
		internal const string CHECK_UPDATES_OUTPUT_VAR = "CheckForUpdatesOutputVariable";

		internal enum CheckMode
		{
			RequireCurrent = 1,
			RequireIncomingChanges,
			OutputBooleanToVariable
		}

		static ITestConfigurationEntryDescription[] s_ConfigEntries;
		/// <summary>
		/// Returns true at the first status entry marked as updated remotely; an empty status list
		/// yields false.
		/// </summary>
		bool CheckForIncomingChanges()
		{
			var status = Common.ProjectServices.GetStatus(Common.PrimaryProjectId, SvnGetStatusFlags.ShowIncomingChangesAndDetails, SvnDepth.Infinity, null, null);
			foreach (var stat in status)
			{
				if (stat.RemoteUpdated)
				{
					return true;
				}
			}
			return false;
		}

		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			string sCheck = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CHECK_UPDATES_MODE, true);
			var check = (CheckMode)Enum.Parse(typeof(CheckMode), sCheck);
			// Placeholder that is read only in OutputBooleanToVariable mode, where it has already
			// been replaced by the configured name.
			string outvar = "<<undefined>>";
			if (check == CheckMode.OutputBooleanToVariable)
			{
				outvar = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CHECK_UPDATES_OUTPUT_VAR, true);
			}
			bool incomingChanges = CheckForIncomingChanges();
			// The two requirement modes throw before the report line, so the report entry below is
			// written only when the action passes.
			if (check == CheckMode.RequireCurrent && incomingChanges)
			{
				throw new TestFailedException(Resources.CheckUpdateChanges);
			}
			if (check == CheckMode.RequireIncomingChanges && !incomingChanges)
			{
				throw new TestFailedException(Resources.CheckUpdateNoChanges);
			}
			if (check == CheckMode.OutputBooleanToVariable)
			{
				// Writes the boolean into the output argument named by the configuration.
				outputArgs[outvar].Value = incomingChanges;
			}
			string msg = incomingChanges ? Resources.CheckUpdateChanges : Resources.CheckUpdateNoChanges;
			context.ReportHelper.AddResultInformation(msg);
		}

		internal override ITestConfigurationEntryDescription[] ConfigEntries
		{
			get
			{
				if(s_ConfigEntries == null)
					s_ConfigEntries = new[]{
						ConfigDesc(CHECK_UPDATES_MODE, "How to react when (no) incoming changes are found"),
						ConfigDesc(CHECK_UPDATES_OUTPUT_VAR, "The output variable, if any."),
					};
				return s_ConfigEntries;
			}
		}

		internal override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			return new[] { (ITestCaseConfiguratorPage)new CheckForUpdatesConfigPage(action) };
		}

		internal override ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			var msgs = new List<IMessage>();
			IConfigurationMessage message;
			APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, CHECK_UPDATES_MODE, true, out string val, out message);
			if (message != null)
				msgs.Add(message);
			else
			{
				try
				{
					var check = (CheckMode)Enum.Parse(typeof(CheckMode), val);
					// The output variable name is checked only in the output mode; other modes
					// leave it unvalidated.
					if (check == CheckMode.OutputBooleanToVariable)
					{
						APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, CHECK_UPDATES_OUTPUT_VAR, true, out message);
						if (message != null)
							msgs.Add(message);
					}
				}
				catch (Exception ex)
				{
					// An unknown mode name becomes an error message on the mode parameter instead
					// of an exception.
					message = APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(
						Severity.Error,
						ex.Message, CHECK_UPDATES_MODE, val);
					msgs.Add(message);
				}
			}
			return msgs;
		}
	}
}
