/*
 * Checks the primary project's working copy against configurable expectations and fails the test
 * if any of them is broken. Execute reads three boolean switches and a listing mode, then fetches
 * a version summary. Only when that summary reports modifications does it ask for a full status
 * list, which it counts or lists in the report. It then gathers every violated expectation into
 * one message and throws a single TestFailedException, so a run reports all failures at once.
 * ConfigEntries, CreateConfigPages and ValidateConfiguration describe, edit and check the same
 * four parameter names.
 */
using System;
using System.Text;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestDriverSvn.TestConfigPages;
using PELTELOR.ElreVia.TestDriverSvn.Properties;
using System.Xml;

namespace PELTELOR.ElreVia.TestDriverSvn.TestActions
{
	internal class CheckForLocalChanges : AbstractTestAction
	{
		internal const string CHECK_NO_MODIFICATIONS = "CheckNoModifications";
		internal const string CHECK_SINGLE_REVISION = "CheckSingleRevision";
		internal const string CHECK_CLEAN_STATE = "CheckForCleanState";
		internal const string CHECK_LIST_MODIFICATIONS = "CheckListModifications";

		internal enum ListModifications
		{
			CountModified = 1,
			ModifiedTree
		}
		/// <summary>
		/// Writes an indented fragment with no XML declaration, so the output starts directly with
		/// the list element.
		/// </summary>
		private static readonly XmlWriterSettings FragmentSettings = new XmlWriterSettings{ Indent = true, OmitXmlDeclaration = true };

		static ITestConfigurationEntryDescription[] s_ConfigEntries;

		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			bool checkNoModifications = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, CHECK_NO_MODIFICATIONS);
			bool checkSingleRevision = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, CHECK_SINGLE_REVISION);
			bool checkClean = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, CHECK_CLEAN_STATE);
			string listModificationsMethodName = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CHECK_LIST_MODIFICATIONS, true);
			// Enum.Parse is case-sensitive here and throws for an unknown name. A numeric string
			// such as "5" parses to an undefined value, which reaches the default branch below and
			// fails the test, but only when the working copy is modified.
			var listModificationsMethod = (ListModifications)Enum.Parse(typeof(ListModifications), listModificationsMethodName);

			var versionSummary = Common.ProjectServices.GetVersionSummary(Common.PrimaryProjectHandle, null, null);

			// WC modifications
			int numModifications;
			if (versionSummary.Modified)
			{
				// The status list includes unversioned items, so the count below covers them as
				// well as changed versioned files.
				var svnStatusInfoList = Common.ProjectServices.GetStatus(Common.PrimaryProjectId, SvnGetStatusFlags.IncludeUnversioned, SvnDepth.Infinity, null, null);
				numModifications = svnStatusInfoList.Count;
				switch (listModificationsMethod)
				{
					case ListModifications.CountModified:
						// When the no-modifications assertion is on, the same count goes into the
						// failure message further down, so it is reported here only otherwise.
						if (!checkNoModifications)
							context.ReportHelper.AddResultInformation(string.Format(Resources.CheckFailedX0Modifications, numModifications));
						break;
					case ListModifications.ModifiedTree:
						string wcRoot = Common.ProjectServices.GetWcRootDir(Common.PrimaryProjectHandle);
						StringBuilder sb = new StringBuilder();
						using (XmlWriter writer = XmlWriter.Create(sb, FragmentSettings))
						{
							writer.WriteStartElement("ol");
							foreach (var status in svnStatusInfoList)
							{
								// Strips the working-copy root from each path, e.g. root C:\wc and
								// C:\wc\src\a.txt give \src\a.txt; this relies on each status path
								// starting with that root.
								string relativePath = status.FullPath.Substring(wcRoot.Length);
								writer.WriteElementString("li", relativePath);
							}
							writer.WriteEndElement();
							writer.Flush();
						}
						context.ReportHelper.AddResultInformation(sb.ToString());
						break;
					default:
						throw new TestFailedException("Unknown ListModifications value " + listModificationsMethod);
				}
			}
			else
				numModifications = 0;

			// Assertions
			StringBuilder messageSummary = new StringBuilder();
			// Each check adds a line only when its switch is set; for example, with
			// checkSingleRevision on and revisions 10 to 12 in the working copy, the summary gets
			// one line naming 10 and 12.
			if (versionSummary.Modified && checkNoModifications)
			{
				messageSummary.AppendFormat(Resources.CheckFailedX0Modifications, numModifications);
				messageSummary.AppendLine();
			}
			if (versionSummary.MaxVersion != versionSummary.MinVersion && checkSingleRevision)
			{
				messageSummary.AppendFormat(Resources.CheckFailedRevisionsMinX0MaxX1, versionSummary.MinVersion, versionSummary.MaxVersion);
				messageSummary.AppendLine();
			}
			if (versionSummary.IncompleteWorkingCopy && checkClean)
			{
				messageSummary.AppendLine(Resources.CheckFailedIncomplete);
			}
			if (versionSummary.Switched && checkClean)
			{
				messageSummary.AppendLine(Resources.CheckFailedSwitchedSubtrees);
			}
			// An empty summary means every enabled check passed, and the action completes
			// normally.
			if (messageSummary.Length > 0)
			{
				throw new TestFailedException(messageSummary.ToString());
			}
		}

		internal override ITestConfigurationEntryDescription[] ConfigEntries
		{
			get
			{
				// Built once on first access and shared by all instances of the action.
				if (s_ConfigEntries == null)
					s_ConfigEntries = new ITestConfigurationEntryDescription[]{
						ConfigDesc(CHECK_NO_MODIFICATIONS, "Whether to assert that no objects are modified."),
						ConfigDesc(CHECK_SINGLE_REVISION, "Whether to assert that the WC is single revision."),
						ConfigDesc(CHECK_CLEAN_STATE, "Whether to assert that the WC is in a clean state."),
						ConfigDesc(CHECK_LIST_MODIFICATIONS, "How to list the modifications in the working copy.")
					};
				return s_ConfigEntries;
			}
		}

		internal override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			return new[] { (ITestCaseConfiguratorPage)new CheckForLocalChangesConfigPage(action) };
		}

		internal override ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			var msgs = new List<IMessage>();
			IConfigurationMessage message;

			APEnvironment.TestConfigurationHelper.ValidateBoolParameterValue(action, CHECK_NO_MODIFICATIONS, out message);
			if (message != null) msgs.Add(message);
			APEnvironment.TestConfigurationHelper.ValidateBoolParameterValue(action, CHECK_SINGLE_REVISION, out message);
			if (message != null) msgs.Add(message);
			APEnvironment.TestConfigurationHelper.ValidateBoolParameterValue(action, CHECK_CLEAN_STATE, out message);
			if (message != null) msgs.Add(message);
			APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, CHECK_LIST_MODIFICATIONS, true, out string listModificationsName, out message);
			if (message != null)
				msgs.Add(message);
			else
			{
				// The listing mode is parsed only when the string itself validated, and a parse
				// failure becomes an error message tied to that parameter instead of an exception.
				try
				{
					Enum.Parse(typeof(ListModifications), listModificationsName);
				}
				catch (Exception ex)
				{
					message = APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(
						Severity.Error,
						ex.Message, CHECK_LIST_MODIFICATIONS, listModificationsName);
					msgs.Add(message);
				}
			}

			// Returns an empty list when every parameter is acceptable; otherwise it holds all
			// problems found, not just the first.
			return msgs;
		}
	}
}
