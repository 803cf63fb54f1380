/*
 * Runs a project comparison from the command line once the engine UI is ready. When the compare
 * switch is given with at least two subjects, it opens the first subject as the primary project
 * and collects the three ignore options. It then executes the project compare command on the
 * second subject with a "FILE" argument list. Beforehand it sets version selection to never ask
 * and installs a FilteringMessageService built around the current message service and a list of
 * message titles. Any exception is reported as an error and not propagated.
 */
#region Using Directives
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.ProjectCompare
{
	[SystemInterface("PELTELOR.ElreVia.ProjectCompare.ProjectDiffCommandLineHandler")]
	[TypeGuid("{95365FC1-129A-4d26-8695-1B65EB086B70}")]
	public class ProjectDiffCommandLineHandler : ISystemInstanceRequiresInitialization
	{
		#region ISystemInstanceRequiresInitialization Members
		/// <summary>
		/// Only subscribes; the actual work is deferred to UIReady.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.Engine.UIReady += OnEngineUIReady;
		}
		#endregion

		private void OnEngineUIReady()
		{
			try
			{
				// Unsubscribing first means the handler runs at most once, even if UIReady is
				// raised again.
				APEnvironment.Engine.UIReady -= OnEngineUIReady;

				bool hasFileCompare;
				
				hasFileCompare = APEnvironment.Engine.CommandLineManager.HasSwitch("compare");

				string[] parameters = APEnvironment.Engine.CommandLineManager.Subjects;


				if (hasFileCompare)
				{
					// With fewer than two subjects an error is reported and nothing is opened.
					// Subjects beyond the second are ignored.
					if (parameters.Length >= 2)
					{
						if (APEnvironment.VersionCompatibilityMgrOrNull != null)
						{
							APEnvironment.VersionCompatibilityMgrOrNull.SetVersionSelectionMode(VersionCompatibilityManager.VersionSelectionMode.NeverAsk);
						}

						IMessageService orgMessageService = APEnvironment.Engine.MessageService;
						List<string> hiddenMessageTitles = new List<string>();
						hiddenMessageTitles.Add("OneOrMoreLibrariesFailedToLoad");
						hiddenMessageTitles.Add("LossOfDataWarning");
						hiddenMessageTitles.Add("LossOfDataWarning2");
						hiddenMessageTitles.Add("UnserializableDataError");		
						hiddenMessageTitles.Add("UnserializableDataError2");
						hiddenMessageTitles.Add("ProjectAlreadyReleased");
						((IEngine2)APEnvironment.Engine).SetMessageService(new FilteringMessageService(orgMessageService, hiddenMessageTitles));
						
						// Subject 0 is opened with the Primary and ProvidesLanguageModel
						// attributes before the compare runs against subject 1.
						APEnvironment.Engine.Projects.OpenProject(parameters[0], new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });

						IStandardCommand compareCmd = APEnvironment.CreateProjectCompareCommand();
						// Each flag defaults to the text "false". A present option replaces it
						// with its raw text, so a value of "true" is passed on as "true".
						string ignoreWhiteSpaceValue = "false";
						string ignoreCommentsValue = "false"; 
						string ignorePropertiesValue = "false"; 

						string tmpValue = APEnvironment.Engine.CommandLineManager.GetOption("ignorewhitespace");
						if (tmpValue!=null)
							ignoreWhiteSpaceValue = tmpValue;
						
						tmpValue = APEnvironment.Engine.CommandLineManager.GetOption("ignorecomments");
						if (tmpValue!=null)
							ignoreCommentsValue = tmpValue;
						
						tmpValue = APEnvironment.Engine.CommandLineManager.GetOption("ignoreproperties");
						if (tmpValue!=null)
							ignorePropertiesValue = tmpValue;
						
						// Both paths pass the same five strings: "FILE", the second subject, then
						// the whitespace, comments and properties flags. ICommandManager2 runs the
						// command by its type GUID; otherwise ExecuteBatch is called on the
						// command created above.
						if (APEnvironment.Engine.CommandManager is ICommandManager2)
							((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(APEnvironment.ProjectCompareCommandTypeGuid,
								new string[] { "FILE", parameters[1], ignoreWhiteSpaceValue, ignoreCommentsValue, ignorePropertiesValue });
						else
							compareCmd.ExecuteBatch(new string[] { "FILE", parameters[1], ignoreWhiteSpaceValue, ignoreCommentsValue, ignorePropertiesValue });
					}
					else
						APEnvironment.MessageService.Error(Properties.Resources.CompareCmdLineSwitchNeedsTwoSubjects, "CompareCmdLineSwitchNeedsTwoSubjects");
				}
			}
			catch (Exception ex)
			{
				// Passes the exception with its own title, so a failure while opening or comparing
				// does not escape the UIReady event.
				APEnvironment.MessageService.Error(ex.Message, "ProjectDiffCommandLineHandlerError", ex);
			}
		}
	}
}
